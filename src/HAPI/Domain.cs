using System;
using System.Runtime.InteropServices;
using hcs_CSCallback;

namespace HAPI {
	// imports HAPI_Domain.h
	public class Domain : NetworkModel, ICloneable {

		/// <summary>
		/// Number of nodes passed to the last successful FindMAPConfigurations; GetMAPConfiguration
		/// relies on it to know how many states to read from the native array.
		/// </summary>
		private ulong _num_nodes_in_last_call_to_FindMAPConfigurations = 0;

		/// <summary>
		/// These values are not cast directly; toC maps them, and any value that is not listed maps
		/// to none.
		/// </summary>
		public enum Equilibrium { // enum values must match the h_equilibrium_t values in HAPI_Domain.h
			H_EQUILIBRIUM_NONE = 10,
			H_EQUILIBRIUM_SUM = 11,
			H_EQUILIBRIUM_MAX = 12
		}
		internal static hcs_HType.h_equilibrium_t toC(Equilibrium eq) {
			switch (eq) {
			case Equilibrium.H_EQUILIBRIUM_SUM: return hcs_HType.h_equilibrium_t.h_equilibrium_sum;
			case Equilibrium.H_EQUILIBRIUM_MAX: return hcs_HType.h_equilibrium_t.h_equilibrium_max;
			// Every unmapped value, including NONE, becomes h_equilibrium_none.
			default: return hcs_HType.h_equilibrium_t.h_equilibrium_none;
			}
		}

		public enum EvidenceMode { // enum values must match the h_evidence_mode_t values in HAPI_Domain.h
			H_EVIDENCE_MODE_NORMAL = 20,
			H_EVIDENCE_MODE_FAST_RETRACTION = 21
		}
		internal static hcs_HType.h_evidence_mode_t toC(EvidenceMode mode) {
			// Any value other than NORMAL is converted to fast retraction.
			if (mode == EvidenceMode.H_EVIDENCE_MODE_NORMAL) return hcs_HType.h_evidence_mode_t.h_mode_normal;
			else return hcs_HType.h_evidence_mode_t.h_mode_fast_retraction;
		}

		/// <summary>
		/// Unlike Equilibrium and EvidenceMode, these values are passed by a numeric cast, so they
		/// must equal the native numbers exactly.
		/// </summary>
		public enum TriangulationMethod { // enum values must match the h_triangulation_method_t values in HAPI_Domain.h
			H_TM_CLIQUE_SIZE = 15,
			H_TM_CLIQUE_WEIGHT = 16,
			H_TM_FILL_IN_SIZE = 17,
			H_TM_FILL_IN_WEIGHT = 18,
			H_TM_TOTAL_WEIGHT = 19,
			H_TM_BEST_GREEDY = 20
		}

		public Domain() {
			unsafe {
			void* d = hcs_CApi.hcs_C.h_new_domain();
			ExceptionIxsazo.ThrowIfNull(d);
			hcs_hobject = new hcs_HObject(this, d);
			// Same back-pointer registration as in every constructor: the native domain keeps a
			// managed reference that hcs_Manager.hcs_delete frees on native deletion.
			hcs_CApi.hcs_C.h_network_set_backpointer(hcs_myPointer(), hcs_Manager.hcs_NewRef(hcs_hobject), hcs_Manager.hcs_delete);
			}
		}

		/// <summary>
		/// The class is checked for null and for still being alive before its pointer reaches
		/// native code.
		/// </summary>
		public Domain(Class cls) {
			unsafe {
			ExceptionIxsazo.ThrowArgumentIsNull(cls);
			ExceptionIxsazo.ThrowArgumentNotAlive(!cls.IsAlive());
			void* d = hcs_CApi.hcs_C.h_class_create_domain(cls.hcs_myPointer());
			ExceptionIxsazo.ThrowIfNull(d);
			hcs_hobject = new hcs_HObject(this, d);
			hcs_CApi.hcs_C.h_network_set_backpointer(hcs_myPointer(), hcs_Manager.hcs_NewRef(hcs_hobject), hcs_Manager.hcs_delete);
			}
		}

		/// <summary>
		/// Builds a time-sliced domain from the class, using the given number of slices.
		/// </summary>
		public Domain(Class cls, ulong numberOfSlices) {
			unsafe {
			ExceptionIxsazo.ThrowArgumentIsNull(cls);
			ExceptionIxsazo.ThrowArgumentNotAlive(!cls.IsAlive());
			void* d = hcs_CApi.hcs_C.h_class_create_dbn_domain(cls.hcs_myPointer(), numberOfSlices);
			ExceptionIxsazo.ThrowIfNull(d);
			hcs_hobject = new hcs_HObject(this, d);
			hcs_CApi.hcs_C.h_network_set_backpointer(hcs_myPointer(), hcs_Manager.hcs_NewRef(hcs_hobject), hcs_Manager.hcs_delete);
			}
		}

		public Domain(string hkbFileName, string password) {
			unsafe {
			ExceptionIxsazo.ThrowArgumentIsNull(hkbFileName == null);
			void* d;
			// On Windows the file name is passed as a UTF-16 string, while elsewhere it is
			// converted to UTF-8; the password is always sent as UTF-8.
			if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				d = hcs_CApi.hcs_C.h_kb_load_domain(hkbFileName, hcs_CApi.hcs_C.UTF8(password));
			else
				d = hcs_CApi.hcs_C.h_kb_load_domain(hcs_CApi.hcs_C.UTF8(hkbFileName), hcs_CApi.hcs_C.UTF8(password));
			ExceptionIxsazo.ThrowIfNull(d);
			hcs_hobject = new hcs_HObject(this, d);
			hcs_CApi.hcs_C.h_network_set_backpointer(hcs_myPointer(), hcs_Manager.hcs_NewRef(hcs_hobject), hcs_Manager.hcs_delete);
			}
		}

		/// <summary>
		/// A null password is passed for a knowledge base that has no password.
		/// </summary>
		public Domain(string hkbFileName) : this(hkbFileName, (string)null) {}

		public Domain(string netStringOrFileName, ParseListener parseListener) {
			unsafe {
			ExceptionIxsazo.ThrowArgumentIsNull(netStringOrFileName);
			// The listener is registered under an integer reference that travels to the native
			// error handler as an opaque pointer-sized context value; a null listener is still
			// wrapped and registered.
			int parseListener_ref = hcs_Manager.hcs_NewRef(new hcs_HObject(parseListener, null));
			bool tryParseAsNetString = false;
			if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
				int type = hcs_CApi.hcs_C._h_string_is_net_description(hcs_CApi.hcs_C.UTF8(netStringOrFileName));
				ExceptionIxsazo.ThrowIfUnderZero(type);
				// On Windows the engine is first asked whether the text is a net description; only
				// a result of 0 sends the original UTF-16 string to the UTF-16 parser, otherwise
				// the text is treated as a file name. On other platforms the UTF-16 check is
				// skipped and the UTF-8 parser always receives the text.
				tryParseAsNetString = (type == 0);
			}

			void* d;
			if (tryParseAsNetString) // assume that it is a net string description if Windows utf-16
				d = hcs_CApi.hcs_C.hcs_net_parse_domain_utf16(netStringOrFileName, hcs_CApi.hcs_C.hcs_error_handler, (void*)parseListener_ref);
			else
				d = hcs_CApi.hcs_C.h_net_parse_domain(hcs_CApi.hcs_C.UTF8(netStringOrFileName), hcs_CApi.hcs_C.hcs_error_handler, (void*)parseListener_ref);
			// The listener reference is released right after parsing and before the null check, so
			// it is not leaked when parsing fails; the native side must not keep the reference
			// beyond this call.
			hcs_Manager.hcs_DeleteHObject(parseListener_ref);
			ExceptionIxsazo.ThrowIfNull(d);

			hcs_hobject = new hcs_HObject(this, d);
			hcs_CApi.hcs_C.h_network_set_backpointer(hcs_myPointer(), hcs_Manager.hcs_NewRef(hcs_hobject), hcs_Manager.hcs_delete);
			}
		}

