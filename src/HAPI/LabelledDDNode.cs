namespace HAPI
{
  /// <summary>
  /// A discrete decision node with labelled states.
  /// </summary>
  public class LabelledDDNode : DiscreteDecisionNode
  {
    /// <summary>
    /// Creates the node in the network it belongs to.
    /// </summary>
    public LabelledDDNode(NetworkModel belongsTo) : base(belongsTo, hcs_CSCallback.hcs_HType.h_node_subtype_t.h_subtype_label)
    {
    }

    /// <summary>
    /// Wraps an existing native node.
    /// </summary>
    internal unsafe LabelledDDNode(void* hcs_nodePtr) : base(hcs_nodePtr)
    {
    }
  }
}
