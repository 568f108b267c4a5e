namespace hcs_CApi
{
 

 using System;
 using System.Runtime.InteropServices;
  
 using size_t=System.UIntPtr;


  /// <summary>
  /// This delegate type should be used to get all error messages that is returned from, e.g. an NetworkModel on an exception. 
  /// </summary>

  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  internal unsafe delegate void  ParseErrorHandler( ulong  line_number,
    /* const */ IntPtr  message,
    /* void* */ void*  data);

  /// <summary>
  /// This delegate type is to be used to parse class protocols.
  /// </summary>

  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  internal unsafe delegate void GetClassHandler(IntPtr class_name,   void * cc,   void *data);

  /// <summary>
  /// Release callback handed to the native side together with a registry index, as the Table
  /// constructor passes hcs_delete. It uses Cdecl to match the other native callbacks. Any delegate
  /// passed to native code must stay referenced for as long as native code can call it, or the
  /// garbage collector may reclaim it.
  /// </summary>
  [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
  internal delegate  void DeleteObject(int index);




}















namespace hcs_CSCallback
{
  using System;
  using hcs_CApi;
  using size_t=System.UIntPtr;
 /// <summary>
 /// Numeric mirrors of the native enums, so the values must match the native side exactly. Each
 /// enum starts at its own base and counts up by one. h_edge_constraint_t runs from 100 (none) to
 /// 107 (error), so edge_required is 101. h_equilibrium_t is 10, 11, 12. h_evidence_mode_t is 20
 /// and 21. h_node_category_t has error at -1 and then function 5, instance 6, chance 7, decision
 /// 8, utility 9. h_node_kind_t has error at -2, and both h_unused and h_kind_other at -1; discrete
 /// is therefore 0 and continuous 1. h_node_subtype_t runs from label 30 to error 34.
 /// h_triangulation_method_t runs from clique_size 15 to best_greedy 20. h_error_t and h_status_t
 /// list the same members in the same order from 0, so the same name has the same value in both:
 /// usage is 1, io 2, no_memory 3. Inserting, removing or reordering a member shifts every later
 /// value, and the native side would then read them as different codes. Add new members only where
 /// the native side has them.
 /// </summary>
 static	internal class hcs_HType
  {
	/// <summary>
	/// These are constraints that can be enforced on the edge direction of an
	/// ordinary directed graph. No matter the constraints, there will never be
	/// an edge in either direction or there will always be an edge in either
	/// direction.
	/// </summary>
	public enum h_edge_constraint_t 
	{
		/// <summary>
		/// No constraint.
		/// </summary>
		h_constraint_none = 100,
	/// <summary>
	/// An edge is required.
	/// </summary>
	h_constraint_edge_required,
	/// <summary>
	/// A forward edge is required.
	/// </summary>
	h_constraint_forward_edge_required,
	/// <summary>
	/// A backward edge is required.
	/// </summary>
	h_constraint_backward_edge_required,
	/// <summary>
	/// An edge is forbidden.
	/// </summary>
	h_constraint_edge_forbidden,
	/// <summary>
	/// A forward edge is forbidden.
	/// </summary>
	h_constraint_forward_edge_forbidden,
	/// <summary>
	/// A backward edge is forbidden.
	/// </summary>
	h_constraint_backward_edge_forbidden,
	/// <summary>
	/// Always wrong.
	/// </summary>
	h_constraint_error
	}

	/// <summary>
	/// Specifies how equal vales should be handled during compilation.
	/// </summary>
	public enum h_equilibrium_t 
	{
		/// <summary>
		/// Equal values are not considered to be significant.
		/// </summary>
		h_equilibrium_none = 10,
	/// <summary>
	/// Equal values should be reated as a group.
	/// </summary>
	h_equilibrium_sum,
	/// <summary>
	/// Values which are equals do no have to be considered as a group.
	/// </summary>
	h_equilibrium_max
	}

	/// <summary>
	/// The type of errors returned by the Ixsazo C API.
	/// </summary>
	public enum h_error_t 
	{
		/// <summary>
		/// No error has occured.
		/// </summary>
		h_error_none = 0,
	/// <summary>
	/// An invalid function call has been issued.  This is usually due to illegal values
	/// supplied as paramteres to a function.
	/// </summary>
	h_error_usage,
	/// <summary>
	/// An I/O error has occured.
	/// </summary>
	h_error_io,
	/// <summary>
	/// No more memory is available.
	/// </summary>
	h_error_no_memory,
	/// <summary>
	/// CG LIMIDs are not supported.
	/// </summary>
	h_error_cg_limids_not_supported,
	/// <summary>
	/// An operation that cannot be repeated was issued twice.
	/// </summary>
	h_error_twice,
	/// <summary>
	/// The name supplied as a parameter to a function is either not present or does not
	/// conform to the language standards.
	/// </summary>
	h_error_invalid_name,
	/// <summary>
	/// the network contains a directed cycle.
	/// </summary>
	h_error_cyclic_network,
	/// <summary>
	/// The network contains a directed cycle in the functional dependency graph.
	/// </summary>
	h_error_cyclic_functional_dependency,
	/// <summary>
	/// A functional dependency specification is wrong.
	/// </summary>
	h_error_functional_dependency,
	/// <summary>
	/// The table being constructed is too large.
	/// </summary>
	h_error_size_too_large,
	/// <summary>
	/// An evidence case could not be incorporated via fast retraction.
	/// </summary>
	h_error_fast_retraction,
	/// <summary>
	/// The arithmetics is not stable during compilation.
	/// </summary>
	h_error_rounding,
	/// <summary>
	/// An incomplete password was supplied while loading a knowledge base.
	/// </summary>
	h_error_bad_kb_password,
	/// <summary>
	/// A saved knowledge base is from a different release of the Ixsazo API.
	/// </summary>
	h_error_bad_kb_version,
	/// <summary>
	/// A saved knowledge base contains an instance of an unknown subclass.
	/// </summary>
	h_error_bad_kb_type,
	/// <summary>
	/// A saved knowledge base does not follow the file format specifications.
	/// </summary>
	h_error_bad_kb_format,
	/// <summary>
	/// A network has not been compiled when some operation needs a compiled network.
	/// </summary>
	h_error_not_compiled,
	/// <summary>
	/// The probabilities and potentials specified are inconsistent.
	/// </summary>
	h_error_invalid_probability_potential,
	/// <summary>
	/// The network has a chain graph structure.
	/// </summary>
	h_error_chain_graph,
	/// <summary>
	/// A node in the network has too many states to be enumerable.
	/// </summary>
	h_error_enumeration,
	/// <summary>
	/// As the network contains constraints it is not possible to determine equilibrium.
	/// </summary>
	h_error_no_equilibrium,
	/// <summary>
	/// The density of a conditional gaussian distribution is too small.
	/// </summary>
	h_error_low_density,
	/// <summary>
	/// Computing the variance of a node potential failed because the variance is computed to be zero.
	/// </summary>
	h_error_zero_variance,
	/// <summary>
	/// The inference computation failed due to either inconsistencies in potentials or
	/// an underflow. Often the error happens when data are entered via junction
	/// tree exact inference, data should be entered via e.g. the Penniles-Lazy
	/// MPE algorithm.
	/// </summary>
	h_error_inconsistency_or_underflow,
	/// <summary>
	/// The inference computation failed due to an overflow in the double precision arithmetics.
	/// It is highly unlikeby that a normal application should encounter this error.
	/// </summary>
	h_error_overflow,
	/// <summary>
	/// The function does not support a continuous network with evidence posted.
	/// </summary>
	h_error_cg_evidence_incorporated,
	/// <summary>
	/// The function does not support a continuous network without normalization persent on continuous nodes.
	/// </summary>
	h_error_normalization,
	/// <summary>
	/// An node that is being instantiated cannot be subject to operation instantiate.
	/// </summary>
	h_error_compressed,
	/// <summary>
	/// The table being constructed is too large.
	/// </summary>
	h_error_table_too_large,
	/// <summary>
	/// The function does not support inconsistent evidence.
	/// </summary>
	h_error_invalid_evidence,
	/// <summary>
	/// The number of states is to large in operation incorporate_evidence.
	/// </summary>
	h_error_case_state_too_large,
	/// <summary>
	/// A node in the network does not have a value.
	/// </summary>
	h_error_no_value,
	/// <summary>
	/// Indicates than an plain text parse failed.
	/// </summary>
	h_error_parse,
	/// <summary>
	/// Indicates than an expression is not a valid Ixsazo Expression Language expression.
	/// </summary>
	h_error_invalid_expression,
	/// <summary>
	/// A IXSAZO Expression Language expression contains a syntax error.
	/// </summary>
	h_error_syntax,
	/// <summary>
	/// A IXSAZO Expression Language expression divides with zero.
	/// </summary>
	h_error_division_by_zero,
	/// <summary>
	/// The values passed to a function are inappropriate.
	/// </summary>
	h_error_inappropriate_arguments,
	/// <summary>
	/// Indicates that an optimization or equation solver procedure terminated before a result was obtained.
	/// </summary>
	h_error_computation_failed,
	/// <summary>
	/// A IXSAZO EXpression Language expression calls a discrete function with too few states.
	/// </summary>
	h_error_insufficient_state_range,
	/// <summary>
	/// A IXSAZO Expression Language expression calls a discrete function with the wrong number of states.
	/// </summary>
	h_error_invalid_state_values,
	/// <summary>
	/// The instance inheritance graph contains a directed cycle.
	/// </summary>
	h_error_cyclic_instance_hierarchy,
	/// <summary>
	/// A node has been bound with a node of which the label does not conform.
	/// </summary>
	h_error_illegal_binding,
	/// <summary>
	/// The current locale is unsupported or does not support the requested conversion.
	/// </summary>
	h_error_locale,
	/// <summary>
	/// The license is invalid.
	/// </summary>
	h_error_invalid_license,
	/// <summary>
	/// The license has expired.
	/// </summary>
	h_error_expired_license,
	/// <summary>
	/// Reaching demo limit.
	/// </summary>
	h_error_demo,
	/// <summary>
	/// All the other errors.
	/// </summary>
	h_error_error
	}

	/// <summary>
	/// This type is used to specify the mode of evidence handling in junction tree
	/// inference engines.
	/// </summary>
	public enum h_evidence_mode_t
	{
		/// <summary>
		/// Normal evidence handling is used. Using this mode one can shift back and forth between
		/// different evidence cases - however, this requires more memory.
		/// </summary>
		h_mode_normal = 20,
	/// <summary>
	/// Fast retraction evidence handling is used. Using this mode one can only shift back
	/// and forth between different evidence cases if the different evidence cases only
	/// differ a little from eachother. On the other hand, fast retraction uses less memory than
	/// normal evidence handling.
	/// </summary>
	h_mode_fast_retraction
	}

	/// <summary>
	/// This type is used to indicate the category of a node in a decision graph.
	/// </summary>
	///
	

	public enum h_node_category_t 
	{
		/// <summary>
		/// If an error occurs.
		/// </summary>
		h_category_error = -1,
	/// <summary>
	/// For ordinary nodes.
	/// </summary>
	h_category_function = 5,
	/// <summary>
	/// For instances.
	/// </summary>
	h_category_instance,
	/// <summary>
	/// For chance nodes.
	/// </summary>
	h_category_chance,
	/// <summary>
	/// For decision nodes.
	/// </summary>
	h_category_decision,
	/// <summary>
	/// For utility nodes.
	/// </summary>
	h_category_utility
	}


	/// <summary>
	/// This type is used to indicate the kind of discrete or continious node.
	/// </summary>
	///

	public enum h_node_kind_t 
	{
		/// <summary>
		/// If an error occurs.
		/// </summary>
		h_kind_error = -2,
	/// <summary>
	/// For nodes that are neither discrete or continuous.
	/// </summary>
	h_unused = -1,
	/// <summary>
	/// Same as h_unused, for improved readability.
	/// </summary>
	h_kind_other = -1,
	/// <summary>
	/// For discrete nodes.
	/// </summary>
	h_kind_discrete,
	/// <summary>
	/// For continuous nodes.
	/// </summary>
	h_kind_continuous
	}


	/// <summary>
	/// This type is used to indicate the subtype of node kinds in a decision graph.
	/// </summary>
	///
	
	public enum h_node_subtype_t 
	{
		/// <summary>
		/// For discrete (including decision, chance and non-chance nodes that have discrete states)
		/// and non-chance continuous nodes.
		/// </summary>
		h_subtype_label = 30,
	/// <summary>
	/// For discrete (including decision, chance and non-chance nodes that have discrete states)
	/// and non-chance continuous nodes.
	/// </summary>
	h_subtype_boolean,
	/// <summary>
	/// For continuous (including decision, chance and non-chance nodes that have continuous states),
	/// and non-chance discrete nodes.
	/// </summary>
	h_subtype_number,
	/// <summary>
	/// For discrete (including decision, chance and non-chance nodes that have discrete states)
	/// and non-chance continuous nodes.
	/// </summary>
	h_subtype_interval,
	/// <summary>
	/// If an error occurs.
	/// </summary>
	h_subtype_error
	}



	/// <summary>
	/// Expression operators, numbered from 60 upward in declaration order. Normal is 60, LogNormal
	/// 61, Beta 62, and so on through error. Their position fixes their value, so a member may only
	/// be added or moved together with the native list.
	/// </summary>
	public enum h_operator_t 
	{
		/// <summary>
		///  Normal variate.
		/// </summary>
		h_operator_Normal = 60,
	/// <summary>
	///  Log normal variate.
	/// </summary>
	h_operator_LogNormal,
	/// <summary>
	///  Beta variate.
	/// </summary>
	h_operator_Beta,
	/// <summary>
	///  Gamma variate.
	/// </summary>
	h_operator_Gamma,
	/// <summary>
	///  Exponential variate.
	/// </summary>
	h_operator_Exponential,
	/// <summary>
	///  Weibull variate.
	/// </summary>
	h_operator_Weibull,
	/// <summary>
	///  Uniform variate.
	/// </summary>
	h_operator_Uniform,
	/// <summary>
	///  Triangular variate.
	/// </summary>
	h_operator_Triangular,
	/// <summary>
	///  Pert variate.
	/// </summary>
	h_operator_PERT,
	/// <summary>
	///  Binomial variate.
	/// </summary>
	h_operator_Binomial,
	/// <summary>
	///  Poisson variate.
	/// </summary>
	h_operator_Poisson,
	/// <summary>
	///  Negative Binomial variate.
	/// </summary>
	h_operator_NegativeBinomial,
	/// <summary>
	///  Geometric variate.
	/// </summary>
	h_operator_Geometric,
	/// <summary>
	///  A finite discrete distribution.
	/// </summary>
	h_operator_Distribution,
	/// <summary>
	///  The noisy or distribution.
	/// </summary>
	h_operator_NoisyOR,
	/// <summary>
	///  Distribution truncation.
	/// </summary>
	h_operator_truncate,
	/// <summary>
	///  Summation of continuous nodes.
	/// </summary>
	h_operator_aggregate,
	/// <summary>
	///  Computing probabilities from continuous distributions.
	/// </summary>
	h_operator_probability,
	/// <summary>
	///  Variance of continuous distributions.
	/// </summary>
	h_operator_variance,
	/// <summary>
	///  Quantile of continuous distributions.
	/// </summary>
	h_operator_quantile,
	/// <summary>
	///  Minimum operator.
	/// </summary>
	h_operator_min,
	/// <summary>
	///  Maximum operator.
	/// </summary>
	h_operator_max,
	/// <summary>
	///  Natural logarithm.
	/// </summary>
	h_operator_log,
	/// <summary>
	///  Binary logarithm.
	/// </summary>
	h_operator_log2,
	/// <summary>
	///  Decimal logarithm.
	/// </summary>
	h_operator_log10,
	/// <summary>
	///  Exponential operator.
	/// </summary>
	h_operator_exp,
	/// <summary>
	///  Trigonometric sine.
	/// </summary>
	h_operator_sin,
	/// <summary>
	///  Trigonometric cosine.
	/// </summary>
	h_operator_cos,
	/// <summary>
	///  Trigonometric tangent.
	/// </summary>
	h_operator_tan,
	/// <summary>
	///  Hyperbolic sine.
	/// </summary>
	h_operator_sinh,
	/// <summary>
	///  Hyperbolic cosine.
	/// </summary>
	h_operator_cosh,
	/// <summary>
	///  Hyperbolic tangent.
	/// </summary>
	h_operator_tanh,
	/// <summary>
	///  Square root.
	/// </summary>
	h_operator_sqrt,
	/// <summary>
	///  Absolute value.
	/// </summary>
	h_operator_abs,
	/// <summary>
	/// Greatest previous integer value.
	/// </summary>
	h_operator_floor,
	/// <summary>
	/// Least subsequent integer value.
	/// </summary>
	h_operator_ceil,
	/// <summary>
	/// Modulus function.
	/// </summary>
	h_operator_mod,
	/// <summary>
	/// Conditional operator.
	/// </summary>
	h_operator_if,
	/// <summary>
	/// Conjunction operator.
	/// </summary>
	h_operator_and,
	/// <summary>
	/// Disjunction operator.
	/// </summary>
	h_operator_or,
	/// <summary>
	/// Logical negation operator.
	/// </summary>
	h_operator_not,
	/// <summary>
	/// Addition operator.
	/// </summary>
	h_operator_add,
	/// <summary>
	/// Subtraction operator.
	/// </summary>
	h_operator_subtract,
	/// <summary>
	/// Multiplication operator.
	/// </summary>
	h_operator_multiply,
	/// <summary>
	/// Division.
	/// </summary>
	h_operator_divide,
	/// <summary>
	/// Exponentiation operator.
	/// </summary>
	h_operator_power,
	/// <summary>
	/// Unary minus operator.
	/// </summary>
	h_operator_negate,
	/// <summary>
	/// Indexing operator.
	/// </summary>
	h_operator_state_index,
	/// <summary>
	/// Eqality testing operator.
	/// </summary>
	h_operator_equals,
	/// <summary>
	/// Less than comparison operator.
	/// </summary>
	h_operator_less_than,
	/// <summary>
	/// Greater than comparison operator.
	/// </summary>
	h_operator_greater_than,
	/// <summary>
	/// Non-equality testing operator.
	/// </summary>
	h_operator_not_equals,
	/// <summary>
	/// Less than or equals comparison operator.
	/// </summary>
	h_operator_less_than_or_equals,
	/// <summary>
	/// Greater than or equals comparison operator.
	/// </summary>
	h_operator_greater_than_or_equals,
	/// <summary>
	/// Number constant.
	/// </summary>
	h_operator_number,
	/// <summary>
	/// String constant.
	/// </summary>
	h_operator_label,
	/// <summary>
	/// Node reference.
	/// </summary>
	h_operator_node,
	/// <summary>
	/// Boolean constant.
	/// </summary>
	h_operator_boolean,
	/// <summary>
	/// Error expression.
	/// </summary>
	h_operator_error
	}



	/// <summary>
	/// The type of val returned for exceptions by the Ixsazo C API.
	/// </summary>
	public enum h_status_t 
	{
		/// <summary>
		/// No error has occured.
		/// </summary>
		h_error_none = 0,
	/// <summary>
	/// An invalid function call has been issued.  This is usually due to illegal values
	/// supplied as paramteres to a function.
	/// </summary>
	h_error_usage,
	/// <summary>
	/// An I/O error has occured.
	/// </summary>
	h_error_io,
	/// <summary>
	/// No more memory is available.
	/// </summary>
	h_error_no_memory,
	/// <summary>
	/// CG LIMIDs are not supported.
	/// </summary>
	h_error_cg_limids_not_supported,
	/// <summary>
	/// An operation that cannot be repeated was issued twice.
	/// </summary>
	h_error_twice,
	/// <summary>
	/// The name supplied as a parameter to a function is either not present or does not
	/// conform to the language standards.
	/// </summary>
	h_error_invalid_name,
	/// <summary>
	/// the network contains a directed cycle.
	/// </summary>
	h_error_cyclic_network,
	/// <summary>
	/// The network contains a directed cycle in the functional dependency graph.
	/// </summary>
	h_error_cyclic_functional_dependency,
	/// <summary>
	/// A functional dependency specification is wrong.
	/// </summary>
	h_error_functional_dependency,
	/// <summary>
	/// The table being constructed is too large.
	/// </summary>
	h_error_size_too_large,
	/// <summary>
	/// An evidence case could not be incorporated via fast retraction.
	/// </summary>
	h_error_fast_retraction,
	/// <summary>
	/// The arithmetics is not stable during compilation.
	/// </summary>
	h_error_rounding,
	/// <summary>
	/// An incomplete password was supplied while loading a knowledge base.
	/// </summary>
	h_error_bad_kb_password,
	/// <summary>
	/// A saved knowledge base is from a different release of the Ixsazo API.
	/// </summary>
	h_error_bad_kb_version,
	/// <summary>
	/// A saved knowledge base contains an instance of an unknown subclass.
	/// </summary>
	h_error_bad_kb_type,
	/// <summary>
	/// A saved knowledge base does not follow the file format specifications.
	/// </summary>
	h_error_bad_kb_format,
	/// <summary>
	/// A network has not been compiled when some operation needs a compiled network.
	/// </summary>
	h_error_not_compiled,
	/// <summary>
	/// The probabilities and potentials specified are inconsistent.
	/// </summary>
	h_error_invalid_probability_potential,
	/// <summary>
	/// The network has a chain graph structure.
	/// </summary>
	h_error_chain_graph,
	/// <summary>
	/// A node in the network has too many states to be enumerable.
	/// </summary>
	h_error_enumeration,
	/// <summary>
	/// As the network contains constraints it is not possible to determine equilibrium.
	/// </summary>
	h_error_no_equilibrium,
	/// <summary>
	/// The density of a conditional gaussian distribution is too small.
	/// </summary>
	h_error_low_density,
	/// <summary>
	/// Computing the variance of a node potential failed because the variance is computed to be zero.
	/// </summary>
	h_error_zero_variance,
	/// <summary>
	/// The inference computation failed due to either inconsistencies in potentials or
	/// an underflow. Often the error happens when data are entered via junction
	/// tree exact inference, data should be entered via e.g. the Penniles-Lazy
	/// MPE algorithm.
	/// </summary>
	h_error_inconsistency_or_underflow,
	/// <summary>
	/// The inference computation failed due to an overflow in the double precision arithmetics.
	/// It is highly unlikeby that a normal application should encounter this error.
	/// </summary>
	h_error_overflow,
	/// <summary>
	/// The function does not support a continuous network with evidence posted.
	/// </summary>
	h_error_cg_evidence_incorporated,
	/// <summary>
	/// The function does not support a continuous network without normalization persent on continuous nodes.
	/// </summary>
	h_error_normalization,
	/// <summary>
	/// An node that is being instantiated cannot be subject to operation instantiate.
	/// </summary>
	h_error_compressed,
	/// <summary>
	/// The table being constructed is too large.
	/// </summary>
	h_error_table_too_large,
	/// <summary>
	/// The function does not support inconsistent evidence.
	/// </summary>
	h_error_invalid_evidence,
	/// <summary>
	/// The number of states is to large in operation incorporate_evidence.
	/// </summary>
	h_error_case_state_too_large,
	/// <summary>
	/// A node in the network does not have a value.
	/// </summary>
	h_error_no_value,
	/// <summary>
	/// Indicates than an plain text parse failed.
	/// </summary>
	h_error_parse,
	/// <summary>
	/// Indicates than an expression is not a valid Ixsazo Expression Language expression.
	/// </summary>
	h_error_invalid_expression,
	/// <summary>
	/// A IXSAZO Expression Language expression contains a syntax error.
	/// </summary>
	h_error_syntax,
	/// <summary>
	/// A IXSAZO Expression Language expression divides with zero.
	/// </summary>
	h_error_division_by_zero,
	/// <summary>
	/// The values passed to a function are inappropriate.
	/// </summary>
	h_error_inappropriate_arguments,
	/// <summary>
	/// Indicates that an optimization or equation solver procedure terminated before a result was obtained.
	/// </summary>
	h_error_computation_failed,
	/// <summary>
	/// A IXSAZO EXpression Language expression calls a discrete function with too few states.
	/// </summary>
	h_error_insufficient_state_range,
	/// <summary>
	/// A IXSAZO Expression Language expression calls a discrete function with the wrong number of states.
	/// </summary>
	h_error_invalid_state_values,
	/// <summary>
	/// The instance inheritance graph contains a directed cycle.
	/// </summary>
	h_error_cyclic_instance_hierarchy,
	/// <summary>
	/// A node has been bound with a node of which the label does not conform.
	/// </summary>
	h_error_illegal_binding,
	/// <summary>
	/// The current locale is unsupported or does not support the requested conversion.
	/// </summary>
	h_error_locale,
	/// <summary>
	/// The license is invalid.
	/// </summary>
	h_error_invalid_license,
	/// <summary>
	/// The license has expired.
	/// </summary>
	h_error_expired_license,
	/// <summary>
	/// Reaching demo limit.
	/// </summary>
	h_error_demo,
	/// <summary>
	/// All the other errors.
	/// </summary>
	h_error_error
	}

	/// <summary>
	/// The available methods for triangulation of undirected graphs.
	/// </summary>
	public enum h_triangulation_method_t 
	{
		/// <summary>
		/// Minimize the clique size.
		/// </summary>
		h_tm_clique_size = 15,
	/// <summary>
	/// Minimize the size of the clique table.  The clique tables consists of
	/// potential tables and separator tables.  If we consider a two-coloring
	/// of the cliques such that all nodes have same-colored clique neighbours,
	/// then the clique table sizse is the sum of the clique weigths for each
	/// color.
	/// </summary>
	h_tm_clique_weight,
	/// <summary>
	/// Minimze the size (number of additional edges) of the triangulated graph.
	/// </summary>
	h_tm_fill_in_size,
	/// <summary>
	/// Minimize the weight (weighted number of additional edges) of the triangulated graph..
	/// </summary>
	h_tm_fill_in_weight,
	/// <summary>
	/// Minimize the total clique table size.  The total clique table
	/// size is the sum of the weights of the cliques in the
	/// triangulated graph.
	/// </summary>
	h_tm_total_weight,
	/// <summary>
	/// This method perform the triangulation using all available tecniques
	/// and selects the one which generates the best result.
	/// </summary>
	h_tm_best_greedy
	}

}
}
