/*
 * Object pools keyed by prefab. Spawn reuses a recycled copy or instantiates a new one (with no
 * parent), places it and switches it on. Recycle switches a copy off and keeps it for the next
 * Spawn. Count is the number of copies of the prefab in use. Copies destroyed elsewhere are
 * dropped from the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabPool
{
    private static PrefabPool _inst;

    public static PrefabPool Inst
    {
        get
        {
            if (_inst == null)
                _inst = new PrefabPool();
            return _inst;
        }
    }

    class Pool
    {
        public List<Component> used = new List<Component>();
        public List<Component> free = new List<Component>();
    }

    private Dictionary<Component, Pool> m_Pools = new Dictionary<Component, Pool>();

    Pool GetPool(Component prefab)
    {
        Pool pool;
        if (!m_Pools.TryGetValue(prefab, out pool))
        {
            pool = new Pool();
            m_Pools[prefab] = pool;
        }
        pool.used.RemoveAll(c => c == null);
        pool.free.RemoveAll(c => c == null);
        return pool;
    }

    public T Spawn<T>(T prefab, Vector3 position, Quaternion rotation) where T : Component
    {
        Pool pool = GetPool(prefab);
        T obj;
        if (pool.free.Count > 0)
        {
            obj = (T)pool.free[pool.free.Count - 1];
            pool.free.RemoveAt(pool.free.Count - 1);
            obj.transform.position = position;
            obj.transform.rotation = rotation;
        }
        else
        {
            obj = Object.Instantiate(prefab, position, rotation);
        }
        pool.used.Add(obj);
        obj.gameObject.SetActive(true);
        return obj;
    }

    public void Recycle<T>(T prefab, T obj) where T : Component
    {
        Pool pool = GetPool(prefab);
        if (obj == null || !pool.used.Remove(obj))
            return;
        obj.gameObject.SetActive(false);
        pool.free.Add(obj);
    }

    public void RecycleAll<T>(T prefab) where T : Component
    {
        Pool pool = GetPool(prefab);
        foreach (Component obj in pool.used)
        {
            obj.gameObject.SetActive(false);
            pool.free.Add(obj);
        }
        pool.used.Clear();
    }

    public int Count<T>(T prefab) where T : Component
    {
        return GetPool(prefab).used.Count;
    }
}