		//! Destructor.
		public override void Delete() {
			unsafe {
			// Frees the native domain; after this the wrapper must no longer be used.
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_delete(hcs_myPointer()));
			}
		}

		//! Adapt the model
		/*! Adapt the model so that (a suitable approximation of)
		the prior distribution or the distribution conditionally on
		an observed set of evidence or the posterior distribution
		facilitates sampling from the distribution with no or very
		little rejection.    */
		public void Adapt() {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_adapt(hcs_myPointer()));
			}
		}

		//! Epsilon-approximation
		/*! The closeness of the epsilon-approximation is measured using
		the following pseudo-distance between two probability tables P1
		and P2: PD(P1,P2) = integral (P1(x) - P2(x))^2 dx. The
		epsilon-approximation is a strictly convex combination of the
		probability distributions associated with the subset of the cliques
		that minimizes the pseudo-distance of the convex hull
		to the global distribution in the domain.
		@param epsilon the pseudo-distance between the epsilon-approxiamtion and
		the global distribution may at most be epsilon.
		@exception HAPI.ExceptionUsage Thrown if epsilon is not positive.
		May also be thrown under same circumstances as Domain.Compile
		@sa Domain.GetApproximationConstant
		*/
		public double Approximate(double epsilon) {
			unsafe {
			double c = hcs_CApi.hcs_C.h_domain_approximate(hcs_myPointer(), epsilon);
			// Negative results signal a native error and are turned into an exception here;
			// success is never a negative value.
			ExceptionIxsazo.ThrowIfUnderZero(c);
			return c;
			}
		}

		/// A domain in Ixsazo has to be "compiled" before the model can be used for inference and other purposes.
		/// Compiling the model means transforming it into a secondary structure optimized for the methods such as propagation, 
		/// deletion and marginalization that compute with probabilities. This secondary structure, known in Ixsazo as the propagation structure,
		/// is a junction tree whose cliques are composed from nodes in the model.
		/// Compile performs triangulation, which is searching for a good elimination ordering of the nodes,
		/// creation, which is the construction of the junction tree, and initialization, which is the 
		/// assignment of the model's distributions and potential functions to the cliques of the junction tree.
		public void Compile() {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_compile(hcs_myPointer()));
			}
		}

		//! Check if cg-evidence has been propagated
		/*! Check if the findings of all node indicators and CG-children 
		and their effects on the potentials of the network has been propagated throughout the network. 
		Note that it only tells whether the cg-evidence has been propagated and not 
		whether the model has actually been propagated.
		*/
		public bool CgEvidenceIsPropagated() {
			unsafe {
			return ExceptionIxsazo.CheckBoolean(hcs_CApi.hcs_C.h_domain_cg_evidence_is_propagated(hcs_myPointer()));
			}
		}

		//! Clone a domain
		/*! Make a clone of the current domain by copying it.
		The returned copy is automatically deleted like all other domains since
		the caller takes ownership of the copy.
		Notice that the propagation structure is also cloned if it exists.
		@return A clone (deep copy) of the current domain.
		*/
		public object Clone() {
			unsafe {
			// MemberwiseClone copies the managed fields, including the MAP node count, but would
			// otherwise share the native handle; the handle is replaced with a fresh native clone
			// and given its own back-pointer, so each wrapper owns a distinct native domain.
			Domain clone = (Domain)this.MemberwiseClone();
			void* d = hcs_CApi.hcs_C.h_domain_clone(hcs_myPointer());
			ExceptionIxsazo.ThrowIfNull(d);
			clone.hcs_hobject = new hcs_HObject(clone, d);
			// Registering the back-pointer lets the native domain reach its managed wrapper, and
			// hcs_Manager.hcs_delete releases that reference when the native side is destroyed.
			hcs_CApi.hcs_C.h_network_set_backpointer(clone.hcs_myPointer(), hcs_Manager.hcs_NewRef(clone.hcs_hobject), hcs_Manager.hcs_delete);
			return clone;
			}
		}

		//! Compile
		/*! Perform domain triangulation using the specified method and the compile model.
		@param method Triangulation method
		@exception ExceptionIxsazo Propagates exceptions from Triangulate and Compile.
		@sa Triangulate
		*/
		public void Compile(TriangulationMethod method) {
			// Triangulation runs outside the try block, so a triangulation failure propagates
			// without calling Uncompile.
			Triangulate(method);
			try {
				Compile();
			}
			catch(ExceptionIxsazo e) {
				// If compilation fails after triangulation, the domain is uncompiled before
				// rethrowing. Because this uses "throw e", the stack trace of the rethrown
				// exception starts here.
				Uncompile();
				throw e;
			}
		}

		public void Triangulate() {
			Triangulate(TriangulationMethod.H_TM_BEST_GREEDY);
		}

		/// Triangulate the model.
		/// The triangulation is exactly the triangulation of the moral graph of the model obtained
		/// by repeatedly removing a node from the graph according to the elimination ordering.
		/// @param method The method to be used for elimination ordering.
		public void Triangulate(TriangulationMethod method) {
			unsafe {
			// The managed enum values are cast straight to the native type, so TriangulationMethod
			// must keep numbers identical to the native enum.
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_triangulate(hcs_myPointer(), (hcs_HType.h_triangulation_method_t)method));
			}
		}

		/// Triangulate using a specified elimination order.
		/// A junction tree is constructed from the elimination sequence given by <code>order</code>,
		/// basically by performing a node elimination using the given elimination order on the moral graph
		/// of the domain.
		public void Triangulate(NodeList order) {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_triangulate_with_order(hcs_myPointer(), order.hcs_GetNodeHObjects()));
			}
		}

		//! Supply the set of internal junction tree nodes
		/*! This function must be used for dynamic models, where it must be called
		before triangulation of the static block.  
		@param IJTnodes The nodes defining the internal junction tree.
		@exception HAPI.ExceptionUsage Thrown if the model is not dynamic. Thrown if
		the model (including the static block for dynamic model) is neither
		uncompiled nor unitialized.  
		*/
		public void SetIJTNodes(NodeList IJTnodes) {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_set_ijt_nodes(hcs_myPointer(), IJTnodes.hcs_GetNodeHObjects()));
			}
		}

		//! Compress
		/*! Compress the domain by merging distributions that are identical
		and can therefore share the same space.
		@return The compression factor. That is the old size divided by the new size
		@exception HAPI.ExceptionUsage Thrown if the domain has not yet been
		compiled.
		*/
		public double Compress() {
			unsafe {
			double f = hcs_CApi.hcs_C.h_domain_compress(hcs_myPointer());
			ExceptionIxsazo.ThrowIfUnderZero(f);
			return f;
			}
		}

		public void EnterCase(ulong caseIndex) {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_enter_case(hcs_myPointer(), hcs_TypePruner.prune(caseIndex)));
			}
		}

		//! Check the equilibrium
		/*! Check if the tables are in the specified equilibrium.
		A model is in equilibrium if P(X=x | e) = P(X=x)/P(e), where
		 X is any node, e are the findings and P(e) is the joint probability of e.
		If equilibrium is h_equilibrium_sum then the values stored in the tables are the
		un-normalized marginal probability tables. This means that the sum
		of the entries in all tables should be the same.
		If equilibrium is h_equilibrium_max then the values stored in the
		tables are now given by P(X=x | e) = P(X=x)/(max_x' P(X=x') * P(e)).
		@param equilibrium The equilibrium to check for.
		@exception HAPI.ExceptionUsage Thrown if the model has not yet been
		compiled.
		*/
		public bool EquilibriumIs(Equilibrium equilibrium) {
			unsafe {
			return ExceptionIxsazo.CheckBoolean(hcs_CApi.hcs_C.h_domain_equilibrium_is(hcs_myPointer(), toC(equilibrium)));
			}
		}

		//! Check if findings have been propagated
		/*! Check if the findings have been propagated through the network,
		and are thus reflected by the tables.
		@return True if the findings have been propagated. 
		False if the findings have been retracted or entered after the last propagation.
		@exception HAPI.ExceptionUsage Thrown if the domain has not yet been
		compiled.
		*/
		public bool EvidenceIsPropagated() {
			unsafe {
			return ExceptionIxsazo.CheckBoolean(hcs_CApi.hcs_C.h_domain_evidence_is_propagated(hcs_myPointer()));
			}
		}

		public bool EvidenceModeIs(EvidenceMode evidenceMode) {
			unsafe {
			return ExceptionIxsazo.CheckBoolean(hcs_CApi.hcs_C.h_domain_evidence_mode_is(hcs_myPointer(), toC(evidenceMode)));
			}
		}

		//! Check if evidence should still be propagated
		/*! Check if there are findings that have not yet been propagated through the network.
		@retval True: Network potentials are not up-to date
		@retval False: Network potentials are up-to-date
		@exception HAPI.ExceptionUsage Thrown if the domain has not yet been
		compiled.
		*/
		public bool EvidenceToPropagate() {
			unsafe {
			return ExceptionIxsazo.CheckBoolean(hcs_CApi.hcs_C.h_domain_evidence_to_propagate(hcs_myPointer()));
			}
		}
		// Get the Akaike information criterion
		public double GetAIC() {
			unsafe {
			double r = hcs_CApi.hcs_C.h_domain_get_AIC(hcs_myPointer());
			// These results can legitimately be negative, so the pending native error state is
			// checked explicitly rather than through the sign of the value.
			ExceptionIxsazo.ThrowException();
			return r;
			}
		}
		// Get the Bayesian information criterion
		public double GetBIC() {
			unsafe {
			double r = hcs_CApi.hcs_C.h_domain_get_BIC(hcs_myPointer());
			ExceptionIxsazo.ThrowException();
			return r;
			}
		}
		//! Accessor for the approximation constant
		/*! The approximation constant is a measure of the closeness of the epsilon-approximation.  
		@return The approximation constant.
		@see Approximate
		*/
		public double GetApproximationConstant() {
			unsafe {
			double r = hcs_CApi.hcs_C.h_domain_get_approximation_constant(hcs_myPointer());
			ExceptionIxsazo.ThrowException();
			return r;
			}
		}

		//! Get the count of a stored case
		public double GetCaseCount(ulong caseIndex) {
			unsafe {
			double r = hcs_CApi.hcs_C.h_domain_get_case_count(hcs_myPointer(), hcs_TypePruner.prune(caseIndex));
			ExceptionIxsazo.ThrowIfUnderZero(r);
			return r;
			}
		}

		//! Get concurrency level
		/*! Get the maximal number of tasks from this model that are allowed to be executed concurrently at any one time.
		@return The concurrency level.
		@sa GetGrainSize
		*/
		public ulong GetConcurrencyLevel() {
			unsafe {
			long r = hcs_CApi.hcs_C.h_domain_get_concurrency_level(hcs_myPointer());
			ExceptionIxsazo.ThrowIfUnderZero(r);
			// The native call returns a signed value where a negative number means failure, so the
			// sign is checked before converting to ulong.
			return hcs_TypePruner.prune((ulong)r);
			}
		}

		//! Get the conflict
		/*! Get the amount of conflict in current findings.
		@return The conflict
		@exception HAPI.ExceptionUsage Thrown if this domain has not yet been compiled.
		*/
		public double GetConflict() {
			unsafe {
			double conflict = hcs_CApi.hcs_C.h_domain_get_conflict(hcs_myPointer());
			ExceptionIxsazo.ThrowException();
			return conflict;
			}
		}
		public NodeList GetDConnectedNodes(NodeList source, NodeList hard, NodeList soft) {
			unsafe {
			ExceptionIxsazo.ThrowArgumentIsNull(source == null || hard == null || soft == null);
			return new NodeList(hcs_CApi.hcs_C.h_domain_get_d_connected_nodes(hcs_myPointer(), source.hcs_GetNodeHObjects(), hard.hcs_GetNodeHObjects(), soft.hcs_GetNodeHObjects()));
			}
		}
		public NodeList GetDConnectedNodes(NodeList source, NodeList hard) {
			unsafe {
			ExceptionIxsazo.ThrowArgumentIsNull(source == null || hard == null);
			// A one-element array holding only null acts as an empty, null-terminated node list
			// for the soft set.
			void*[] empty_list = new void*[] {null};
			return new NodeList(hcs_CApi.hcs_C.h_domain_get_d_connected_nodes(hcs_myPointer(), source.hcs_GetNodeHObjects(), hard.hcs_GetNodeHObjects(), empty_list));
			}
		}
		public NodeList GetDSeparatedNodes(NodeList source, NodeList hard, NodeList soft) {
			unsafe {
			ExceptionIxsazo.ThrowArgumentIsNull(source == null || hard == null || soft == null);
			return new NodeList(hcs_CApi.hcs_C.h_domain_get_d_separated_nodes(hcs_myPointer(), source.hcs_GetNodeHObjects(), hard.hcs_GetNodeHObjects(), soft.hcs_GetNodeHObjects()));
			}
		}
		public NodeList GetDSeparatedNodes(NodeList source, NodeList hard) {
			unsafe {
			ExceptionIxsazo.ThrowArgumentIsNull(source == null || hard == null);
			// A one-element array holding only null acts as an empty, null-terminated node list
			// for the soft set.
			void*[] empty_list = new void*[] {null};
			return new NodeList(hcs_CApi.hcs_C.h_domain_get_d_separated_nodes(hcs_myPointer(), source.hcs_GetNodeHObjects(), hard.hcs_GetNodeHObjects(), empty_list));
			}
		}

		//! Get the elimination ordering
		/*! 
		Get the elimination ordering for a domain.
		@return The elimination ordering.
		*/
		public NodeList GetEliminationOrder() {
			unsafe {
			return new NodeList(hcs_CApi.hcs_C.h_domain_get_elimination_order(hcs_myPointer()));
			}
		}

		//! Checking grain size
		/*! Check the grain size of propagation tasks inside junction tree algorithms.
		Grain size specifies the minimum size of a task to be considered for parallel execution.
		A task that is smaller will be executed sequentially in order to reduce the number of tasks.
		@return The grain size
		@sa SetGrainSize
		*/
		public ulong GetGrainSize() {
			unsafe {
			long r = hcs_CApi.hcs_C.h_domain_get_grain_size(hcs_myPointer());
			ExceptionIxsazo.ThrowIfUnderZero(r);
			return hcs_TypePruner.prune((ulong)r);
			}
		}

		//! The junction trees
		/*! Return the junction trees in the propagation structure, starting with the first junction tree.
		*/
		public JunctionTreeList GetJunctionTrees() {
			unsafe {
			return new JunctionTreeList(hcs_CApi.hcs_C.h_domain_get_first_junction_tree(hcs_myPointer()));
			}
		}

		//! Get the log-likelihood
		/*! Get the log-likelihood from a learning experiment.
		@return The log-likelihood
		*/
		public double GetLogLikelihood() {
			unsafe {
			double llh = hcs_CApi.hcs_C.h_domain_get_log_likelihood(hcs_myPointer());
			// Log-likelihood is typically negative, so errors are detected by the explicit check,
			// not by the sign.
			ExceptionIxsazo.ThrowException();
			return llh;
			}
		}

		//! Get tolerance in log-likelihood test
		/*! Get the absolute log-likelihood tolerance of the learning
		algorithm.  The log-likelihood test determines when the learning
		algorithm stops improving the model.  */
		public double GetLogLikelihoodTolerance() {
			unsafe {
			double r = hcs_CApi.hcs_C.h_domain_get_log_likelihood_tolerance(hcs_myPointer());
			ExceptionIxsazo.ThrowException();
			return r;
			}
		}

		//! Log Normalization Constant
		/*! Get the logarithm of the normalization constant.
		The normalization constant is the probability of the evidence.  
		*/
		public double GetLogNormalizationConstant() {
			unsafe {
			double r = hcs_CApi.hcs_C.h_domain_get_log_normalization_constant(hcs_myPointer());
			ExceptionIxsazo.ThrowException();
			return r;
			}
		}

		public Table GetMarginal(NodeList nodes) {
			unsafe {
			ExceptionIxsazo.ThrowArgumentIsNull(nodes);
			return Table.hcs_Convert(hcs_CApi.hcs_C.h_domain_get_marginal(hcs_myPointer(), nodes.hcs_GetNodeHObjects()));
			}
		}

		//! Max. number of EM iterations
		/*! Get the maximal number of iterations performed by the EM algorithm.
		@return The limit on the count.
		*/
		public ulong GetMaxNumberOfEMIterations() {
			unsafe {
			long r = hcs_CApi.hcs_C.h_domain_get_max_number_of_em_iterations(hcs_myPointer());
			ExceptionIxsazo.ThrowIfUnderZero(r);
			return hcs_TypePruner.prune((ulong)r);
			}
		}

		//! Max. number of separators
		/*! Get the upper limit on the number of separators used to
		approximate the distribution of the model.  
		@return The limit on the number of separators.
		*/
		public ulong GetMaxNumberOfSeparators() {
			unsafe {
			long r = hcs_CApi.hcs_C.h_domain_get_max_number_of_separators(hcs_myPointer());
			ExceptionIxsazo.ThrowIfUnderZero(r);
			return hcs_TypePruner.prune((ulong)r);
			}
		}

		//! Get normal deviate
		/*! Generate a normal deviate with a specified mean and variance.
		@param mean The mean of a normal deviate
		@param variance The variance of a normal deviate
		@return A normal deviate with the specified mean and variance.
		*/
		public double GetNormalDeviate(double mean, double variance) {
			unsafe {
			double n = hcs_CApi.hcs_C.h_domain_get_normal_deviate(hcs_myPointer(), mean, variance);
			// A normal deviate can be negative, so the error state is checked instead of the sign.
			ExceptionIxsazo.ThrowException();
			return n;
			}
		}

		//! Get the normalization constant
		/*! Get the normalization constant of a domain,
		which is the probability of the findings.
		@return The normalization constant, i.e. P(e)
		@exception HAPI.ExceptionUsage Thrown if this domain has not yet been compiled.
		*/
		public double GetNormalizationConstant() {
			unsafe {
			double f = hcs_CApi.hcs_C.h_domain_get_normalization_constant(hcs_myPointer());
			ExceptionIxsazo.ThrowIfUnderZero(f);
			return f;
			}
		}

		//! Counts
		/*! Number of stored cases
		 @returns the number of stored cases */
		public ulong GetNumberOfCases() {
			unsafe {
			long r = hcs_CApi.hcs_C.h_domain_get_number_of_cases(hcs_myPointer());
			ExceptionIxsazo.ThrowIfUnderZero(r);
			return hcs_TypePruner.prune((ulong)r);
			}
		}

		//! SignificanceLevel
		/*! Get the significance level used in the conditional independence
		tests during learning structure.
		@return The significance level.
		*/
		public double GetSignificanceLevel() {
			unsafe {
			double r = hcs_CApi.hcs_C.h_domain_get_significance_level(hcs_myPointer());
			ExceptionIxsazo.ThrowIfUnderZero(r);
			return r;
			}
		}

		//! Set initial triangulation
		/*! Specify an initial triangulation of the domain by an elimination ordering.
		@param order The initial ordering of the variables.
		@sa Domain.Triangulate
		*/
		public void SetInitialTriangulation(NodeList order) {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_set_initial_triangulation(hcs_myPointer(), order.hcs_GetNodeHObjects()));
			}
		}

		//! Cost control of triangulation
		/*! Specifies the maximum number of nodes allowed in a separator created during
		triangulation.
		@param size The maximum number of nodes in a separator.
		*/
		public void SetMaxSeparatorSize(ulong size) {
			unsafe {
			// size is unsigned, so this comparison is always false and the check never throws.
			if (size < 0) throw new ExceptionUsage("Maximum separator size must be nonnegative");
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_set_max_separator_size(hcs_myPointer(), hcs_TypePruner.prune(size)));
			}
		}

		//! Maximum separator size
		/*! Get the maximum number of nodes allowed in a separator.
		@return The maximum number of nodes in a separator.
		*/
		public ulong GetMaxSeparatorSize() {
			unsafe {
			long r = hcs_CApi.hcs_C.h_domain_get_max_separator_size(hcs_myPointer());
			ExceptionIxsazo.ThrowIfUnderZero(r);
			return hcs_TypePruner.prune((ulong)r);
			}
		}

		//! Random number generators
		/*! Generate a uniformly distributed random number in the interval $[0;1[ - that is, 1 excluded.
		@return A random number in the interval $[0;1[.
		@sa Domain.GetNormalDeviate, Domain.SeedRandom
		*/
		public double GetUniformDeviate() {
			unsafe {
			double u = hcs_CApi.hcs_C.h_domain_get_uniform_deviate(hcs_myPointer());
			ExceptionIxsazo.ThrowIfUnderZero(u);
			return u;
			}
		}

		//! Initialize
		/*! Assign potential functions to the cliques in the junction tree.
		@exception HAPI.ExceptionUsage Thrown if the domain has not yet been
		compiled.                                                                     
		*/
		public void Initialize() {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_initialize(hcs_myPointer()));
			}
		}

		//! Check if the domain is compiled
		/*! Check if the domain is compiled.  
		*/
		public bool IsCompiled() {
			unsafe {
			return ExceptionIxsazo.CheckBoolean(hcs_CApi.hcs_C.h_domain_is_compiled(hcs_myPointer()));
			}
		}

		//! Check if the domain is compressed
		/*! Check if the domain has been compressed.
		@return True if the domain is compressed, false otherwise. 
		*/
		public bool IsCompressed() {
			unsafe {
			return ExceptionIxsazo.CheckBoolean(hcs_CApi.hcs_C.h_domain_is_compressed(hcs_myPointer()));
			}
		}

		//! Learn class tables
		/*! Computes the conditional probability tables of the class nodes in 
		this domain given the data set to which the domain is connected.
		@sa Domain.LearnStructure
		@sa Domain.LearnTreeStructure
		*/
		public void LearnClassTables() {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_learn_class_tables(hcs_myPointer()));
			}
		}

		//! Learn structure
		/*! Learn structure of this domain based on the data in the connected data set.
		@sa Domain.LearnTreeStructure
		*/
		public void LearnStructure() {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_learn_structure(hcs_myPointer()));
			}
		}

		//! Learn tree structure
		/*! Learn a tree structure of this domain based on the data in the connected data set.
		@param root The root of the tree.
		@param target The target node.
		@sa Domain.LearnStructure
		*/
		public void LearnTreeStructure(Node root, Node target) {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_learn_tree_structure(hcs_myPointer(), Node.hcs_getNodePointerNoNull(root), Node.hcs_getNodePointerNoNull(target)));
			}
		}

		public void LearnTreeStructure(Node root) {
			unsafe {
			// A null target is passed to the native call, so the tree is learned without a target
			// node.
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_learn_tree_structure(hcs_myPointer(), Node.hcs_getNodePointerNoNull(root), null));
			}
		}

		public void LearnTreeStructure() {
			unsafe {
			// Both root and target are passed as null to the native call.
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_learn_tree_structure(hcs_myPointer(), null, null));
			}
		}

		/// Learn the structure of this domain based on the data in the connected data set,
		/// using the specified target node.
		/// @param target The target node.
		/// @sa Domain.LearnStructure
		/// @sa Domain.LearnTreeStructure
		public void LearnHNBStructure(Node target) {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_learn_hnb_structure(hcs_myPointer(), Node.hcs_getNodePointerNoNull(target)));
			}
		}

		/// Fine-tune domain tables for Naive Bayes.
		/// @param target Target node whose probability is predicted.
		public void FineTuneNBTables(Node target) {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_fine_tune_nb_tables(hcs_myPointer(), Node.hcs_getNodePointerNoNull(target)));
			}
		}

		/// Learning rate for NB fine-tuning.
		/// @param learningRate Learning rate of the fine-tuning algorithm.
		public void SetNBFineTuneLearningRate(double learningRate) {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_set_nb_fine_tune_learning_rate(hcs_myPointer(), learningRate));
			}
		}

		public double GetNBFineTuneLearningRate() {
			unsafe {
			double r = hcs_CApi.hcs_C.h_domain_get_nb_fine_tune_learning_rate(hcs_myPointer());
			ExceptionIxsazo.ThrowIfUnderZero(r);
			return r;
			}
		}

		/// Set the limit on the number of iterations of NB fine-tuning.
		/// @param limit The iterations limit.
		/// @exception HAPI.ExceptionUsage If limit is not positive.
		public void SetNBFineTuneIterationsLimit(ulong limit) {
			unsafe {
			// Because limit is unsigned, this throws only for 0.
			if (limit <= 0) throw new ExceptionUsage("NB fine-tune iterations-limit must be positive");
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_set_nb_fine_tune_iterations_limit(hcs_myPointer(), hcs_TypePruner.prune(limit)));
			}
		}

		public ulong GetNBFineTuneIterationsLimit() {
			unsafe {
			long r = hcs_CApi.hcs_C.h_domain_get_nb_fine_tune_iterations_limit(hcs_myPointer());
			ExceptionIxsazo.ThrowIfUnderZero(r);
			return hcs_TypePruner.prune((ulong)r);
			}
		}

		//! Learn tables
		/*! Compute the conditional probability tables for the chance nodes in 
		this domain given the data set to which the domain is connected.
		*/
		public void LearnTables() {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_learn_tables(hcs_myPointer()));
			}
		}

		//! Set concurrency level for EM learning
		/*! The maximal number of tasks that are allowed to be executed concurrently during EM learning.
		@param level The concurrency level.
		@sa GetEMConcurrencyLevel
		*/
		public void SetEMConcurrencyLevel(ulong level) {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_set_em_concurrency_level(hcs_myPointer(), hcs_TypePruner.prune(level)));
			}
		}

		//! Get concurrency level for EM
		/*! Get the maximal number of tasks that are allowed to be executed concurrently
		during EM learning.
		@return The concurrency level.
		@sa SetEMConcurrencyLevel
		*/
		public ulong GetEMConcurrencyLevel() {
			unsafe {
			long r = hcs_CApi.hcs_C.h_domain_get_em_concurrency_level(hcs_myPointer());
			ExceptionIxsazo.ThrowIfUnderZero(r);
			return hcs_TypePruner.prune((ulong)r);
			}
		}

		//! Check if likelihood has been propagated
		/*! Check if the likelihood evidence has already been propagated.
		@return True if the model is propagated with respect to the
		likelihood evidence. False otherwise.
		*/
		private bool LikelihoodIsPropagated() {
			unsafe {
			return ExceptionIxsazo.CheckBoolean(hcs_CApi.hcs_C.h_domain_likelihood_is_propagated(hcs_myPointer()));
			}
		}

		//! Create a new case
		/*! Create a new case and return its index. */
		public ulong NewCase() {
			unsafe {
			long r = hcs_CApi.hcs_C.h_domain_new_case(hcs_myPointer());
			ExceptionIxsazo.ThrowIfUnderZero(r);
			return hcs_TypePruner.prune((ulong)r);
			}
		}

		//! Parse a case
		/*! Parse a case from a file and enter it into the domain.
		@param fileName The name of the file to read
		@param parseListener An optional object to handle parse error messages 
		 */
		public void ParseCase(string fileName, ParseListener parseListener) {
			unsafe {
			ExceptionIxsazo.ThrowArgumentIsNull(fileName);
			int parseListener_ref = hcs_Manager.hcs_NewRef(new hcs_HObject(parseListener, null));
			// The finally block releases the listener reference even if parsing throws.
			try {
			    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_parse_case(hcs_myPointer(), fileName, hcs_CApi.hcs_C.hcs_error_handler, (void*)parseListener_ref));
			    else
				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_parse_case(hcs_myPointer(), hcs_CApi.hcs_C.UTF8(fileName), hcs_CApi.hcs_C.hcs_error_handler, (void*)parseListener_ref));
			}
			finally {
				hcs_Manager.hcs_DeleteHObject(parseListener_ref);
			}
			}
		}

		//! Parse cases
		/*! Parse a set of cases from a file and store the case data in the domain 
		(the case information can then be used for learning).
		@param fileName The name of the file to read
		@param parseListener An optional object to handle parse error messages 
		*/
		public void ParseCases(string fileName, ParseListener parseListener) {
			unsafe {
			ExceptionIxsazo.ThrowArgumentIsNull(fileName);
			int parseListener_ref = hcs_Manager.hcs_NewRef(new hcs_HObject(parseListener, null));
			// The finally block releases the listener reference even if parsing throws.
			try {
			    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_parse_cases(hcs_myPointer(), fileName, hcs_CApi.hcs_C.hcs_error_handler, (void*)parseListener_ref));
			    else
				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_parse_cases(hcs_myPointer(), hcs_CApi.hcs_C.UTF8(fileName), hcs_CApi.hcs_C.hcs_error_handler, (void*)parseListener_ref));
			}
			finally {
				hcs_Manager.hcs_DeleteHObject(parseListener_ref);
			}
			}
		}

		//! Propagate evidence
		/*! Propagate the evidence through the domain using a specified equilibrium and evidence mode.
		A model is in equilibrium if P(X=x | e) = P(X=x)/P(e), where
		 X is any node, e are the findings and P(e) is the joint probability of e.
		If equilibrium is h_equilibrium_sum then the values stored in the tables are the
		un-normalized marginal probability tables. This means that the sum
		of the entries in all tables should be the same.
		If equilibrium is h_equilibrium_max then the values stored in the
		tables are now given by P(X=x | e) = P(X=x)/(max_x' P(X=x') * P(e)).
		@param equilibrium
		@param evidenceMode
		@exception HAPI.ExceptionUsage Thrown if the domain has not yet been compiled.
		*/
		public void Propagate(Equilibrium equilibrium = Equilibrium.H_EQUILIBRIUM_SUM, EvidenceMode evidenceMode = EvidenceMode.H_EVIDENCE_MODE_NORMAL) {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_propagate(hcs_myPointer(), toC(equilibrium), toC(evidenceMode)));
			}
		}

		//! Reset inference engine
		public void ResetInferenceEngine() {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_reset_inference_engine(hcs_myPointer()));
			}
		}

		//! Retract findings
		/*! Retract all the findings in the domain. */
		public void RetractFindings() {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_retract_findings(hcs_myPointer()));
			}
		}

		//! Save domain
		/*! Save the domain as a knowledge base file without a password.
		@param fileName The name of the file containing the domain 
		@sa Domain.SaveAsKB(string,string)
		*/
		public void SaveAsKB(string fileName) {
			unsafe {
			ExceptionIxsazo.ThrowArgumentIsNull(fileName);
			if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_save_as_kb(hcs_myPointer(), fileName, null));
			else
				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_save_as_kb(hcs_myPointer(), hcs_CApi.hcs_C.UTF8(fileName), null));
			}
		}

		/// Save domain
		/// Save the domain as a knowledge base file protected by a password.
		/// @param fileName The name of the file containing the domain
		/// @param password The password.
		public void SaveAsKB(string fileName, string password) {
			unsafe {
			// The password overload rejects null; use the single-argument overload to save without
			// a password.
			ExceptionIxsazo.ThrowArgumentIsNull(fileName == null || password == null);
			if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_save_as_kb(hcs_myPointer(), fileName, hcs_CApi.hcs_C.UTF8(password)));
			else
				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_save_as_kb(hcs_myPointer(), hcs_CApi.hcs_C.UTF8(fileName), hcs_CApi.hcs_C.UTF8(password)));
			}
		}

		public void SaveCase(String fileName) {
			unsafe {
			ExceptionIxsazo.ThrowArgumentIsNull(fileName);
			if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_save_case(hcs_myPointer(), fileName));
			else
				ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_save_case(hcs_myPointer(), hcs_CApi.hcs_C.UTF8(fileName)));
			}
		}

		//! Save data cases
		/*! Save a series of cases stored in a domain to a file.
		@param fileName The name of the file to write cases to.
		@param nodes The nodes whose values are to be written to the file.
		@param cases The indices of the cases to save. If <code>null</code> all cases will be saved.
		@param caseCounts Whether to include the counts of the cases.
		@param separator The string to use between each value.
		@param missingData The string to write to the file instead of missing data.
		*/
		public void SaveCases(string fileName, NodeList nodes, ulong[] cases, bool caseCounts, string separator, string missingData) {	
			unsafe {
			ExceptionIxsazo.ThrowArgumentIsNull(fileName == null || nodes == null || separator == null || missingData == null);
			if (cases != null) {
				// The buffer lives on the stack, so a very large cases array can exhaust stack
				// space.
				long* case_convert = stackalloc long[cases.Length + 1];
				for (int i = 0; i < cases.Length; ++i)
					case_convert[i] = (long)hcs_TypePruner.prune(cases[i]);
				// The native case list is terminated by -1 instead of carrying a length, hence the
				// extra slot; for example cases {3, 7} become {3, 7, -1}. A null array passes a
				// null pointer, which the doc comment above describes as saving all cases.
				case_convert[cases.Length] = -1;
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				    ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_save_cases(hcs_myPointer(), fileName, nodes.hcs_GetNodeHObjects(), case_convert, caseCounts ? 1 : 0, hcs_CApi.hcs_C.UTF8(separator), hcs_CApi.hcs_C.UTF8(missingData)));
				else
				    ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_save_cases(hcs_myPointer(), hcs_CApi.hcs_C.UTF8(fileName), nodes.hcs_GetNodeHObjects(), case_convert, caseCounts ? 1 : 0, hcs_CApi.hcs_C.UTF8(separator), hcs_CApi.hcs_C.UTF8(missingData)));
			}
			else {
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
				    ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_save_cases(hcs_myPointer(), fileName, nodes.hcs_GetNodeHObjects(), null, caseCounts ? 1 : 0, hcs_CApi.hcs_C.UTF8(separator), hcs_CApi.hcs_C.UTF8(missingData)));
				else
				    ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_save_cases(hcs_myPointer(), hcs_CApi.hcs_C.UTF8(fileName), nodes.hcs_GetNodeHObjects(), null, caseCounts ? 1 : 0, hcs_CApi.hcs_C.UTF8(separator), hcs_CApi.hcs_C.UTF8(missingData)));
			}
			}
		}

		//! Save domain in memory
		/*! Save the model in memory.
		@sa Domain.SaveAsKB(string, string)
		@sa Domain.SaveAsKB(string)
		*/
		public void SaveToMemory() {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_save_to_memory(hcs_myPointer()));
			}
		}

		//! Seed random object
		/*! Seed the random number generator of the domain with a specified seed.
		@param seed The seed to use.
		@sa Domain.GetNormalDeviate, Domain.GetUniformDeviate
		*/
		public void SeedRandom(uint seed) {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_seed_random(hcs_myPointer(), seed));
			}
		}

		//! Counts
		/*! Set the count of a stored case.
		@param caseIndex The index of the case
		@param caseCount The count to assign 
		@exception HAPI.ExceptionUsage Thrown if the model does not contain this case
		*/
		public void SetCaseCount(ulong caseIndex, double caseCount) {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_set_case_count(hcs_myPointer(), hcs_TypePruner.prune(caseIndex), caseCount));
			}
		}

		//! Set concurrency level
		/*! Set the maximal number of tasks from this model that are allowed to be executed concurrently 
		at any one time.  A high setting will typically result in a high degree of parallelism and 
		thus a high speed during propagation at the cost of using more CPU time per second.
		@param level The concurrency level.
		@sa GetConcurrencyLevel
		@sa SetGrainSize
		*/
		public void SetConcurrencyLevel(ulong level) {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_set_concurrency_level(hcs_myPointer(), hcs_TypePruner.prune(level)));
			}
		}

		//! Set grain size
		/*! Set the grain size of propagation tasks inside junction tree algorithms.
		Grain size specifies the minimum size of a task to be considered for parallel execution.
		A task that is smaller will be executed sequentially in order to reduce the number of tasks.
		@param size The grain size.
		@sa GetGrainSize
		@sa SetConcurrencyLevel
		*/
		public void SetGrainSize(ulong size) {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_set_grain_size(hcs_myPointer(), hcs_TypePruner.prune(size)));
			}
		}

		//! Set tolerance in log-likelihood test
		/*! Set the absolute log-likelihood tolerance of the learning
		algorithm.  The log-likelihood test determines when the learning
		algorithm stops improving the model.  */
		public void SetLogLikelihoodTolerance(double tolerance) {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_set_log_likelihood_tolerance(hcs_myPointer(), tolerance));
			}
		}

		//! Max. number of EM iterations
		/*! Set the limit on the number of iterations to perform when using
		the EM algorithm for learning conditional probability tables.
		@param count The limit on the number of iterations.
		@see Domain.GetMaxNumberOfEMIterations        
		*/
		public void SetMaxNumberOfEMIterations(ulong count) {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_set_max_number_of_em_iterations(hcs_myPointer(), hcs_TypePruner.prune(count)));
			}
		}

		//! Max. number of separators
		/*! Set the upper limit on the number of separators used to
		approximate the distribution of the model.
		@param count The limit on the number of separators.
		*/
		public void SetMaxNumberOfSeparators(ulong count) {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_set_max_number_of_separators(hcs_myPointer(), hcs_TypePruner.prune(count)));
			}
		}

		//! Counts
		/*! Set the number of stored cases. 
		*/
		public void SetNumberOfCases(ulong count) {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_set_number_of_cases(hcs_myPointer(), hcs_TypePruner.prune(count)));
			}
		}

		//! Set significance level
		/*! Set the significance level to be used in the conditional independence
		tests during learning structure.
		@param probability The new significance level.
		*/
		public void SetSignificanceLevel(double probability) {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_set_significance_level(hcs_myPointer(), probability));
			}
		}

		//! Simulation
		/*! Generate a sample configuration of the nodes in the domain.
		*/
		public void Simulate() {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_simulate(hcs_myPointer()));
			}
		}

		//! Check if there are tables waiting for propagation
		/*! Check if the tables have been changed and still need to be
		propagated through the network.
		 @retval True: Tables are waiting for propagation
		 @retval False: Tables are in equilibrium (ready for inference).
		@exception HAPI.ExceptionUsage Thrown if the model has not yet been
		compiled.
		*/
		public bool TablesToPropagate() {
			unsafe {
			return ExceptionIxsazo.CheckBoolean(hcs_CApi.hcs_C.h_domain_tables_to_propagate(hcs_myPointer()));
			}
		}

		//! Uncompile
		/*! Delete all data that has been precomputed for inference from this domain. 
		*/
		public void Uncompile() {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_uncompile(hcs_myPointer()));
			}
		}

		//! Check if triangulated
		/*! Determines whether the domain is triangulated.
		@return true, if the domain is triangulated.
		*/
		public bool IsTriangulated() {
			unsafe {
			return ExceptionIxsazo.CheckBoolean(hcs_CApi.hcs_C.h_domain_is_triangulated(hcs_myPointer()));
			}
		}

		//! Check if triangulated for BK
		/*! Determines whether the domain is triangulated for BK.
		@return true, if the domain is triangulated for BK.
		*/
		public bool IsTriangulatedForBK() {
			unsafe {
			return ExceptionIxsazo.CheckBoolean(hcs_CApi.hcs_C.h_domain_is_triangulated_for_bk(hcs_myPointer()));
			}
		}

		//! Get the sensitivity set
		/*! Get the sensitivity set computed by ComputeSensitivityData.
		@return A NodeList containing the sensitivity set.
		*/
		public NodeList GetSensitivitySet() {
			unsafe {
			return new NodeList(hcs_CApi.hcs_C.h_domain_get_sensitivity_set(hcs_myPointer()));
			}
		}

		//! Compute Sensitivity Data
		/*! Compute sensitivity data for the specified output nodes and states.
		@param nodes List of output nodes.
		@param states List where each element is a state of the corresponding node in the first argument.
		@sa Domain.GetSensitivitySet */
		public void ComputeSensitivityData(NodeList nodes, ulong[] states) {
			unsafe {
			// Each node must be paired with exactly one state, so the lengths have to match; a
			// mismatch or a null argument is rejected before any native call.
			if (nodes == null || states == null || nodes.Count != states.Length) throw new ExceptionUsage();
			// States are copied into a stack buffer of the same length, with no terminator,
			// because the engine pairs them positionally with the node list.
			ulong* state_convert = stackalloc ulong[states.Length];
			for (int i = 0; i < states.Length; ++i)
				state_convert[i] = hcs_TypePruner.prune(states[i]);
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_compute_sensitivity_data(hcs_myPointer(), nodes.hcs_GetNodeHObjects(), state_convert));
			}
		}

		//! Get the sensitivity set of an output
		/*! Get the sensitivity set of the output with the specified index.
		@param output The index of the output.
		@return NodeList containing the sensitivity set.
		*/
		public NodeList GetSensitivitySet(ulong output) {
			unsafe {
			return new NodeList(hcs_CApi.hcs_C.h_domain_get_sensitivity_set_by_output(hcs_myPointer(), hcs_TypePruner.prune(output)));
			}
		}

		//! Get Expected Utility
		/*! Get the expected utility of the domain.
		@return The expected utility */
		public double GetExpectedUtility() {
			unsafe {
			double r = hcs_CApi.hcs_C.h_domain_get_expected_utility(hcs_myPointer());
			ExceptionIxsazo.ThrowException();
			return r;
			}
		}

		//! Update policies
		/*! Update the policies of the decision nodes in the domain.
		*/
		public void UpdatePolicies() {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_update_policies(hcs_myPointer()));
			}
		}

		//! Find most probable configurations
		/*! Find all configurations of the specified nodes with probability at least minProbability.
		@param nodes Nodes over which to search for MAP configurations
		@param minProbability The minimum probability for the configurations
		@sa Domain.GetMAPConfiguration, Domain.GetNumberOfMAPConfigurations
		*/
		public void FindMAPConfigurations(NodeList nodes, double minProbability) {
			unsafe {
			ExceptionIxsazo.ThrowArgumentIsNull(nodes);
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_find_map_configurations(hcs_myPointer(), nodes.hcs_GetNodeHObjects(), minProbability));
			// The count is stored only after the native search succeeds, so a failed search leaves
			// the size used by GetMAPConfiguration unchanged.
			_num_nodes_in_last_call_to_FindMAPConfigurations = (ulong)nodes.Count;
			}
		}

		//! Get number of found MAP configurations
		/*! @return The number of MAP configurations found by Domain.FindMAPConfigurations.
		@sa Domain.FindMAPConfigurations, Domain.GetMAPConfiguration
		*/
		public ulong GetNumberOfMAPConfigurations() {
			unsafe {
			long r = hcs_CApi.hcs_C.h_domain_get_number_of_map_configurations(hcs_myPointer());
			ExceptionIxsazo.ThrowIfUnderZero(r);
			return hcs_TypePruner.prune((ulong)r);
			}
		}

		//! Get most probable configurations
		/*! In decreasing order of probability one can get the states of the nodes in the configuration.
		@param index The index of the configurations, counting from zero of course.
		@return The state of all nodes that were requested by Domain.FindMAPConfigurations for a configuration of rank index.
		@sa Domain.FindMAPConfigurations, Domain.GetProbabilityOfMAPConfiguration, Domain.GetNumberOfMAPConfigurations
		*/
		public ulong[] GetMAPConfiguration(ulong index) {
			unsafe {
			ulong* r = hcs_CApi.hcs_C.h_domain_get_map_configuration(hcs_myPointer(), hcs_TypePruner.prune(index));
			ExceptionIxsazo.ThrowIfNull(r);
			// The native result carries no length, so the array size is taken from the node count
			// recorded by the most recent FindMAPConfigurations call. Calling this before any
			// search yields an empty array, and a later search with a different node list changes
			// the size of every subsequent result.
			ulong[] configuration = new ulong[_num_nodes_in_last_call_to_FindMAPConfigurations];
			for (ulong i = 0; i < _num_nodes_in_last_call_to_FindMAPConfigurations; ++i) {
				configuration[i] = hcs_TypePruner.prune(r[i]);
			}
			return configuration;
			}
		}

		//! Get probability of configuration of given rank
		/*! In decreasing order of probability one can get the probability of the configurations.
		@param index The index of the configurations, counting from zero of course.
		@return The probability of the configurations with rank index.
		@sa Domain.FindMAPConfigurations, Domain.GetMAPConfiguration, Domain.GetNumberOfMAPConfigurations
		*/
		public double GetProbabilityOfMAPConfiguration(ulong index) {
			unsafe {
			double r = hcs_CApi.hcs_C.h_domain_get_probability_of_map_configuration(hcs_myPointer(), hcs_TypePruner.prune(index));
			ExceptionIxsazo.ThrowIfUnderZero(r);
			return r;
			}
		}

		//! Get number of found explanations
		/*! @return The number of explanations
		@sa Domain.GetExplanation, Domain.GetExplanationScore
		*/
		public ulong GetNumberOfExplanations() {
			unsafe {
			long r = hcs_CApi.hcs_C.h_domain_get_number_of_explanations(hcs_myPointer());
			ExceptionIxsazo.ThrowIfUnderZero(r);
			return hcs_TypePruner.prune((ulong)r);
			}
		}

		//! Get an explanation
		/*! Get the set of nodes of an explanation.
		@return The set of nodes of the explanation with the specified rank
		@sa Domain.GetExplanationScore
		*/
		public NodeList GetExplanation(ulong rank) {
			unsafe {
			return new NodeList(hcs_CApi.hcs_C.h_domain_get_explanation(hcs_myPointer(), hcs_TypePruner.prune(rank)));
			}
		}

		//! Get the score of an explanation
		/*! @return The score of the explanation with the specified index
		@sa Domain.GetExplanation
		*/
		public double GetExplanationScore(ulong index) {
			unsafe {
			double r = hcs_CApi.hcs_C.h_domain_get_explanation_score(hcs_myPointer(), hcs_TypePruner.prune(index));
			ExceptionIxsazo.ThrowIfUnderZero(r);
			return r;
			}
		}

		//! Triangulate DBN
		public void TriangulateDBN(TriangulationMethod method) {
			// The method is passed by a numeric cast, with the same requirement as Triangulate.
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_triangulate_dbn(hcs_myPointer(), (hcs_HType.h_triangulation_method_t)method));
			}
		}

		public void TriangulateDBNForBK(TriangulationMethod method) {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_triangulate_dbn_for_bk(hcs_myPointer(), (hcs_HType.h_triangulation_method_t)method));
			}
		}

		//! Get DBN window offset
		public ulong GetDBNWindowOffset() {
			unsafe {
			long o = hcs_CApi.hcs_C.h_domain_get_dbn_window_offset(hcs_myPointer());
			ExceptionIxsazo.ThrowIfUnderZero(o);
			return hcs_TypePruner.prune((ulong)o);
			}
		}

		//! Move DBN window
		public void MoveDBNWindow(ulong delta) {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_move_dbn_window(hcs_myPointer(), hcs_TypePruner.prune(delta)));
			}
		}

		//! Initialize DBN window
		public void InitializeDBNWindow() {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_initialize_dbn_window(hcs_myPointer()));
			}
		}

		//! Compute predictions in DBN
		public void ComputeDBNPredictions(ulong numberOfTimePoints) {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_compute_dbn_predictions(hcs_myPointer(), hcs_TypePruner.prune(numberOfTimePoints)));
			}
		}

		//! Adding cases from a DataSet
		/*!
		@param start The first case to add from the DataSet.
		@param count The number of cases that are to be added.
		*/
		public void AddCases(DataSet dataSet, ulong start, ulong count) {
			unsafe {
			ExceptionIxsazo.ThrowArgumentIsNull(dataSet);
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_add_cases(hcs_myPointer(), dataSet.hcs_myPointer(), hcs_TypePruner.prune(start), hcs_TypePruner.prune(count)));
			}
		}

		//! Adding cases from a DataSet
		/*! Adds all the rows in the dataset as cases.
		*/
		public void AddCases(DataSet dataSet) {
		    unsafe {
			ExceptionIxsazo.ThrowArgumentIsNull(dataSet);
			// The row count is read first so that every row from index 0 is added; a negative
			// count indicates a native failure.
			long num_rows = hcs_CApi.hcs_C.h_ds_get_number_of_rows(dataSet.hcs_myPointer());
			ExceptionIxsazo.ThrowIfUnderZero(num_rows);
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_add_cases(hcs_myPointer(), dataSet.hcs_myPointer(), 0, (ulong)num_rows));
			}
		}

		//! Sequential fractional update
		public void AdaptClassTablesUsingFractionalUpdate() {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_adapt_class_tables_using_fractional_update(hcs_myPointer()));
			}
		}

		//! Sequential online EM update
		/*!
		@param alpha The learning rate.
		*/
		public void AdaptClassTablesUsingOnlineEM(double alpha) {
			unsafe {
			ExceptionIxsazo.ThrowException(hcs_CApi.hcs_C.h_domain_adapt_class_tables_using_online_em(hcs_myPointer(), alpha));
			}
		}
	}
}
