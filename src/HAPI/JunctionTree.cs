namespace HAPI
{
  using hcs_CSCallback;

  /// <summary>
  /// A junction tree of a compiled domain.
  /// </summary>
  public class JunctionTree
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

    public bool IsAlive()
    {
      return hcs_hobject.hcs_IsAlive();
    }

    private unsafe JunctionTree(void* hcs_jtPtr)
    {
      hcs_hobject = new hcs_HObject(this, hcs_jtPtr);
      hcs_CApi.hcs_C.h_jt_set_backpointer(hcs_myPointer(), hcs_Manager.hcs_NewRef(hcs_hobject), hcs_Manager.hcs_delete);
    }

    /// <summary>
    /// Maps a native junction tree to its wrapper, creating the wrapper on first use.
    /// </summary>
    internal static unsafe JunctionTree hcs_Convert(void* hcs_jtPtr)
    {
      ExceptionIxsazo.ThrowIfNull(hcs_jtPtr);
      int hcs_backPointer = hcs_CApi.hcs_C.h_junction_tree_get_backpointer(hcs_jtPtr);
      if (hcs_backPointer == -1)
      {
        return new JunctionTree(hcs_jtPtr);
      }
      return (JunctionTree)(hcs_Manager.hcs_GetHObject(hcs_backPointer).hcs_GetCSApiObject());
    }
  }
}
