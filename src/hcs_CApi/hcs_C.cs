/*
 * Declares the entry points of one native library through P/Invoke, plus a few managed helpers
 * needed to call them. Every native object (domain, node, table, clique, junction tree, model,
 * class collection, data set, expression) crosses the boundary as an untyped void*. Lists come
 * back as void** and are read with the indexing helpers at the end. Text goes out either as a
 * UTF-16 string (the CharSet.Unicode overloads) or as a zero-terminated UTF-8 byte array built by
 * UTF8, and comes back as IntPtr decoded by UTF8ToString. Native callbacks reach managed code
 * through two long-lived delegates, which turn the integer carried in a void* argument back into a
 * managed object via hcs_Manager.
 */
using System.Runtime.InteropServices;
using System;

using System.Text;

namespace hcs_CApi
{
using hcs_CSCallback;
using HAPI;

  /// <summary>
  /// Static and internal, so it has no instances and is visible only inside this assembly. Its only
  /// state is the two static delegate fields near the end, which are set by their initializers.
  /// Every extern names Cdecl explicitly rather than relying on the platform default.
  /// </summary>
  internal static class hcs_C
  {
    /// <summary>
    /// Library name handed to every DllImport below; the runtime maps it to a file by its usual
    /// platform rules, so renaming the native binary means changing only this constant. Being
    /// const, it is baked into each attribute at compile time.
    /// </summary>
    private const string LIB_NAME = "mirivo-95-netstandard20-x64";

