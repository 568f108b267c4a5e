/*
 * Abstract base for discrete nodes of the decision category. Its constructors pass
 * h_category_decision to DiscreteNode, and GetCategory returns the matching constant. Requisite
 * parents and ancestors are each wrapped in a new NodeList, built on every call from the returned
 * pointer.
 */
namespace HAPI
{
	public abstract class DiscreteDecisionNode : DiscreteNode
	{
		internal DiscreteDecisionNode(NetworkModel hcs_belongsTo, hcs_CSCallback.hcs_HType.h_node_subtype_t hcs_subtype) : base(hcs_belongsTo, hcs_CSCallback.hcs_HType.h_node_category_t.h_category_decision, hcs_subtype)
        {
        }
        unsafe internal DiscreteDecisionNode(void* hcs_nodePtr) : base(hcs_nodePtr)
		{
        }
		internal DiscreteDecisionNode(hcs_CSCallback.hcs_HObject hcs_my_hobject, hcs_CSCallback.hcs_HType.h_node_subtype_t hcs_subtype) : base(hcs_my_hobject, hcs_CSCallback.hcs_HType.h_node_category_t.h_category_decision, hcs_subtype)
        {
        }
		public override Node.Category GetCategory()
		{
			unchecked
			{
				return Node.Category.H_CATEGORY_DECISION;
			}
		}
		unsafe public NodeList GetRequisiteParents()
		{
			unchecked
			{
				return new NodeList(hcs_CApi.hcs_C.h_node_get_requisite_parents(hcs_myPointer()));
			}
		}
		unsafe public NodeList GetRequisiteAncestors()
		{
			unchecked
			{
				return new NodeList(hcs_CApi.hcs_C.h_node_get_requisite_ancestors(hcs_myPointer()));
			}
		}
	}
}
