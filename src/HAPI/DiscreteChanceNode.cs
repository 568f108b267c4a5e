/*
 * Abstract base for discrete nodes of the chance category. Its constructors forward
 * h_category_chance with the given subtype to DiscreteNode, and GetCategory returns the matching
 * constant without calling the node. Experience and fading tables are probed through CheckBoolean
 * and fetched through Table.hcs_Convert. Sensitivity data is computed for one state, and a failing
 * status is thrown by ThrowException.
 */
namespace HAPI
{
	public abstract class DiscreteChanceNode : DiscreteNode
	{
		internal DiscreteChanceNode(NetworkModel hcs_belongsTo, hcs_CSCallback.hcs_HType.h_node_subtype_t hcs_subtype) : base(hcs_belongsTo, hcs_CSCallback.hcs_HType.h_node_category_t.h_category_chance, hcs_subtype)
        {
        }
        unsafe internal DiscreteChanceNode(void* hcs_nodePtr) : base(hcs_nodePtr)
		{
        }
		internal DiscreteChanceNode(hcs_CSCallback.hcs_HObject hcs_my_hobject, hcs_CSCallback.hcs_HType.h_node_subtype_t hcs_subtype) : base(hcs_my_hobject, hcs_CSCallback.hcs_HType.h_node_category_t.h_category_chance, hcs_subtype)
        {
        }
		public override Node.Category GetCategory()
		{
			unchecked
			{
				return Node.Category.H_CATEGORY_CHANCE;
			}
		}
		unsafe public bool HasExperienceTable()
		{
			unchecked
			{
				return ExceptionIxsazo.CheckBoolean(hcs_CApi.hcs_C.h_node_has_experience_table(hcs_myPointer()));
			}
		}
		unsafe public Table GetExperienceTable()
		{
			unchecked
			{
				return Table.hcs_Convert(hcs_CApi.hcs_C.h_node_get_experience_table(hcs_myPointer()));
			}
		}
		unsafe public bool HasFadingTable()
		{
			unchecked
			{
				return ExceptionIxsazo.CheckBoolean(hcs_CApi.hcs_C.h_node_has_fading_table(hcs_myPointer()));
			}
		}
		unsafe public Table GetFadingTable()
		{
			unchecked
			{
				return Table.hcs_Convert(hcs_CApi.hcs_C.h_node_get_fading_table(hcs_myPointer()));
			}
		}
		unsafe public void ComputeSensitivityData(System.UInt64 state)
		{
			unchecked
			{
				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_node_compute_sensitivity_data(hcs_myPointer(), hcs_TypePruner.prune(state)));
			}
		}
	}
}
