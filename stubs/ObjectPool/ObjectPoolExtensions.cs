// Stand-in for the object pool helper (ObjectPool): Spawn reuses recycled copies of a prefab, Recycle deactivates a copy where it is.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPoolExtensions
{
    private static readonly Dictionary<GameObject, List<GameObject>> _recycled = new Dictionary<GameObject, List<GameObject>>(ReferenceEqualityComparer.Instance);
    private static readonly Dictionary<GameObject, GameObject> _prefabOf = new Dictionary<GameObject, GameObject>(ReferenceEqualityComparer.Instance);

    static ObjectPoolExtensions()
    {
        EngineHost.Resetting += () =>
        {
            _recycled.Clear();
            _prefabOf.Clear();
        };
    }

    /// <summary>Takes a recycled copy (or makes one), puts it under parent at localPosition and activates it.</summary>
    public static GameObject Spawn(this GameObject prefab, Transform parent = null, Vector3 localPosition = default(Vector3))
    {
        return Spawn(prefab, parent, localPosition, prefab.transform.localRotation);
    }

    public static GameObject Spawn(this GameObject prefab, Transform parent, Vector3 localPosition, Quaternion rotation)
    {
        GameObject obj = null;
        if (_recycled.TryGetValue(prefab, out var list))
        {
            while (obj == null && list.Count > 0)
            {
                obj = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
            }
        }
        if (obj == null)
        {
            obj = Object.Instantiate(prefab, parent);
            _prefabOf[obj] = prefab;
        }
        else
        {
            obj.transform.SetParent(parent, false);
        }
        obj.transform.localPosition = localPosition;
        obj.transform.localRotation = rotation;
        obj.SetActive(true);
        return obj;
    }

    public static GameObject Spawn(GameObject prefab, Vector3 position)
    {
        return Spawn(prefab, null, position);
    }

    /// <summary>Deactivates a spawned copy where it is, for a later Spawn; anything else is destroyed.</summary>
    public static void Recycle(this GameObject obj)
    {
        if (obj == null)
            return;
        if (!_prefabOf.TryGetValue(obj, out var prefab))
        {
            Object.Destroy(obj);
            return;
        }
        if (!_recycled.TryGetValue(prefab, out var list))
            _recycled[prefab] = list = new List<GameObject>();
        if (!list.Exists(o => ReferenceEquals(o, obj)))
            list.Add(obj);
        obj.SetActive(false);
    }
}
