namespace HAPI
{
  /// <summary>
  /// A discrete chance node whose states are numbers.
  /// </summary>
  public class NumberedDCNode : DiscreteChanceNode, NumericDiscreteNode
  {
    /// <summary>
    /// Creates the node in the network it belongs to.
    /// </summary>
    public NumberedDCNode(NetworkModel belongsTo) : base(belongsTo, hcs_CSCallback.hcs_HType.h_node_subtype_t.h_subtype_number)
    {
    }

    /// <summary>
    /// Wraps an existing native node.
    /// </summary>
    internal unsafe NumberedDCNode(void* hcs_nodePtr) : base(hcs_nodePtr)
    {
    }

    /// <summary>
    /// The index of the state with this value; a value no state has throws.
    /// </summary>
    public unsafe long GetStateIndex(double value)
    {
      long o = hcs_CApi.hcs_C.h_node_get_state_index_from_value(hcs_myPointer(), value);
      ExceptionIxsazo.ThrowIfUnderZero(o);
      return o;
    }

    /// <summary>
    /// State values may be negative, so the error state is checked instead of the sign.
    /// </summary>
    public unsafe double GetStateValue(ulong s)
    {
      double o = hcs_CApi.hcs_C.h_node_get_state_value(hcs_myPointer(), hcs_TypePruner.prune(s));
      ExceptionIxsazo.ThrowException();
      return o;
    }

    public unsafe void SetStateValue(ulong s, double v)
    {
      ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_node_set_state_value(hcs_myPointer(), hcs_TypePruner.prune(s), v));
    }

    /// <summary>
    /// The state value at which the node's beliefs reach the probability.
    /// </summary>
    public unsafe double GetQuantile(double probability)
    {
      double o = hcs_CApi.hcs_C.h_node_get_quantile(hcs_myPointer(), probability);
      ExceptionIxsazo.ThrowException();
      return o;
    }
  }
}
