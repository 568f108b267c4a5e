/*
 * Abstract base for discrete function nodes. Its constructors pass h_category_function and the
 * subtype to DiscreteNode, and GetCategory returns H_CATEGORY_FUNCTION without calling the node.
 */
namespace HAPI
{
	public abstract class DiscreteFunctionNode : DiscreteNode
	{
		internal DiscreteFunctionNode(NetworkModel hcs_belongsTo, hcs_CSCallback.hcs_HType.h_node_subtype_t hcs_subtype) : base(hcs_belongsTo, hcs_CSCallback.hcs_HType.h_node_category_t.h_category_function, hcs_subtype)
        {
        }
        unsafe internal DiscreteFunctionNode(void* hcs_nodePtr) : base(hcs_nodePtr)
		{
        }
		internal DiscreteFunctionNode(hcs_CSCallback.hcs_HObject hcs_my_hobject, hcs_CSCallback.hcs_HType.h_node_subtype_t hcs_subtype) : base(hcs_my_hobject, hcs_CSCallback.hcs_HType.h_node_category_t.h_category_function, hcs_subtype)
        {
        }
		public override Node.Category GetCategory()
		{
			unchecked
			{
				return Node.Category.H_CATEGORY_FUNCTION;
			}
		}
	}
}
