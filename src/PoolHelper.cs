/*
 * Forwards spawning, recycling and counting to PrefabPool.Inst, using the prefab as the key for
 * each pool. A single instance is created on first use and added to GameInit.g_Init's GameObject.
 * It is a MonoBehaviour so it can run the coroutine behind delayed recycling.
 */
using UnityEngine;
using System.Collections;

public class PoolHelper : MonoBehaviour
{
    private static PoolHelper _inst;

    public static PoolHelper Inst
    {
        get
        {
            // GameInit.g_Init must exist at first access.
            if (_inst == null)
            {
                _inst = GameInit.g_Init.gameObject.AddComponent<PoolHelper>();
            }
            return _inst;
        }
    }

    public T Spawn<T>(T prefab, Vector3 position, Quaternion rotation) where T : Component
    {
        return PrefabPool.Inst.Spawn<T>(prefab, position, rotation);
    }

    /// <summary>
    /// The overloads without a rotation or position fill in Quaternion.identity and Vector3.zero.
    /// </summary>
    public T Spawn<T>(T prefab, Vector3 position) where T : Component
    {
        return PrefabPool.Inst.Spawn<T>(prefab, position, Quaternion.identity);

    }

    public T Spawn<T>(T prefab) where T : Component
    {
        return PrefabPool.Inst.Spawn<T>(prefab, Vector3.zero, Quaternion.identity);

    }

    public void Recycle<T>(T prefab, T obj) where T : Component
    {
        PrefabPool.Inst.Recycle<T>(prefab, obj);
    }

    /// <summary>
    /// The coroutine runs on this component, so deactivating or destroying its GameObject before
    /// Time elapses leaves obj unrecycled.
    /// </summary>
    public void Recycle<T>(T prefab, T obj, float Time) where T : Component
    {
        StartCoroutine(_recycle(prefab, obj, Time));

    }

    IEnumerator _recycle<T>(T prefab, T obj, float Time) where T : Component
    {

        yield return new WaitForSeconds(Time);
        PrefabPool.Inst.Recycle<T>(prefab, obj);

    }

    public void RecycleAll<T>(T prefab) where T : Component
    {
        PrefabPool.Inst.RecycleAll<T>(prefab);
    }

    public int Count<T>(T prefab) where T : Component
    {
        return PrefabPool.Inst.Count<T>(prefab);
    }

}
