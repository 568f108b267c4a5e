namespace HAPI
{
  using System.Collections.Generic;

  /// <summary>
  /// The junction trees of a compiled domain.
  /// </summary>
  public class JunctionTreeList : List<JunctionTree>
  {
    /// <summary>
    /// Follows the native trees from the first one.
    /// </summary>
    internal unsafe JunctionTreeList(void* hcs_first)
    {
      ExceptionIxsazo.ThrowIfNull(hcs_first);
      for (void* hcs_jt = hcs_first; hcs_jt != null; hcs_jt = hcs_CApi.hcs_C.h_jt_get_next(hcs_jt))
      {
        Add(JunctionTree.hcs_Convert(hcs_jt));
      }
    }
  }
}
