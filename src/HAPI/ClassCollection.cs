namespace HAPI
{
  using hcs_CSCallback;

  /// <summary>
  /// A set of classes whose instances refer to one another.
  /// </summary>
  public class ClassCollection
  {
    internal hcs_HObject hcs_hobject = null;

    internal unsafe void* hcs_myPointer()
    {
      if (hcs_hobject.hcs_IsAlive() == false)
      {
        throw new ExceptionObjectNotAlive();
      }
      return hcs_hobject.hcs_GetCPointer();
    }

    /// <summary>
    /// Creates an empty collection. Its registry index is its back pointer, which the engine hands
    /// to the class handler while parsing.
    /// </summary>
    public unsafe ClassCollection()
    {
      void* hcs_ccPtr = hcs_CApi.hcs_C.h_new_class_collection();
      ExceptionIxsazo.ThrowIfNull(hcs_ccPtr);
      hcs_hobject = new hcs_HObject(this, hcs_ccPtr);
      hcs_CApi.hcs_C.h_cc_set_backpointer(hcs_myPointer(), hcs_Manager.hcs_NewRef(hcs_hobject), hcs_Manager.hcs_delete);
    }

    /// <summary>
    /// Parses the classes of a NET text or file into this collection. A class that an instance
    /// names and the collection lacks is asked of the listener's InsertClass.
    /// </summary>
    public unsafe void ParseClasses(string netStringOrFileName, ClassParseListener parseListener)
    {
      ExceptionIxsazo.ThrowArgumentIsNull(netStringOrFileName);
      int parseListener_ref = hcs_Manager.hcs_NewRef(new hcs_HObject(parseListener, null));
      try
      {
        ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_net_parse_classes(hcs_CApi.hcs_C.UTF8(netStringOrFileName), hcs_myPointer(), hcs_CApi.hcs_C.hcs_get_class_handler, hcs_CApi.hcs_C.hcs_error_handler, (void*)parseListener_ref));
      }
      finally
      {
        hcs_Manager.hcs_DeleteHObject(parseListener_ref);
      }
    }

    /// <summary>
    /// The class with this name, or null when the collection has none.
    /// </summary>
    public unsafe Class GetClassByName(string name)
    {
      ExceptionIxsazo.ThrowArgumentIsNull(name);
      void* hcs_classPtr = hcs_CApi.hcs_C.h_cc_get_class_by_name(hcs_myPointer(), hcs_CApi.hcs_C.UTF8(name));
      if (hcs_classPtr == null)
      {
        ExceptionIxsazo.ThrowException();
        return null;
      }
      return Class.hcs_Convert(hcs_classPtr);
    }
  }
}
