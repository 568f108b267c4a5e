namespace HAPI
{
  /// <summary>
  /// A discrete chance node with labelled states.
  /// </summary>
  public class LabelledDCNode : DiscreteChanceNode
  {
    /// <summary>
    /// Creates the node in the network it belongs to.
    /// </summary>
    public LabelledDCNode(NetworkModel belongsTo) : base(belongsTo, hcs_CSCallback.hcs_HType.h_node_subtype_t.h_subtype_label)
    {
    }

    /// <summary>
    /// Wraps an existing native node.
    /// </summary>
    internal unsafe LabelledDCNode(void* hcs_nodePtr) : base(hcs_nodePtr)
    {
    }
  }
}
