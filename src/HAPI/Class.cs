namespace HAPI
{
  using hcs_CSCallback;

  /// <summary>
  /// A class of an object-oriented network: nodes, inputs, outputs and instances of other classes.
  /// Classes live in a ClassCollection; a Domain is made from a class.
  /// </summary>
  public class Class : NetworkModel
  {
    private unsafe Class(void* hcs_classPtr)
    {
      hcs_hobject = new hcs_HObject(this, hcs_classPtr);
      hcs_CApi.hcs_C.h_network_set_backpointer(hcs_myPointer(), hcs_Manager.hcs_NewRef(hcs_hobject), hcs_Manager.hcs_delete);
    }

    /// <summary>
    /// Maps a native class to its wrapper, creating the wrapper on first use.
    /// </summary>
    internal static unsafe Class hcs_Convert(void* hcs_classPtr)
    {
      ExceptionIxsazo.ThrowIfNull(hcs_classPtr);
      int hcs_backPointer = hcs_CApi.hcs_C.h_domain_get_backpointer(hcs_classPtr);
      if (hcs_backPointer == -1)
      {
        return new Class(hcs_classPtr);
      }
      return (Class)(hcs_Manager.hcs_GetHObject(hcs_backPointer).hcs_GetCSApiObject());
    }

    /// <summary>
    /// Deletes the class and removes it from its collection.
    /// </summary>
    public override unsafe void Delete()
    {
      ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_class_delete(hcs_myPointer()));
    }
  }
}
