namespace HAPI
{
  /// <summary>
  /// A continuous chance node: a normal distribution per configuration of its discrete parents.
  /// </summary>
  public class ContinuousChanceNode : Node
  {
    /// <summary>
    /// Creates the node in the network it belongs to.
    /// </summary>
    public ContinuousChanceNode(NetworkModel belongsTo) : base(belongsTo, hcs_CSCallback.hcs_HType.h_node_category_t.h_category_chance, hcs_CSCallback.hcs_HType.h_node_kind_t.h_kind_continuous, hcs_CSCallback.hcs_HType.h_node_subtype_t.h_subtype_number)
    {
    }

    /// <summary>
    /// Wraps an existing native node.
    /// </summary>
    internal unsafe ContinuousChanceNode(void* hcs_nodePtr) : base(hcs_nodePtr)
    {
    }

    public override Category GetCategory()
    {
      return Category.H_CATEGORY_CHANCE;
    }

    public override Kind GetKind()
    {
      return Kind.H_KIND_CONTINUOUS;
    }
  }
}
