namespace HAPI
{
  using System.Collections.Generic;

  /// <summary>
  /// A list of nodes, as the engine hands them out and takes them in.
  /// </summary>
  public class NodeList : List<Node>
  {
    public NodeList()
    {
    }

    /// <summary>
    /// Copies a null-terminated native node list, each entry through its wrapper.
    /// </summary>
    internal unsafe NodeList(void** hcs_list)
    {
      ExceptionIxsazo.ThrowIfNull(hcs_list);
      for (int i = 0; hcs_CApi.hcs_C._h_node_get_node_from_list(hcs_list, i) != null; ++i)
      {
        Add(Node.hcs_Convert(hcs_CApi.hcs_C._h_node_get_node_from_list(hcs_list, i)));
      }
    }

    /// <summary>
    /// The native pointers of the nodes, terminated by null.
    /// </summary>
    internal unsafe void*[] hcs_GetNodeHObjects()
    {
      void*[] hcs_result = new void*[Count + 1];
      for (int i = 0; i < Count; ++i)
      {
        hcs_result[i] = Node.hcs_getNodePointerNoNull(this[i]);
      }
      hcs_result[Count] = null;
      return hcs_result;
    }
  }
}
