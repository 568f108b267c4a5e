namespace HAPI
{
  /// <summary>
  /// A discrete function node with labelled states.
  /// </summary>
  public class LabelledDFNode : DiscreteFunctionNode
  {
    /// <summary>
    /// Creates the node in the network it belongs to.
    /// </summary>
    public LabelledDFNode(NetworkModel belongsTo) : base(belongsTo, hcs_CSCallback.hcs_HType.h_node_subtype_t.h_subtype_label)
    {
    }

    /// <summary>
    /// Wraps an existing native node.
    /// </summary>
    internal unsafe LabelledDFNode(void* hcs_nodePtr) : base(hcs_nodePtr)
    {
    }
  }
}
