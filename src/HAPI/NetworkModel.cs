namespace HAPI
{
  /// <summary>
  /// Base of the networks, Domain and Class: both hold nodes.
  /// </summary>
  public abstract class NetworkModel
  {
    internal hcs_CSCallback.hcs_HObject hcs_hobject = null;

    /// <summary>
    /// Returns the native pointer, or throws ExceptionObjectNotAlive once the network is deleted.
    /// </summary>
    internal unsafe void* hcs_myPointer()
    {
      if (hcs_hobject.hcs_IsAlive() == false)
      {
        throw new ExceptionObjectNotAlive();
      }
      return hcs_hobject.hcs_GetCPointer();
    }

    /// <summary>
    /// Returns true if the network has not been deleted.
    /// </summary>
    public bool IsAlive()
    {
      return hcs_hobject.hcs_IsAlive();
    }

    /// <summary>
    /// Deletes the network and all its nodes.
    /// </summary>
    public abstract void Delete();

    /// <summary>
    /// The node with this name, or null when the network has none.
    /// </summary>
    public unsafe Node GetNodeByName(string name)
    {
      ExceptionIxsazo.ThrowArgumentIsNull(name);
      void* hcs_nodePtr = hcs_CApi.hcs_C.h_domain_get_node_by_name(hcs_myPointer(), hcs_CApi.hcs_C.UTF8(name));
      if (hcs_nodePtr == null)
      {
        ExceptionIxsazo.ThrowException();
        return null;
      }
      return Node.hcs_Convert(hcs_nodePtr);
    }
  }
}
