namespace HAPI
{
  using hcs_CSCallback;

  /// <summary>
  /// Base of all nodes. A node belongs to a network (a Domain or a Class) and wraps one native node,
  /// whose back pointer leads to this object.
  /// </summary>
  public abstract class Node
  {
    /// <summary>
    /// The node categories; the values are the native ones.
    /// </summary>
    public enum Category
    {
      H_CATEGORY_ERROR = -1,
      H_CATEGORY_FUNCTION = 5,
      H_CATEGORY_INSTANCE = 6,
      H_CATEGORY_CHANCE = 7,
      H_CATEGORY_DECISION = 8,
      H_CATEGORY_UTILITY = 9
    }

    /// <summary>
    /// The node kinds; the values are the native ones.
    /// </summary>
    public enum Kind
    {
      H_KIND_ERROR = -2,
      H_KIND_OTHER = -1,
      H_KIND_DISCRETE = 0,
      H_KIND_CONTINUOUS = 1
    }

    internal hcs_HObject hcs_hobject = null;

    /// <summary>
    /// Returns the native pointer, or throws ExceptionObjectNotAlive once the node is deleted.
    /// </summary>
    internal unsafe void* hcs_myPointer()
    {
      if (hcs_hobject.hcs_IsAlive() == false)
      {
        throw new ExceptionObjectNotAlive();
      }
      return hcs_hobject.hcs_GetCPointer();
    }

    /// <summary>
    /// Returns true if the node has not been deleted.
    /// </summary>
    public bool IsAlive()
    {
      return hcs_hobject.hcs_IsAlive();
    }

    /// <summary>
    /// Creates a native node in the network and registers this wrapper as its back pointer.
    /// </summary>
    internal unsafe Node(NetworkModel hcs_belongsTo, hcs_HType.h_node_category_t hcs_category, hcs_HType.h_node_kind_t hcs_kind, hcs_HType.h_node_subtype_t hcs_subtype)
    {
      ExceptionIxsazo.ThrowArgumentIsNull(hcs_belongsTo);
      void* hcs_nodePtr = hcs_CApi.hcs_C._h_domain_new_node(hcs_belongsTo.hcs_myPointer(), hcs_category, hcs_kind, hcs_subtype, 0);
      ExceptionIxsazo.ThrowIfNull(hcs_nodePtr);
      hcs_Register(hcs_nodePtr);
    }

    /// <summary>
    /// Wraps an existing native node; only hcs_Convert creates wrappers this way.
    /// </summary>
    internal unsafe Node(void* hcs_nodePtr)
    {
      hcs_Register(hcs_nodePtr);
    }

    /// <summary>
    /// Takes over the link of an existing wrapper.
    /// </summary>
    internal Node(hcs_HObject hcs_my_hobject)
    {
      hcs_hobject = hcs_my_hobject;
    }

    private unsafe void hcs_Register(void* hcs_nodePtr)
    {
      hcs_hobject = new hcs_HObject(this, hcs_nodePtr);
      hcs_CApi.hcs_C.h_node_set_backpointer(hcs_myPointer(), hcs_Manager.hcs_NewRef(hcs_hobject), hcs_Manager.hcs_delete);
    }

    public abstract Category GetCategory();

    public abstract Kind GetKind();

    /// <summary>
    /// The native pointer of a node argument, which must not be null.
    /// </summary>
    internal static unsafe void* hcs_getNodePointerNoNull(Node node)
    {
      ExceptionIxsazo.ThrowArgumentIsNull(node);
      return node.hcs_myPointer();
    }

    /// <summary>
    /// Maps a native node to its wrapper: the one its back pointer names, or a new one of the class
    /// that its category, kind and subtype call for.
    /// </summary>
    internal static unsafe Node hcs_Convert(void* hcs_nodePtr)
    {
      ExceptionIxsazo.ThrowIfNull(hcs_nodePtr);
      int hcs_backPointer = hcs_CApi.hcs_C.h_node_get_backpointer(hcs_nodePtr);
      if (hcs_backPointer != -1)
      {
        return (Node)(hcs_Manager.hcs_GetHObject(hcs_backPointer).hcs_GetCSApiObject());
      }

      hcs_HType.h_node_kind_t hcs_kind = hcs_CApi.hcs_C.h_node_get_kind(hcs_nodePtr);
      switch (hcs_CApi.hcs_C.h_node_get_category(hcs_nodePtr))
      {
        case hcs_HType.h_node_category_t.h_category_chance:
          if (hcs_kind == hcs_HType.h_node_kind_t.h_kind_continuous)
          {
            return new ContinuousChanceNode(hcs_nodePtr);
          }
          if (hcs_CApi.hcs_C.h_node_get_subtype(hcs_nodePtr) == hcs_HType.h_node_subtype_t.h_subtype_number)
          {
            return new NumberedDCNode(hcs_nodePtr);
          }
          return new LabelledDCNode(hcs_nodePtr);
        case hcs_HType.h_node_category_t.h_category_decision:
          return new LabelledDDNode(hcs_nodePtr);
        case hcs_HType.h_node_category_t.h_category_function:
          return new LabelledDFNode(hcs_nodePtr);
        case hcs_HType.h_node_category_t.h_category_utility:
          return new UtilityNode(hcs_nodePtr);
      }
      ExceptionIxsazo.ThrowException();
      throw new ExceptionUsage("The node has no HAPI class");
    }
  }
}