    /// <summary>
    /// Attaches an int index and a DeleteObject delegate to a native class collection. The value
    /// stored on the native side is a plain integer, not a managed reference, so native memory
    /// holds nothing the garbage collector has to track. The delegate is marshaled as a function
    /// pointer, so whatever instance is passed has to stay reachable for as long as native code may
    /// call it. The same set/get shape repeats below for network, node, table, model, junction
    /// tree, clique and data set.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void h_cc_set_backpointer(void *cc, int index, DeleteObject delete_object);
    /// <summary>
    /// Returns the int stored by the matching setter; setter and getter must be given the same
    /// native pointer for the value to round-trip.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_cc_get_backpointer(void *cc);
    /// <summary>
    /// Network pair: the setter is named for a network and the getter for a domain, and both take
    /// the object as a parameter called network, so they work as a pair despite the different
    /// prefixes.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void h_network_set_backpointer(void *network, int index, DeleteObject delete_object);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_domain_get_backpointer(void *network);
    /// <summary>
    /// String overload of the log-file call: CharSet.Unicode makes the marshaler pass the file name
    /// as zero-terminated UTF-16. append is an int rather than a bool, so any conversion from a
    /// managed bool happens in the caller.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(LIB_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t hcs_domain_set_log_file(void *domain, string file_name, int append);
    /// <summary>
    /// Byte overload of the same entry point: the array is pinned and the address of its first
    /// element is passed with nothing appended, so it must already end in a zero byte if the native
    /// side reads it as a C string. UTF8 at the end of this class builds arrays of exactly that
    /// shape, and the same rule holds for every byte[] text parameter below.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t hcs_domain_set_log_file(void *domain, byte[] file_name, int append);
    /// <summary>
    /// Node pair, same contract: an int kept beside the native node plus a DeleteObject callback,
    /// read back as an int by the getter.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void h_node_set_backpointer(void *node, int index, DeleteObject delete_object);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_node_get_backpointer(void *node);
    /// <summary>
    /// Table and model pairs follow the same set/get contract as the collection, network and node
    /// pairs above.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void h_table_set_backpointer(void *table, int index, DeleteObject delete_object);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_table_get_backpointer(void *table);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void h_model_set_backpointer(void *model, int index, DeleteObject delete_object);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_model_get_backpointer(void *model);
    /// <summary>
    /// Junction tree pair: the setter uses the short jt prefix while the getter spells out
    /// junction_tree, so a search for one name does not find its partner.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void h_jt_set_backpointer(void *jt, int index, DeleteObject delete_object);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_junction_tree_get_backpointer(void *jt);
    /// <summary>
    /// Clique pair: the index set here is what the getter returns for the same clique pointer.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void h_clique_set_backpointer(void *clique, int index, DeleteObject delete_object);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_clique_get_backpointer(void *clique);
    /// <summary>
    /// Takes a byte array, for example a zero-terminated buffer from UTF8, and returns a raw native
    /// pointer. The result is a void* rather than an IntPtr, so it can go straight into void*[]
    /// arguments such as the label list of h_node_reorder_states.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *hcs_allocate_string(byte[] s);
    /// <summary>
    /// Two overloads bind the same native function: one accepts void* from the unsafe declarations,
    /// the other an IntPtr such as those returned by the string getters, so either kind of pointer
    /// can be passed without a cast.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void hcs_free(void *s);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern void hcs_free(System.IntPtr s);
    /// <summary>
    /// Data set pair, again an int plus a DeleteObject callback stored on the native object.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void h_ds_set_backpointer(void *ds, int index, DeleteObject delete_object);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_ds_get_backpointer(void *ds);
    /// <summary>
    /// Takes no arguments, so the code it returns comes from state held inside the native library,
    /// not from any object passed in. It is not marked unsafe because nothing in its signature is a
    /// pointer.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern hcs_HType.h_error_t h_error_code();
    /// <summary>
    /// Name and description come back as IntPtr to UTF-8 text for a given error code. UTF8ToString
    /// only copies such text; these declarations say nothing about who owns the buffer.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern System.IntPtr h_error_name(hcs_HType.h_error_t e);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern System.IntPtr h_error_description(hcs_HType.h_error_t e);
    /// <summary>
    /// Returns a raw domain pointer with no status, so a failure can show only as a null pointer or
    /// through h_error_code.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_new_domain();
    /// <summary>
    /// Delete and uncompile report through hcs_HType.h_status_t instead of throwing. Nothing in
    /// this class checks these results, so that falls to the callers.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_delete(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_uncompile(void *domain);
    /// <summary>
    /// Width and height go in by value as ulong but come back through ulong* out-parameters. A
    /// caller writes, for example, ulong w, h; h_domain_get_node_size(d, &amp;w, &amp;h); and reads
    /// the two locals after the call returns its status.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_set_node_size(void *domain, ulong width, ulong height);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_get_node_size(void *domain, ulong *width, ulong *height);
    /// <summary>
    /// The file name is returned as IntPtr; a null pointer becomes null through UTF8ToString.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe System.IntPtr h_domain_get_file_name(void *domain);
    /// <summary>
    /// Category, kind and subtype are hcs_HType enums marshaled as their underlying integer values,
    /// and is_output_clone is an int flag, not a bool. A null return is how this signature would
    /// show that no node was made.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *_h_domain_new_node(void *domain, hcs_HType.h_node_category_t category, hcs_HType.h_node_kind_t kind, hcs_HType.h_node_subtype_t subtype, int is_output_clone);
    /// <summary>
    /// Sets category and subtype together in one call, unlike h_node_set_category and
    /// h_node_set_subtype, which each change one.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t _h_node_set_discrete_type(void *node, hcs_HType.h_node_category_t category, hcs_HType.h_node_subtype_t subtype);
    /// <summary>
    /// Two lookups from a node to a domain. Both return raw pointers that the wrapper has to map
    /// back to its own objects; the backpointer getters above return an int for each native object
    /// that can serve for that mapping.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_node_get_domain(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_node_get_home_domain(void *node);
    /// <summary>
    /// Category and kind come back as hcs_HType enums directly. The marshaler reinterprets the
    /// returned integer, so a value outside the enum's named members still arrives unchanged.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_node_category_t h_node_get_category(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_node_kind_t h_node_get_kind(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_set_category(void *node, hcs_HType.h_node_category_t category);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_node_clone(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_delete(void *node);
    /// <summary>
    /// Name lookup and the name setter take byte[] names; a name built with UTF8(name) carries the
    /// trailing zero byte. h_node_get_name returns IntPtr for UTF8ToString.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_domain_get_node_by_name(void *domain, byte[] name);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_set_name(void *node, byte[] name);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe System.IntPtr h_node_get_name(void *node);
    /// <summary>
    /// The state count comes back as a signed long while the setter takes ulong, so a negative
    /// result can reach the caller and has to be handled before it is converted to an unsigned or
    /// int value.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe long h_node_get_number_of_states(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_set_number_of_states(void *node, ulong number_of_states);
    /// <summary>
    /// State labels are addressed by ulong index. The getter returns IntPtr text, and the setter
    /// takes a zero-terminated byte[] label.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe System.IntPtr h_node_get_state_label(void *node, ulong index);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_set_state_label(void *node, ulong index, byte[] label);
    /// <summary>
    /// Reverse lookup from label to index, returned as a signed long like the other index-returning
    /// getters.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe long h_node_get_state_index_from_label(void *node, byte[] label);
    /// <summary>
    /// Unlike the other label calls, labels go in as an array of raw pointers rather than byte
    /// arrays, so each element has to point at native memory, such as a result of
    /// hcs_allocate_string.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_reorder_states(void *node, void *[] labels);
    /// <summary>
    /// Relational queries return void**, a native array of node pointers. Elements are read with
    /// _h_node_get_node_from_list, and none of these signatures returns a length.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void **h_node_get_parents(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void **h_node_get_children(void *node);
    /// <summary>
    /// Edge edits take node pointers in fixed positions and return a status. In add and remove, the
    /// node being changed comes first and the parent second.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_add_parent(void *node, void *parent);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_remove_parent(void *node, void *parent);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_switch_parent(void *node, void *old_parent, void *new_parent);
    /// <summary>
    /// Descendants and ancestors come back as void** like parents and children, and are read one
    /// element at a time by index.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void **h_node_get_descendants(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void **h_node_get_ancestors(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_reverse_edge(void *node1, void *node2);
    /// <summary>
    /// First/next pair for walking the nodes of a domain: start from h_domain_get_first_node and
    /// call h_node_get_next on each result in turn.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_domain_get_first_node(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_node_get_next(void *node);
    /// <summary>
    /// The label has its own getter, which returns IntPtr, and its own setter, which takes a
    /// zero-terminated byte[]. It is separate from the name handled by h_node_set_name.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe System.IntPtr h_node_get_label(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_set_label(void *node, byte[] label);
    /// <summary>
    /// Position is read through two int* out-parameters and written by value. This is the node-size
    /// pattern with signed int instead of ulong, so negative coordinates fit.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_get_position(void *node, int *x, int *y);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_set_position(void *node, int x, int y);
    /// <summary>
    /// Returns the node's table as a raw pointer; the h_table_* declarations further down take that
    /// pointer.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_node_get_table(void *node);
    /// <summary>
    /// The new order is a void*[] of node pointers, pinned for the duration of the call; no count
    /// is passed alongside it.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_table_reorder_nodes(void *table, void *[] order);
    /// <summary>
    /// alpha and gamma are addressed by node and ulong index, and beta additionally by a parent
    /// node pointer. Each setter has a getter below with the same addressing, minus the value.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_set_alpha(void *node, double alpha, ulong index);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_set_beta(void *node, double beta, void *parent, ulong index);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_set_gamma(void *node, double gamma, ulong index);
    /// <summary>
    /// These getters return the double directly with no status, so the return value alone cannot
    /// show an error; h_error_code is the other signal available in this class.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_node_get_alpha(void *node, ulong index);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_node_get_beta(void *node, void *parent, ulong index);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_node_get_gamma(void *node, ulong index);
    /// <summary>
    /// Clique traversal mirrors the node walk: the first clique comes from the domain, then
    /// h_clique_get_next is called on each result. h_domain_get_number_of_cliques gives a signed
    /// count.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_domain_get_first_clique(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_clique_get_next(void *clique);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe long h_domain_get_number_of_cliques(void *domain);
    /// <summary>
    /// From a clique to its junction tree, its members and its neighbors. The list helpers at the
    /// end all do the same pointer read, so choosing _h_node_get_node_from_list or
    /// _h_clique_get_clique_from_list only documents the element kind.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_clique_get_junction_tree(void *clique);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void **h_clique_get_members(void *clique);
    /// <summary>
    /// Neighbor and member counts are signed long; they are the only lengths this class exposes for
    /// the neighbor and member arrays.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe long h_clique_get_number_of_neighbors(void *clique);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe long h_clique_get_number_of_members(void *clique);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void **h_clique_get_neighbors(void *clique);
    /// <summary>
    /// The probability and utility tables of a clique come back as raw table pointers that the
    /// h_table_* functions accept.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_clique_get_probability_table(void *clique);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_clique_get_utility_table(void *clique);
    /// <summary>
    /// Junction tree calls: the root clique, a first/next walk from the domain, the clique array as
    /// void**, and total sizes returned as ulong rather than the signed long most getters here use.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_jt_get_root(void *jt);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_domain_get_first_junction_tree(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_jt_get_next(void *jt);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void **h_jt_get_cliques(void *jt);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe ulong h_jt_get_total_size(void *jt);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe ulong h_jt_get_total_cg_size(void *jt);
    /// <summary>
    /// Table accessors: the node list is void**, and the data is a double* straight into native
    /// storage. Reads and writes through that pointer touch the table itself, with no copy, so
    /// every index into it must stay within the table's extent.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe ulong h_table_d_rank(void *table);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void **h_table_get_nodes(void *table);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double *h_table_get_data(void *table);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe ulong h_table_get_size(void *table);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe ulong h_table_get_cg_size(void *table);
    /// <summary>
    /// Mean, covariance and variance are addressed by a ulong configuration index plus one or two
    /// node pointers.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_table_get_mean(void *table, ulong index, void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_table_get_covariance(void *table, ulong index, void *node1, void *node2);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_table_get_variance(void *table, ulong index, void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_table_delete(void *table);
    /// <summary>
    /// Index and configuration convert in both directions through a ulong* buffer the caller owns.
    /// For example, fixed (ulong* c = config) pins a managed ulong[] so its address can be passed.
    /// The index direction returns a ulong directly; the configuration direction fills the buffer
    /// and returns a status.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe ulong h_table_get_index_from_configuration(void *table, ulong *configuration);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_table_get_configuration_from_index(void *table, ulong *configuration, ulong index);
    /// <summary>
    /// Grain size and concurrency levels are set as ulong and read back as signed long. Ordinary
    /// and EM concurrency have separate setter/getter pairs.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_set_grain_size(void *domain, ulong g_size);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe long h_domain_get_grain_size(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_set_concurrency_level(void *domain, ulong c_level);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_set_em_concurrency_level(void *domain, ulong c_level);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe long h_domain_get_concurrency_level(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe long h_domain_get_em_concurrency_level(void *domain);
    /// <summary>
    /// Knowledge-base save and load each come in two overloads: a string file name sent as UTF-16
    /// through CharSet.Unicode, or a byte[] file name sent as raw bytes. The password is a byte[]
    /// in both forms, and a null array reaches native code as a null pointer.
    /// </summary>
    [DllImport(LIB_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_save_as_kb(void *domain, string file_name, byte[] password);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_save_as_kb(void *domain, byte[] file_name, byte[] password);
    /// <summary>
    /// The same two overloads for saving a class collection instead of a domain.
    /// </summary>
    [DllImport(LIB_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_cc_save_as_kb(void *cc, string file_name, byte[] password);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_cc_save_as_kb(void *cc, byte[] file_name, byte[] password);
    /// <summary>
    /// Loaders return a raw domain or class collection pointer with no status; the byte[] overloads
    /// need a zero-terminated name.
    /// </summary>
    [DllImport(LIB_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_kb_load_domain(string file_name, byte[] password);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_kb_load_domain(byte[] file_name, byte[] password);
    [DllImport(LIB_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_kb_load_class_collection(string file_name, byte[] password);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_kb_load_class_collection(byte[] file_name, byte[] password);
    /// <summary>
    /// Source, hard and soft are three separate void*[] node arrays, each pinned for the call; the
    /// result is another void** node array.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void **h_domain_get_d_connected_nodes(void *domain, void *[] source, void *[] hard, void *[] soft);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void **h_domain_get_d_separated_nodes(void *domain, void *[] source, void *[] hard, void *[] soft);
    /// <summary>
    /// Sensitivity sets: the _by_output form takes an extra ulong output index, and both return a
    /// void** node array.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void **h_domain_get_sensitivity_set_by_output(void *domain, ulong output);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void **h_domain_get_sensitivity_set(void *domain);
    /// <summary>
    /// Constants come back through four double* out-parameters. For example: double a, b, g, d;
    /// h_node_get_sensitivity_constants(n, i, &amp;a, &amp;b, &amp;g, &amp;d); with a status
    /// returned alongside. The _by_output form adds a ulong output index before the pointers.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_compute_sensitivity_data(void *node, ulong state);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_get_sensitivity_constants(void *node, ulong input, double *alpha, double *beta, double *gamma, double *delta);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_get_sensitivity_constants_by_output(void *node, ulong input, ulong output, double *alpha, double *beta, double *gamma, double *delta);
    /// <summary>
    /// Nodes go in as a pinned void*[] and states as a ulong* buffer the caller supplies, for
    /// example via fixed.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_compute_sensitivity_data(void *domain, void *[] nodes, ulong *states);
    /// <summary>
    /// Predicates such as h_domain_is_compiled return int rather than a marshaled bool, so any
    /// conversion to bool happens in managed code. The same holds for every is_, has_ and
    /// _to_propagate query below.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_domain_is_compiled(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_compile(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_node_get_junction_tree(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_domain_is_triangulated(void *domain);
    /// <summary>
    /// Triangulation can be driven by an explicit elimination order (a void*[] of nodes) or by an
    /// hcs_HType.h_triangulation_method_t value; the initial-triangulation setter takes the same
    /// array shape.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_set_initial_triangulation(void *domain, void *[] order);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_triangulate_with_order(void *domain, void *[] order);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_triangulate(void *domain, hcs_HType.h_triangulation_method_t tm);
    /// <summary>
    /// The ijt node set goes in as a void*[]; moral neighbors come back as a void** node array.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_set_ijt_nodes(void *domain, void *[] nodes);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void **h_node_get_moral_neighbors(void *node);
    /// <summary>
    /// Separator limits follow the ulong-in, long-out pattern. h_domain_get_jt_cost returns a
    /// ulong, and the elimination order comes back as a void** node array.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_set_max_number_of_separators(void *domain, ulong max_number_of_separators);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe long h_domain_get_max_number_of_separators(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_set_max_separator_size(void *domain, ulong max_separator_size);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe long h_domain_get_max_separator_size(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe ulong h_domain_get_jt_cost(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void **h_domain_get_elimination_order(void *domain);
    /// <summary>
    /// Evidence and likelihood flags are int for nodes, domains and junction trees alike; the
    /// domain and jt forms take the object that scopes the question.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_node_evidence_to_propagate(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_node_evidence_is_entered(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_node_likelihood_is_entered(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_node_evidence_is_propagated(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_node_likelihood_is_propagated(void *node);
    /// <summary>
    /// The selected state is a signed long index.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe long h_node_get_selected_state(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_domain_evidence_to_propagate(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_jt_evidence_to_propagate(void *jt);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_domain_evidence_is_propagated(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_jt_evidence_is_propagated(void *jt);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_domain_likelihood_is_propagated(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_jt_likelihood_is_propagated(void *jt);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_domain_cg_evidence_is_propagated(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_jt_cg_evidence_is_propagated(void *jt);
    /// <summary>
    /// Findings are entered per ulong state with a double finding, values as a plain double, and a
    /// state is selected by ulong index. Retracting takes a single node or a whole domain.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_enter_finding(void *node, ulong state, double finding);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_enter_value(void *node, double value);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_select_state(void *node, ulong state);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_retract_findings(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_retract_findings(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_node_get_entered_finding(void *node, ulong state);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_node_get_propagated_finding(void *node, ulong state);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_node_get_entered_value(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_node_get_propagated_value(void *node);
    /// <summary>
    /// The propagated state is a signed long index, like the selected state.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe long h_node_get_propagated_state(void *node);
    /// <summary>
    /// Returns void, so no status comes back from it in this signature.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void _h_table_touch(void *table);
    /// <summary>
    /// Tables-to-propagate flags exist for both the domain and a junction tree, each returned as an
    /// int.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_domain_tables_to_propagate(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_jt_tables_to_propagate(void *jt);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_reset_inference_engine(void *domain);
    /// <summary>
    /// Belief is read per ulong state, while mean and variance take the node alone. All three
    /// return a double without status.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_node_get_belief(void *node, ulong state);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_node_get_mean(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_node_get_variance(void *node);
    /// <summary>
    /// Expected utility is exposed at domain level and at node level per ulong state; variance, min
    /// and max of utility take the node alone.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_domain_get_expected_utility(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_node_get_expected_utility(void *node, ulong state);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_node_get_variance_of_utility(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_node_get_min_utility(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_node_get_max_utility(void *node);
    /// <summary>
    /// Returns the node's distribution as a raw table pointer, like every table in this class.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_node_get_distribution(void *node);
    /// <summary>
    /// equilibrium_is and evidence_mode_is compare against an hcs_HType enum argument and answer
    /// with an int, for both a domain and a single junction tree.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_domain_equilibrium_is(void *domain, hcs_HType.h_equilibrium_t equilibrium);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_jt_equilibrium_is(void *jt, hcs_HType.h_equilibrium_t equilibrium);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_domain_evidence_mode_is(void *domain, hcs_HType.h_evidence_mode_t mode);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_jt_evidence_mode_is(void *jt, hcs_HType.h_evidence_mode_t mode);
    /// <summary>
    /// The plain and the log normalization constants are separate native calls; neither is derived
    /// from the other in managed code here.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_domain_get_normalization_constant(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_domain_get_log_normalization_constant(void *domain);
    /// <summary>
    /// Propagation at three scopes (domain, junction tree and clique), each taking the same
    /// equilibrium and evidence-mode pair and returning a status.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_propagate(void *domain, hcs_HType.h_equilibrium_t equilibrium, hcs_HType.h_evidence_mode_t mode);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_jt_propagate(void *jt, hcs_HType.h_equilibrium_t equilibrium, hcs_HType.h_evidence_mode_t mode);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_clique_propagate(void *clique, hcs_HType.h_equilibrium_t equilibrium, hcs_HType.h_evidence_mode_t mode);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_initialize(void *domain);
    /// <summary>
    /// Conflict values are doubles at clique, domain and jt level; h_node_get_conflict_clique maps
    /// a node to a clique pointer.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_clique_get_conflict(void *clique);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_node_get_conflict_clique(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_domain_get_conflict(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_jt_get_conflict(void *jt);
    /// <summary>
    /// A marginal over a void*[] of nodes comes back as a raw table pointer.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_domain_get_marginal(void *domain, void *[] nodes);
    /// <summary>
    /// Mutual information takes two node pointers and entropy takes one; both return plain doubles.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_node_get_mutual_information(void *node, void *other);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_node_get_entropy(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_reclaim_memory_tables(void *domain);
    /// <summary>
    /// h_domain_compress and h_domain_approximate return a double rather than a status, and
    /// approximate also takes an epsilon double.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_save_to_memory(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_domain_is_compressed(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_domain_compress(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_domain_get_approximation_constant(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_domain_approximate(void *domain, double epsilon);
    /// <summary>
    /// Requisite parents and ancestors come back as void** node arrays.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_update_policies(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void **h_node_get_requisite_parents(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void **h_node_get_requisite_ancestors(void *node);
    /// <summary>
    /// Case data: the number of cases is set as ulong and read as long, and h_domain_new_case
    /// returns a signed long index. Every per-case accessor addresses the case by a ulong
    /// case_index.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_set_number_of_cases(void *domain, ulong number_of_cases);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe long h_domain_new_case(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe long h_domain_get_number_of_cases(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_set_case_count(void *domain, ulong case_index, double case_count);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_domain_get_case_count(void *domain, ulong case_index);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_set_case_state(void *node, ulong case_index, ulong state_index);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_set_case_value(void *node, ulong case_index, double value);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_unset_case(void *node, ulong case_index);
    /// <summary>
    /// h_node_case_is_set answers with an int flag; the state getter returns a signed long and the
    /// value getter a double.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_node_case_is_set(void *node, ulong case_index);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe long h_node_get_case_state(void *node, ulong case_index);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_node_get_case_value(void *node, ulong case_index);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_enter_case(void *domain, ulong case_index);
    /// <summary>
    /// Edge constraints are set and read for an ordered pair of nodes as an hcs_HType enum value.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_set_edge_constraint(void *node1, void *node2, hcs_HType.h_edge_constraint_t constraint);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_edge_constraint_t h_node_get_edge_constraint(void *node1, void *node2);
    /// <summary>
    /// Structure learning comes in three forms: plain, tree (with root and target node pointers)
    /// and hnb (with a target), each returning a status.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_learn_structure(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_learn_tree_structure(void *domain, void *root, void *target);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_learn_hnb_structure(void *domain, void *target);
    /// <summary>
    /// Fine tuning of NB tables: the learning rate is a double, and the iterations limit is set as
    /// ulong but read as long.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_fine_tune_nb_tables(void *domain, void *target);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_set_nb_fine_tune_learning_rate(void *domain, double learning_rate);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_domain_get_nb_fine_tune_learning_rate(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_set_nb_fine_tune_iterations_limit(void *domain, ulong count);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe long h_domain_get_nb_fine_tune_iterations_limit(void *domain);
    /// <summary>
    /// The significance level is set and read as a double parameter named probability.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_set_significance_level(void *domain, double probability);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_domain_get_significance_level(void *domain);
    /// <summary>
    /// EM table-learning settings: a double tolerance and a ulong iteration cap, which is read back
    /// as a signed long.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_learn_tables(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_set_log_likelihood_tolerance(void *domain, double tolerance);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_domain_get_log_likelihood_tolerance(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_set_max_number_of_em_iterations(void *domain, ulong max_number_of_em_iterations);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe long h_domain_get_max_number_of_em_iterations(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_learn_class_tables(void *domain);
    /// <summary>
    /// Fit measures: log-likelihood, AIC and BIC each return a double for the domain.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_domain_get_log_likelihood(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_domain_get_AIC(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_domain_get_BIC(void *domain);
    /// <summary>
    /// Experience and fading tables each have a getter that returns a table pointer and a has_
    /// predicate that returns an int.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_node_get_experience_table(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_node_has_experience_table(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_node_get_fading_table(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_node_has_fading_table(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_adapt(void *domain);
    /// <summary>
    /// Random numbers: uniform and normal deviates are doubles, with the normal one taking a mean
    /// and a variance. The seed is a uint, the only 32-bit unsigned parameter in this class.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_domain_get_uniform_deviate(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_seed_random(void *domain, uint seed);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_domain_get_normal_deviate(void *domain, double mean, double variance);
    /// <summary>
    /// Sampled state, value and utility are read per node, as a signed long or as doubles.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe long h_node_get_sampled_state(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_node_get_sampled_value(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_node_get_sampled_utility(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_simulate(void *domain);
    /// <summary>
    /// MAP configurations: the count is a signed long, each configuration is a ulong* into native
    /// memory indexed by ulong, and its probability is a double. The search takes a void*[] of
    /// nodes and a minimum probability.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_domain_get_probability_of_random_selection(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe long h_domain_get_number_of_map_configurations(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe ulong *h_domain_get_map_configuration(void *domain, ulong index);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_domain_get_probability_of_map_configuration(void *domain, ulong index);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_find_map_configurations(void *domain, void *[] nodes, double min_probability);
    /// <summary>
    /// Explanation data takes two node/state pairs and a maximum subset size. Explanations are then
    /// read by rank as void** node arrays, with scores by ulong index.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_compute_explanation_data(void *X, ulong x, void *Y, ulong y, ulong max_subset_size);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe long h_domain_get_number_of_explanations(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void **h_domain_get_explanation(void *domain, ulong rank);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_domain_get_explanation_score(void *domain, ulong index);
    /// <summary>
    /// Not marked unsafe because its only parameter is a byte[] and it returns an int, so there is
    /// no raw pointer in the signature.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern int _h_string_is_net_description(byte[] potential_net_description);
    /// <summary>
    /// NET parsing: the UTF-16 overload takes a file name string, and the byte[] overload takes a
    /// string or a file name as zero-terminated bytes. The error handler and the void* data travel
    /// together; parse_error_handler casts data back to int and looks it up in hcs_Manager, so with
    /// that handler data has to be an integer handle carried as a pointer, not a real address.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(LIB_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *hcs_net_parse_domain_utf16(string net_file_name, ParseErrorHandler error_handler, void *data);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_net_parse_domain(byte[] net_string_or_file_name, ParseErrorHandler error_handler, void *data);
    /// <summary>
    /// The same handler/data pairing for parsing nodes into an existing domain; the result is a
    /// void** node array.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(LIB_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void **h_domain_parse_nodes(void *domain, string file_name, ParseErrorHandler error_handler, void *data);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void **h_domain_parse_nodes(void *domain, byte[] file_name, ParseErrorHandler error_handler, void *data);
    /// <summary>
    /// A single case is saved in UTF-16 string and byte[] file-name forms.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(LIB_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_save_case(void *domain, string file_name);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_save_case(void *domain, byte[] file_name);
    /// <summary>
    /// Saving many cases: nodes go in as a void*[], cases as a long* buffer the caller pins,
    /// include_case_counts as an int flag, and separator and missing_data as zero-terminated byte
    /// arrays.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(LIB_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_save_cases(void *domain, string file_name, void *[] nodes, long *cases, int include_case_counts, byte[] separator, byte[] missing_data);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_save_cases(void *domain, byte[] file_name, void *[] nodes, long *cases, int include_case_counts, byte[] separator, byte[] missing_data);
    /// <summary>
    /// Case parsing uses the same handler/data convention as NET parsing, in both file-name forms.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(LIB_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_parse_case(void *domain, string file_name, ParseErrorHandler error_handler, void *data);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_parse_case(void *domain, byte[] file_name, ParseErrorHandler error_handler, void *data);
    [System.Runtime.InteropServices.DllImport(LIB_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_parse_cases(void *domain, string file_name, ParseErrorHandler error_handler, void *data);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_parse_cases(void *domain, byte[] file_name, ParseErrorHandler error_handler, void *data);
    /// <summary>
    /// Data sets are created with no arguments and deleted with a status. Row and column counts and
    /// the indexes from h_ds_new_row and h_ds_new_column are signed long, while every row or column
    /// position passed in is ulong.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_new_data_set();
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_ds_delete(void *ds);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe long h_ds_get_number_of_columns(void *ds);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe long h_ds_get_number_of_rows(void *ds);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe long h_ds_new_row(void *ds);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe long h_ds_new_column(void *ds, byte[] name);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_ds_move_column(void *ds, ulong from, ulong to);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_ds_move_row(void *ds, ulong from, ulong to);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_ds_delete_row(void *ds, ulong row);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_ds_delete_column(void *ds, ulong column);
    /// <summary>
    /// Cell text goes in as a zero-terminated byte[] and comes out as IntPtr for UTF8ToString;
    /// column names follow the same split.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_ds_set_data_item(void *ds, ulong row, ulong column, byte[] data);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe System.IntPtr h_ds_get_data_item(void *ds, ulong row, ulong column);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe System.IntPtr h_ds_get_column_name(void *ds, ulong column);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_ds_set_column_name(void *ds, ulong column, byte[] name);
    /// <summary>
    /// Takes a domain and a data set pointer plus a row range given by first_row and
    /// number_of_rows, both ulong.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_add_cases(void *domain, void *ds, ulong first_row, ulong number_of_rows);
    /// <summary>
    /// The out parameter receives the number of intervals w; the returned native array holds w+1
    /// bounds (the caller frees it with hcs_free).
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double *h_ds_compute_iem_intervals(void *ds, ulong value_column, ulong class_column, out ulong number_of_intervals);
    /// <summary>
    /// The interval probability takes a table pointer and two double bounds; the quantile takes a
    /// node and a probability.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_table_compute_probability_of_interval(void *table, double x, double y);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_node_get_quantile(void *node, double probability);
    /// <summary>
    /// CSV parsing mirrors NET parsing: a UTF-16 file name or zero-terminated bytes, the same
    /// handler/data pair, and an int delimiter, so a char such as ',' is passed as its code, 44.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(LIB_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *hcs_csv_parse_data_set_utf16(string csv_file_name, int delimiter, ParseErrorHandler error_handler, void *data);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_csv_parse_data_set(byte[] csv_string_or_file_name, int delimiter, ParseErrorHandler error_handler, void *data);
    /// <summary>
    /// Saving a data set uses the same string/byte[] split with an int delimiter;
    /// h_ds_to_csv_string returns the text as IntPtr.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(LIB_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_ds_save(void *ds, string file_name, int delimiter);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_ds_save(void *ds, byte[] file_name, int delimiter);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe System.IntPtr h_ds_to_csv_string(void *data_set, int delimiter);
    /// <summary>
    /// The subtype setter and getter use the hcs_HType enum. State values are doubles addressed by
    /// ulong state, and the reverse lookup returns a signed long index.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_set_subtype(void *node, hcs_HType.h_node_subtype_t subtype);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_node_subtype_t h_node_get_subtype(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_set_state_value(void *node, ulong state, double value);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_node_get_state_value(void *node, ulong state);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe long h_node_get_state_index_from_value(void *node, double value);
    /// <summary>
    /// Each expression constructor returns a raw expression pointer: from a number, an int boolean,
    /// a zero-terminated byte[] label, a node, or an operator plus a void*[] of operand
    /// expressions.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_number_make_expression(double number);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_boolean_make_expression(int bool_val);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_label_make_expression(byte[] label);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_node_make_expression(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_make_composite_expression(hcs_HType.h_operator_t op, void *[] exprs);
    /// <summary>
    /// Inspecting an expression: an int composite flag, the operator enum, operands as void** read
    /// with _h_expression_get_from_list, and leaf accessors for node, number, label (IntPtr) and
    /// boolean (int).
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_expression_is_composite(void *expr);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_operator_t h_expression_get_operator(void *expr);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void **h_expression_get_operands(void *expr);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_expression_get_node(void *expr);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_expression_get_number(void *expr);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe System.IntPtr h_expression_get_label(void *expr);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_expression_get_boolean(void *expr);
    /// <summary>
    /// Clone returns a new pointer and delete returns a status; h_expression_to_string returns text
    /// as IntPtr.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_expression_clone(void *expr);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_expression_delete(void *expr);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe System.IntPtr h_expression_to_string(void *expr);
    /// <summary>
    /// Models: samples per interval are set as ulong and read as long; h_model_get_size returns a
    /// ulong and the nodes come back as void**.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_model_set_number_of_samples_per_interval(void *model, ulong samples_per_interval);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe long h_model_get_number_of_samples_per_interval(void *model);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_node_get_model(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void **h_model_get_nodes(void *model);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe ulong h_model_get_size(void *model);
    /// <summary>
    /// A model is created for a node from a void*[] of nodes, and its expressions are stored and
    /// read by ulong index.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_node_new_model(void *node, void *[] nodes);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_model_delete(void *model);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_model_set_expression(void *model, ulong index, void *expr);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_model_get_expression(void *model, ulong index);
    /// <summary>
    /// Parses a zero-terminated byte[] into an expression for a given model, with the same error
    /// handler and integer-handle data convention as the file parsers.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_string_parse_expression(byte[] s, void *model, ParseErrorHandler error_handler, void *data);
    /// <summary>
    /// Table generation per node or for the whole domain returns a status; h_node_get_value reads a
    /// double.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_generate_table(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_generate_tables(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_node_get_value(void *node);
    /// <summary>
    /// Class collections are created with no arguments and their members read as void**; classes
    /// are created, named and deleted through them. Names go in as zero-terminated byte[] and come
    /// out as IntPtr, matching the node name calls.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_class_get_class_collection(void *cls);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_new_class_collection();
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void **h_cc_get_members(void *cc);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_cc_add_domain(void *cc, void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_cc_new_class(void *cc);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_cc_delete(void *cc);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_class_delete(void *cls);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_class_set_name(void *cls, byte[] name);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe System.IntPtr h_class_get_name(void *cls);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_cc_get_class_by_name(void *cc, byte[] name);
    /// <summary>
    /// The inputs and outputs of a class come back as void** node arrays; a node is added to or
    /// removed from either list by its own pointer alone.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_node_get_home_class(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void **h_class_get_inputs(void *cls);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void **h_class_get_outputs(void *cls);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_add_to_inputs(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_add_to_outputs(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_remove_from_inputs(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_remove_from_outputs(void *node);
    /// <summary>
    /// Instances are listed as void**, a new instance is created from two class pointers, and an
    /// instance's class can be read back or substituted.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void **h_class_get_instances(void *cls);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_class_new_instance(void *cls1, void *cls2);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_node_get_instance_class(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_substitute_class(void *node, void *cls);
    /// <summary>
    /// Master, output and input links: the output, set, unset and get input calls take the instance
    /// first, then the class-side node, and set_input also takes the node to bind.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_node_get_output_master(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_node_get_master(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_node_get_instance(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_node_get_output(void *instance, void *output);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_set_input(void *instance, void *input, void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_unset_input(void *instance, void *input);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_node_get_input(void *instance, void *input);
    /// <summary>
    /// A domain can be created from a class, and an existing domain can be cloned;
    /// h_node_get_source returns a void** node array.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_class_create_domain(void *cls);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void **h_node_get_source(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_domain_clone(void *domain);
    /// <summary>
    /// Class parsing takes two callbacks, GetClassHandler and ParseErrorHandler, plus cc and data.
    /// get_class_handler casts its cc_ref and data arguments to int and looks both up in
    /// hcs_Manager, so with that handler the values passed back in those positions must be integer
    /// handles.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(LIB_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t hcs_net_parse_classes_utf16(string net_string_or_file_name, void *cc, GetClassHandler get_class, ParseErrorHandler error_handler, void *data);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_net_parse_classes(byte[] net_string_or_file_name, void *cc, GetClassHandler get_class, ParseErrorHandler error_handler, void *data);
    /// <summary>
    /// Saving as NET text has string and byte[] file-name overloads for class collections and
    /// domains; the to_net_string forms return the text as IntPtr.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(LIB_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_cc_save_as_net(void *cc, string file_name);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_cc_save_as_net(void *cc, byte[] file_name);
    [System.Runtime.InteropServices.DllImport(LIB_NAME, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_save_as_net(void *domain, string file_name);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_save_as_net(void *domain, byte[] file_name);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe System.IntPtr h_domain_to_net_string(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe System.IntPtr h_cc_to_net_string(void *cc);
    /// <summary>
    /// Temporal clones: create, get clone and get master each return a raw node pointer.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_node_create_temporal_clone(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_node_get_temporal_clone(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_node_get_temporal_master(void *node);
    /// <summary>
    /// A DBN domain is built from a class with a ulong slice count. Triangulation comes in plain
    /// and BK forms taking the method enum, plus an int check for the BK form.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_class_create_dbn_domain(void *cls, ulong number_of_slices);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_triangulate_dbn(void *domain, hcs_HType.h_triangulation_method_t tm);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_triangulate_dbn_for_bk(void *domain, hcs_HType.h_triangulation_method_t tm);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe int h_domain_is_triangulated_for_bk(void *domain);
    /// <summary>
    /// The window offset is read as a signed long and moved by a ulong delta, so this signature
    /// cannot move it by a negative amount.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe long h_domain_get_dbn_window_offset(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_move_dbn_window(void *domain, ulong delta);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_initialize_dbn_window(void *domain);
    /// <summary>
    /// Predictions are computed for a ulong number of time instants, then read per node by ulong
    /// time (and by state for beliefs) as doubles.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_compute_dbn_predictions(void *domain, ulong number_of_time_instants);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_node_get_predicted_belief(void *node, ulong state, ulong time);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_node_get_predicted_mean(void *node, ulong time);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_node_get_predicted_variance(void *node, ulong time);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe double h_node_get_predicted_value(void *node, ulong time);
    /// <summary>
    /// Class-table adaptation comes in two forms: fractional update with no extra argument, and
    /// online EM with a double alpha.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_adapt_class_tables_using_fractional_update(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_adapt_class_tables_using_online_em(void *domain, double alpha);
    /// <summary>
    /// Attributes are key/value text pairs on domains and nodes: keys and values go in as
    /// zero-terminated byte[], and lookups return IntPtr. Iteration starts from the first attribute
    /// of a domain or node and continues with h_attribute_get_next, with each key and value read as
    /// IntPtr.
    /// </summary>
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_domain_set_attribute(void *domain, byte[] key, byte[] value);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe System.IntPtr h_domain_get_attribute(void *domain, byte[] key);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe hcs_HType.h_status_t h_node_set_attribute(void *node, byte[] key, byte[] value);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe System.IntPtr h_node_get_attribute(void *node, byte[] key);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_domain_get_first_attribute(void *domain);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_node_get_first_attribute(void *node);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe void *h_attribute_get_next(void *attr);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe System.IntPtr h_attribute_get_key(void *attr);
    [DllImport(LIB_NAME, CallingConvention = CallingConvention.Cdecl)]
    internal static extern unsafe System.IntPtr h_attribute_get_value(void *attr);
//============================ Ixsazo extension API end ===========================


//+++++++++++++++++++++++++
//    UTF-8 conversion methods for string marshalling
    internal static string UTF8ToString(System.IntPtr nativeUtf8)
    {
      // Copies a zero-terminated UTF-8 string from native memory into a managed string. A null
      // pointer maps to null, which is distinct from the empty string returned when the first byte
      // is already zero. The native buffer is only read here, not freed.
      if (nativeUtf8 == System.IntPtr.Zero)
      {
        return null;
      }

      // Counts bytes up to the terminating zero, one Marshal.ReadByte at a time; for the bytes 68
      // 69 00 the loop stops with len 2. The loop has no upper bound, so the pointer has to
      // reference terminated text.
      int len = 0;
      while (Marshal.ReadByte(nativeUtf8, len) != 0) ++len;

      byte[] buffer = new byte[len];
      // Copies exactly len bytes and leaves the terminator out, so the decoded string has no
      // trailing null character.
      Marshal.Copy(nativeUtf8, buffer, 0, buffer.Length);

      // Encoding.UTF8 replaces malformed sequences with U+FFFD instead of throwing, so native text
      // that is not valid UTF-8 still yields a string.
      return Encoding.UTF8.GetString(buffer);
    }

    /// <summary>
    /// Encodes a managed string as UTF-8 with a trailing zero byte, the shape the byte[] text
    /// parameters above need. null maps to null, which the marshaler passes as a null pointer.
    /// </summary>
    internal static byte[] UTF8(string str)
    {
      if (str == null)
      {
        return null;
      }

      // Allocates one byte more than the encoded length, and a new array is zero-filled, so that
      // last byte is already the terminator. For "hi" the count is 2 and the array is 68 69 00;
      // "é" encodes to two bytes, giving a 3-byte buffer; an empty string gives a one-byte array
      // holding 0.
      byte[] buffer = new byte[Encoding.UTF8.GetByteCount(str) + 1];
      // Writes from index 0 and stops before the final slot, so the terminator is left untouched.
      Encoding.UTF8.GetBytes(str, 0, str.Length, buffer, 0);

      return buffer;
    }

    /// <summary>
    /// Error callback bound to ParseErrorHandler. The data argument is not a real address: it is
    /// cast back to int and resolved through hcs_Manager.hcs_GetHObject, whose managed API object
    /// is expected to be a HAPI.ParseListener. On 64-bit the cast keeps the low 32 bits, so a
    /// handle passed as (void*)42 comes back as 42.
    /// </summary>
    private static unsafe void parse_error_handler(ulong line_number, System.IntPtr message, void *data)
    {
      // The explicit cast throws InvalidCastException if the stored object is of another type; a
      // null object passes the cast and is caught by the check below.
      HAPI.ParseListener listener = (HAPI.ParseListener)(hcs_Manager.hcs_GetHObject((int)data).hcs_GetCSApiObject());
      if (listener != null)
      {
        // The line number is forwarded unchanged as a ulong, and the message is decoded from
        // UTF-8; a null message pointer arrives as null.
        listener.ParseError(line_number, UTF8ToString(message));
      }
    }

    /// <summary>
    /// Static field holding the delegate that is passed to native parse calls. Keeping it in a
    /// field keeps it reachable, so the function pointer the marshaler creates for it stays valid
    /// between the native call and any later callback; a delegate held only by a temporary could be
    /// collected in between.
    /// </summary>
    internal static unsafe ParseErrorHandler hcs_error_handler = new ParseErrorHandler(parse_error_handler);

    /// <summary>
    /// Returns the element at index of a native pointer array such as those returned by the void**
    /// getters above.
    /// </summary>
    internal static unsafe void *_h_class_get_class_from_list(void **list, int index)
    {
      // Pointer arithmetic on void** steps by pointer size, 8 bytes on x64, so index 2 reads the
      // pointer at byte offset 16. There is no bounds check, so index has to lie inside the array
      // the native call returned.
      return *(list + index);
    }

    /// <summary>
    /// Class-lookup callback bound to GetClassHandler. Both cc_ref and data carry integer handles,
    /// not addresses: cc_ref resolves to a HAPI.ClassCollection and data to the
    /// HAPI.ClassParseListener that is asked for the class.
    /// </summary>
    private static unsafe void get_class_handler(System.IntPtr class_name, void *cc_ref, void *data)
    {
      // Both lookups run before the listener is called, and each pointer-to-int cast keeps the low
      // 32 bits, as in parse_error_handler.
      hcs_HObject temp_cc = hcs_Manager.hcs_GetHObject((int)cc_ref);
      hcs_HObject temp_receiver = hcs_Manager.hcs_GetHObject((int)data);

      // Each cast throws InvalidCastException if its handle maps to an object of another type.
      HAPI.ClassCollection cc = (HAPI.ClassCollection)(temp_cc.hcs_GetCSApiObject());
      HAPI.ClassParseListener receiver = (HAPI.ClassParseListener)(temp_receiver.hcs_GetCSApiObject());
      // Hands the decoded class name and the resolved collection to InsertClass.
      receiver.InsertClass(UTF8ToString(class_name), cc);
    }

    /// <summary>
    /// Kept in a static field for the same reason as hcs_error_handler: the delegate has to stay
    /// reachable while native code can call it.
    /// </summary>
    internal static unsafe GetClassHandler hcs_get_class_handler = new GetClassHandler(get_class_handler);

    /// <summary>
    /// The same pointer-array read as _h_class_get_class_from_list. The arithmetic is identical, so
    /// the separate name only records which element kind the caller expects.
    /// </summary>
    internal static unsafe void *_h_node_get_node_from_list(void **list, int index)
    {
      return *(list + index);
    }

    /// <summary>
    /// Identical read, named for arrays of cliques such as those from h_clique_get_neighbors and
    /// h_jt_get_cliques.
    /// </summary>
    internal static unsafe void *_h_clique_get_clique_from_list(void **list, int index)
    {
      return *(list + index);
    }

    /// <summary>
    /// Identical read, named for the operand arrays from h_expression_get_operands.
    /// </summary>
    internal static unsafe void *_h_expression_get_from_list(void **list, int index)
    {
      return *(list + index);
    }


  }
//+++++++++++++++++++++++++
}
