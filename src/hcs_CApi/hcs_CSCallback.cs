namespace hcs_CSCallback
{
  using System.Collections.Generic;

  /// <summary>
  /// Managed side of a native object: the wrapper, the native pointer, whether the native object is
  /// still alive, and the user's data.
  /// </summary>
  internal class hcs_HObject
  {
    private object hcs_csApiObject;
    private unsafe void* hcs_cPointer;
    private object hcs_userData = null;
    internal bool hcs_alive = true;

    internal unsafe hcs_HObject(object csApiObject, void* cPointer)
    {
      hcs_csApiObject = csApiObject;
      hcs_cPointer = cPointer;
    }

    internal bool hcs_IsAlive()
    {
      return hcs_alive;
    }

    internal unsafe void* hcs_GetCPointer()
    {
      return hcs_cPointer;
    }

    internal object hcs_GetCSApiObject()
    {
      return hcs_csApiObject;
    }

    internal object hcs_GetUserData()
    {
      return hcs_userData;
    }

    internal void hcs_SetUserData(object data)
    {
      hcs_userData = data;
    }
  }

  /// <summary>
  /// Registry of the objects whose index the native side holds as a back pointer. Indices are never
  /// -1, the value the native side uses for "no back pointer".
  /// </summary>
  internal static class hcs_Manager
  {
    private static readonly Dictionary<int, hcs_HObject> hcs_objects = new Dictionary<int, hcs_HObject>();
    private static int hcs_next = 0;

    internal static int hcs_NewRef(hcs_HObject hobject)
    {
      lock (hcs_objects)
      {
        while (hcs_next == -1 || hcs_objects.ContainsKey(hcs_next))
        {
          unchecked { hcs_next++; }
        }
        hcs_objects[hcs_next] = hobject;
        return hcs_next++;
      }
    }

    internal static hcs_HObject hcs_GetHObject(int index)
    {
      lock (hcs_objects)
      {
        return hcs_objects[index];
      }
    }

    internal static void hcs_DeleteHObject(int index)
    {
      lock (hcs_objects)
      {
        hcs_objects.Remove(index);
      }
    }

    /// <summary>
    /// Called by the engine with the index when it frees an object: that object is no longer alive.
    /// </summary>
    private static void hcs_Delete(int index)
    {
      lock (hcs_objects)
      {
        if (hcs_objects.TryGetValue(index, out hcs_HObject hobject))
        {
          hobject.hcs_alive = false;
          hcs_objects.Remove(index);
        }
      }
    }

    /// <summary>
    /// Kept in a static field so the delegate lives as long as the engine may call it.
    /// </summary>
    internal static readonly hcs_CApi.DeleteObject hcs_delete = new hcs_CApi.DeleteObject(hcs_Delete);
  }
}
