/*
 * Abstract base that adds state-based operations to Node. Its constructors create a node of kind
 * h_kind_discrete in a NetworkModel, wrap an existing node pointer, or take an existing
 * hcs_HObject and set its discrete category and subtype afterwards. Each method calls one h_node_
 * function on hcs_myPointer and maps errors through ExceptionIxsazo: indices, counts and
 * probability-like doubles through ThrowIfUnderZero, and status codes through ThrowException.
 * Expected utility is the exception: it relies on the error state alone.
 */
namespace HAPI
{
	public abstract class DiscreteNode : Node
    {
        abstract public override Node.Category GetCategory();
		internal DiscreteNode(NetworkModel hcs_belongsTo, hcs_CSCallback.hcs_HType.h_node_category_t hcs_category, hcs_CSCallback.hcs_HType.h_node_subtype_t hcs_subtype)
            : base(hcs_belongsTo, hcs_category, hcs_CSCallback.hcs_HType.h_node_kind_t.h_kind_discrete, hcs_subtype)
        {
        }
        unsafe internal DiscreteNode(void* hcs_nodePtr) : base(hcs_nodePtr)
		{
        }
		unsafe internal DiscreteNode(hcs_CSCallback.hcs_HObject hcs_my_hobject, hcs_CSCallback.hcs_HType.h_node_category_t hcs_category, hcs_CSCallback.hcs_HType.h_node_subtype_t hcs_subtype) : base(hcs_my_hobject)
		{
			unchecked
			{
				this.hcs_myPointer();
				// The base constructor here only wraps the handle, so category and subtype are set
				// afterwards. A failing status throws out of the constructor.
				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C._h_node_set_discrete_type(hcs_myPointer(), hcs_category, hcs_subtype));
			}
		}
		public override Node.Kind GetKind()
		{
			unchecked
			{
				return Node.Kind.H_KIND_DISCRETE;
			}
		}
		unsafe public void EnterFinding(System.UInt64 state, double finding)
		{
			unchecked
			{
				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_node_enter_finding(hcs_myPointer(), hcs_TypePruner.prune(state), finding));
			}
		}
		unsafe public double GetEnteredFinding(System.UInt64 state)
		{
			unchecked
			{
				double o = hcs_CApi.hcs_C.h_node_get_entered_finding(hcs_myPointer(), hcs_TypePruner.prune(state));

				// Findings, beliefs, entropy and mutual information are signalled as
				// errors when negative, so a native error code never comes back as a value.
				ExceptionIxsazo.ThrowIfUnderZero(o);

				return o;
			}
		}
		unsafe public System.UInt64 GetNumberOfStates()
		{
			unchecked
			{
				// Negative counts throw before the cast, so only a count of zero or more reaches
				// the caller.
				System.Int64 o = hcs_CApi.hcs_C.h_node_get_number_of_states(hcs_myPointer());

				ExceptionIxsazo.ThrowIfUnderZero(o);

				return hcs_TypePruner.prune((System.UInt64)o);
			}
		}
		unsafe public double GetPropagatedFinding(System.UInt64 state)
		{
			unchecked
			{
				double o = hcs_CApi.hcs_C.h_node_get_propagated_finding(hcs_myPointer(), hcs_TypePruner.prune(state));

				ExceptionIxsazo.ThrowIfUnderZero(o);

				return o;
			}
		}
		unsafe public System.UInt64 GetSampledState()
		{
			unchecked
			{
				System.Int64 o = hcs_CApi.hcs_C.h_node_get_sampled_state(hcs_myPointer());

				ExceptionIxsazo.ThrowIfUnderZero(o);

				return hcs_TypePruner.prune((System.UInt64)o);
			}
		}
		/// <summary>
		/// This returns Int64, unlike the other index getters. Because of the negative check, a
		/// returned value is never below zero, and a negative lookup result surfaces as an
		/// exception instead.
		/// </summary>
		unsafe public System.Int64 GetStateIndex(string label)
		{
			unchecked
			{
				ExceptionIxsazo.ThrowArgumentIsNull(label);

				System.Int64 o = hcs_CApi.hcs_C.h_node_get_state_index_from_label(hcs_myPointer(), hcs_CApi.hcs_C.UTF8(label));

				ExceptionIxsazo.ThrowIfUnderZero(o);

				return o;
			}
		}
		unsafe public string GetStateLabel(System.UInt64 state)
		{
			unchecked
			{
				return ExceptionIxsazo.CheckString(hcs_CApi.hcs_C.h_node_get_state_label(hcs_myPointer(), hcs_TypePruner.prune(state)));
			}
		}
		unsafe public void RetractFindings()
		{
			unchecked
			{
				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_node_retract_findings(hcs_myPointer()));
			}
		}
		unsafe public void SelectState(System.UInt64 state)
		{
			unchecked
			{
				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_node_select_state(hcs_myPointer(), hcs_TypePruner.prune(state)));
			}
		}
		unsafe public void SetNumberOfStates(System.UInt64 newNumber)
		{
			unchecked
			{
				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_node_set_number_of_states(hcs_myPointer(), hcs_TypePruner.prune(newNumber)));
			}
		}
		unsafe public void SetStateLabel(System.UInt64 state, string newLabel)
		{
			unchecked
			{
				ExceptionIxsazo.ThrowArgumentIsNull(newLabel);

				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_node_set_state_label(hcs_myPointer(), hcs_TypePruner.prune(state), hcs_CApi.hcs_C.UTF8(newLabel)));
			}
		}
		unsafe public double[] GetSensitivityConstants(System.UInt64 index)
		{
			unchecked
			{
				// The four constants are written straight into the array. fixed pins it, so the
				// addresses of elements 0 to 3 stay valid while the call writes through a, b, c
				// and d. The array holds them in that order.
				double[] constants = new double[4];
				fixed (double* a = &constants[0], b = &constants[1], c = &constants[2], d = &constants[3])
				{
					ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_node_get_sensitivity_constants(hcs_myPointer(), hcs_TypePruner.prune(index), a, b, c, d));
				}
				return constants;
			}
		}
		/// <summary>
		/// Same as the overload above, but an extra output index is passed to the _by_output call.
		/// </summary>
		unsafe public double[] GetSensitivityConstants(System.UInt64 index, System.UInt64 output)
		{
			unchecked
			{
				double[] constants = new double[4];
				fixed (double* a = &constants[0], b = &constants[1], c = &constants[2], d = &constants[3])
				{
					ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_node_get_sensitivity_constants_by_output(hcs_myPointer(), hcs_TypePruner.prune(index), hcs_TypePruner.prune(output), a, b, c, d));
				}
				return constants;
			}
		}
		unsafe public double GetBelief(System.UInt64 state)
		{
			unchecked
			{
				double o = hcs_CApi.hcs_C.h_node_get_belief(hcs_myPointer(), hcs_TypePruner.prune(state));

				ExceptionIxsazo.ThrowIfUnderZero(o);

				return o;
			}
		}
		unsafe public double GetExpectedUtility(System.UInt64 state)
		{
			unchecked
			{
				double o = hcs_CApi.hcs_C.h_node_get_expected_utility(hcs_myPointer(), hcs_TypePruner.prune(state));

				// Utilities may be negative: the error state tells of a failure.
				ExceptionIxsazo.ThrowException();

				return o;
			}
		}
		unsafe public double GetEntropy()
		{
			unchecked
			{
				double o = hcs_CApi.hcs_C.h_node_get_entropy(hcs_myPointer());

				ExceptionIxsazo.ThrowIfUnderZero(o);

				return o;
			}
		}
		unsafe public double GetMutualInformation(DiscreteNode node)
		{
			unchecked
			{
				// Both argument checks run before node.hcs_myPointer, so a null or no-longer-alive
				// node raises the argument exceptions.
				ExceptionIxsazo.ThrowArgumentIsNull(node);

				ExceptionIxsazo.ThrowArgumentNotAlive(!node.IsAlive());

				double o = hcs_CApi.hcs_C.h_node_get_mutual_information(hcs_myPointer(), node.hcs_myPointer());

				ExceptionIxsazo.ThrowIfUnderZero(o);

				return o;
			}
		}
		unsafe public void GenerateTable()
		{
			unchecked
			{
				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_node_generate_table(hcs_myPointer()));
			}
		}
		unsafe public void ComputeExplanationData(System.UInt64 x, DiscreteNode Y, System.UInt64 y, System.UInt64 maxSubsetSize)
		{
			unchecked
			{
				ExceptionIxsazo.ThrowArgumentIsNull(Y);

				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_node_compute_explanation_data(hcs_myPointer(), hcs_TypePruner.prune(x), Y.hcs_myPointer(), hcs_TypePruner.prune(y), hcs_TypePruner.prune(maxSubsetSize)));
			}
		}
		unsafe public void ComputeExplanationData(System.UInt64 state, System.UInt64 maxSubsetSize)
		{
			unchecked
			{
				// With no second node, null and state 0 fill the Y and y positions of the same
				// call the other overload uses.
				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_node_compute_explanation_data(hcs_myPointer(), hcs_TypePruner.prune(state), null, 0, hcs_TypePruner.prune(maxSubsetSize)));
			}
		}
		unsafe public double GetPredictedBelief(System.UInt64 state, System.UInt64 time)
		{
			unchecked
			{
				double o = hcs_CApi.hcs_C.h_node_get_predicted_belief(hcs_myPointer(), hcs_TypePruner.prune(state), hcs_TypePruner.prune(time));

				ExceptionIxsazo.ThrowIfUnderZero(o);

				return o;
			}
		}
		unsafe public void SetCaseState(System.UInt64 c, System.UInt64 state)
		{
			unchecked
			{
				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_node_set_case_state(hcs_myPointer(), hcs_TypePruner.prune(c), hcs_TypePruner.prune(state)));
			}
		}
		unsafe public void UnsetCase(System.UInt64 c)
		{
			unchecked
			{
				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_node_unset_case(hcs_myPointer(), hcs_TypePruner.prune(c)));
			}
		}
		unsafe public bool CaseIsSet(System.UInt64 c)
		{
			unchecked
			{
				return ExceptionIxsazo.CheckBoolean(hcs_CApi.hcs_C.h_node_case_is_set(hcs_myPointer(), hcs_TypePruner.prune(c)));
			}
		}
		/// <summary>
		/// A negative result throws before the cast, so -1 can never come back as
		/// 18446744073709551615.
		/// </summary>
		unsafe public System.UInt64 GetCaseState(System.UInt64 c)
		{
			unchecked
			{
				System.Int64 o = hcs_CApi.hcs_C.h_node_get_case_state(hcs_myPointer(), hcs_TypePruner.prune(c));

				ExceptionIxsazo.ThrowIfUnderZero(o);

				return hcs_TypePruner.prune((System.UInt64)o);
			}
		}
    }
}
