namespace HAPI
{
  /// <summary>
  /// A utility node in a decision graph.
  /// </summary>
  public class UtilityNode : Node
  {

      /// <summary>
      /// Creates a native utility node: category utility, kind h_unused, subtype label.
      /// </summary>
      public     UtilityNode(NetworkModel  belongsTo  ) : 
        
        base (                               belongsTo, 
                                      hcs_CSCallback.hcs_HType.h_node_category_t.                                       h_category_utility, 
                                      hcs_CSCallback.hcs_HType.h_node_kind_t.                                       h_unused, 
                                      hcs_CSCallback.hcs_HType.h_node_subtype_t.                                       h_subtype_label)
      {
        
      }
      
      /// <summary>
      /// Wraps an existing native node; no new node is created.
      /// </summary>
      internal unsafe UtilityNode(void * hcs_nodePtr): base(hcs_nodePtr)
      {
      }


      
      /// <summary>
      /// A fixed answer with no native call.
      /// </summary>
      public override Category      GetCategory()
      {
        return Category.H_CATEGORY_UTILITY;
      }
      
      /// <summary>
      /// A fixed answer with no native call: the unused (other) kind a utility node is created with.
      /// </summary>
      public override  Kind      GetKind()
      {
        return Kind.H_KIND_OTHER;
      }

      /// <summary>
      /// Generates the table of this node.
      /// </summary>
      ///
      ///
      /// <exception cref="ExceptionIxsazo">
      /// if the table could not be generated. 
      /// </exception>
      ///
      public   unsafe     void      GenerateTable()
      {
        // Any failure status from generating the table is thrown.
        ExceptionIxsazo.ThrowException( hcs_CApi.hcs_C.h_node_generate_table(                                             this.hcs_myPointer()));
        
      }

      /// <summary>
      /// Gets the expected utility of the utility node's parent configuration 0.
      /// </summary>
      ///
      ///
      /// <exception cref="ExceptionIxsazo">
      /// if the expected utility could not be determined.
      /// </exception>
      /// <return>
      /// The expected utility.
      /// </return>
      ///
      ///
      ///
      public     unsafe     double      GetExpectedUtility()
      {
        // Parent configuration 0 is always the one passed, as the summary states.
        double utility = hcs_CApi.hcs_C.h_node_get_expected_utility(                                               hcs_myPointer(),0);
        // Utilities may be negative, so the error state is checked, as in the getters below.
        ExceptionIxsazo.ThrowException();
        return utility;
      }

      /// <summary>
      /// Gets the variance of the utility of a utility node.
      /// </summary>
      ///
      ///
      /// <exception cref="ExceptionIxsazo">
      /// if additional information regarding the exception occurred, if the variance of utility could not be determined.
      /// </exception>
      /// <return>
      /// The variance of the utility.
      /// </return>
      ///
      public     unsafe     double      GetVarianceOfUtility()
      {
        double variance = hcs_CApi.hcs_C.h_node_get_variance_of_utility(                                               hcs_myPointer());
        // A variance is never negative, so a negative result tells of a failure.
        ExceptionIxsazo.ThrowIfUnderZero(variance);
        return variance;
      }

      /// <summary>
      /// Gets the minimal utility of a utility node.
      /// </summary>
      ///
      ///
      /// <exception cref="ExceptionIxsazo">
      /// if additional information regarding the exception occurred, if the minimum utility could not be determined.
      /// </exception>
      /// <return>
      /// The minimum utility.
      /// </return>
      ///
      ///
      ///
      public     unsafe     double      GetMinUtility()
      {
        double utility = hcs_CApi.hcs_C.h_node_get_min_utility(                                               hcs_myPointer());
        ExceptionIxsazo.ThrowException();
        return utility;
      }

      /// <summary>
      /// Gets the maximal utility of a utility node.
      /// </summary>
      ///
      ///
      /// <exception cref="ExceptionIxsazo">
      /// if additional information regarding the exception occurred, if the maximum utility could not be determined.
      /// </exception>
      /// <return>
      /// The maximum utility.
      /// </return>
      ///
      ///
      ///
      public     unsafe     double      GetMaxUtility()
      {
        double utility = hcs_CApi.hcs_C.h_node_get_max_utility(                                               hcs_myPointer());
        ExceptionIxsazo.ThrowException();
        return utility;
      }

      /// <summary>
      /// Gets the utility of a utility given an inference engine sample.
      /// </summary>
      ///
      ///
      ///
      /// <exception cref="ExceptionIxsazo">
      /// if additional information regarding the exception occurred, if the sampled utility could not be determined.
      /// </exception>
      /// <return>
      /// The sampled utility.
      /// </return>
      ///
      public     unsafe     double      GetSampledUtility()
      {
        double utility = hcs_CApi.hcs_C.h_node_get_sampled_utility(                                               hcs_myPointer());
        ExceptionIxsazo.ThrowException();
        return utility;
      }

      
  }

  
}
