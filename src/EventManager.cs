/*
 * Keeps one process-wide table that maps each event key to a list of registered handlers, each
 * stored as its target object, its MethodInfo and its argument count. The Add and Remove overloads
 * for zero to four arguments break a delegate down into those parts and record their own arity as
 * the count. The Trigger overloads pack their arguments into an object array, and TriggerFinal
 * invokes by reflection every handler under the key whose stored count equals the array length, in
 * registration order, on the calling thread. The table holds a strong reference to each target, so
 * a subscriber keeps being called until it removes what it added.
 */
using System.Collections.Generic;
using System.Reflection;
using System;


public class EventManager
{
    /// <summary>
    /// All state and members are static, so the constructor has nothing to set up.
    /// </summary>
    public EventManager()
    {
    }

    #region Add
    /// <summary>
    /// 添加无参数委托
    /// </summary>
    /// <param name="key">触发key</param>
    /// <param name="func">需要调用的委托函数</param>
    public static void Add(string key, Action func)
    {
        // A lambda's Target is its closure or owning instance. Remove matches only a delegate with
        // the same target and method, such as the same method group on the same object; a
        // separately written lambda compiles to a different method and removes nothing.
        Add(key, func.Target, func.Method, 0);
    }

    /// <summary>
    /// 添加有1个参数委托
    /// </summary>
    /// <param name="key">触发key</param>
    /// <param name="func">需要调用的委托函数</param>
    public static void Add<T1>(string key, Action<T1> func)
    {
        // For a static method Target is null, and that entry is invoked, and matched on Remove,
        // with a null target.
        Add(key, func.Target, func.Method, 1);
    }

    /// <summary>
    /// 添加有2个参数委托
    /// </summary>
    /// <param name="key">触发key</param>
    /// <param name="func">需要调用的委托函数</param>
    public static void Add<T1, T2>(string key, Action<T1, T2> func)
    {
        Add(key, func.Target, func.Method, 2);
    }

    /// <summary>
    /// 添加有3个参数委托
    /// </summary>
    /// <param name="key">触发key</param>
    /// <param name="func">需要调用的委托函数</param>
    public static void Add<T1, T2, T3>(string key, Action<T1, T2, T3> func)
    {
        Add(key, func.Target, func.Method, 3);
    }

    /// <summary>
    /// 添加有4个参数委托
    /// </summary>
    /// <param name="key">触发key</param>
    /// <param name="func">需要调用的委托函数</param>
    public static void Add<T1, T2, T3, T4>(string key, Action<T1, T2, T3, T4> func)
    {
        Add(key, func.Target, func.Method, 4);
    }
    #endregion

    #region Remove
    /// <summary>
    /// 移除无参数委托
    /// </summary>
    /// <param name="key">触发key</param>
    /// <param name="func">需要调用的委托函数</param>
    public static void Remove(string key, Action func)
    {
        Remove(key, func.Target, func.Method, 0);
    }

    /// <summary>
    /// 移除有1个参数委托
    /// </summary>
    /// <param name="key">触发key</param>
    /// <param name="func">需要调用的委托函数</param>
    public static void Remove<T1>(string key, Action<T1> func)
    {
        Remove(key, func.Target, func.Method, 1);
    }

    /// <summary>
    /// 移除有2个参数委托
    /// </summary>
    /// <param name="key">触发key</param>
    /// <param name="func">需要调用的委托函数</param>
    public static void Remove<T1, T2>(string key, Action<T1, T2> func)
    {
        Remove(key, func.Target, func.Method, 2);
    }

    /// <summary>
    /// 移除有3个参数委托
    /// </summary>
    /// <param name="key">触发key</param>
    /// <param name="func">需要调用的委托函数</param>
    public static void Remove<T1, T2, T3>(string key, Action<T1, T2, T3> func)
    {
        Remove(key, func.Target, func.Method, 3);
    }

    /// <summary>
    /// 移除有4个参数委托
    /// </summary>
    /// <param name="key">触发key</param>
    /// <param name="func">需要调用的委托函数</param>
    public static void Remove<T1, T2, T3, T4>(string key, Action<T1, T2, T3, T4> func)
    {
        Remove(key, func.Target, func.Method, 4);
    }
    #endregion

    #region Trigger
    /// <summary>
    /// 触发无参数委托
    /// </summary>
    /// <param name="key">触发key</param>
    public static void Trigger(string key)
    {
        // Passes an empty array, so only handlers added through the no-argument Add run.
        TriggerFinal(key);
    }
    /// <summary>
    /// 触发带1个参数的委托
    /// </summary>
    /// <typeparam name="T1">参数1的类型</typeparam>
    /// <param name="key">触发key</param>
    /// <param name="t1">参数1</param>
    public static void Trigger<T1>(string key, T1 t1)
    {
        // A null or value-type argument still counts as one element, and value types are boxed.
        // Handlers are chosen by count alone, so if the argument does not fit a handler's
        // parameter type, MethodInfo.Invoke throws ArgumentException.
        TriggerFinal(key, t1);
    }
    /// <summary>
    /// 触发带2个参数的委托
    /// </summary>
    /// <typeparam name="T1">参数1的类型</typeparam>
    /// <typeparam name="T2">参数2的类型</typeparam>
    /// <param name="key">触发key</param>
    /// <param name="t1">参数1</param>
    /// <param name="t2">参数2</param>
    public static void Trigger<T1, T2>(string key, T1 t1, T2 t2)
    {
        TriggerFinal(key, t1, t2);
    }
    /// <summary>
    /// 触发带3个参数的委托
    /// </summary>
    /// <typeparam name="T1">参数1的类型</typeparam>
    /// <typeparam name="T2">参数2的类型</typeparam>
    /// <typeparam name="T3">参数3的类型</typeparam>
    /// <param name="key">触发key</param>
    /// <param name="t1">参数1</param>
    /// <param name="t2">参数2</param>
    /// <param name="t3">参数3</param>
    public static void Trigger<T1, T2, T3>(string key, T1 t1, T2 t2, T3 t3)
    {
        TriggerFinal(key, t1, t2, t3);
    }
    /// <summary>
    /// 触发带4个参数的委托
    /// </summary>
    /// <typeparam name="T1">参数1的类型</typeparam>
    /// <typeparam name="T2">参数2的类型</typeparam>
    /// <typeparam name="T3">参数3的类型</typeparam>
    /// <typeparam name="T4">参数4的类型</typeparam>
    /// <param name="key">触发key</param>
    /// <param name="t1">参数1</param>
    /// <param name="t2">参数2</param>
    /// <param name="t3">参数3</param>
    /// <param name="t4">参数4</param>
    public static void Trigger<T1, T2, T3, T4>(string key, T1 t1, T2 t2, T3 t3, T4 t4)
    {
        TriggerFinal(key, t1, t2, t3, t4);
    }
    #endregion

    /// <summary>
    /// Shared by every caller for the whole run. A key stays in the table even after Remove empties
    /// its list. No access is locked, so all calls must come from a single thread.
    /// </summary>
    static Dictionary<string, List<Events>> FuncDict = new Dictionary<string, List<Events>>();
    static void Add(string key, object target, MethodInfo metod, int paramNum)
    {
        List<Events> lis = null;
        // The first Add for a key creates its list and later ones append to it. Adding the same
        // handler twice therefore stores two entries, and each Trigger calls it twice.
        if (!FuncDict.TryGetValue(key, out lis))
        {
            lis = new List<Events>();
            FuncDict[key] = lis;
        }

        // Events is a struct, so this local is copied into the list by value. All three fields
        // must be assigned before it is used.
        Events ev;
        ev.info = metod;
        ev.Target = target;
        ev.ParamCount = paramNum;
        FuncDict[key].Add(ev);
    }


    /// <summary>
    /// 移除指定的方法
    /// </summary>
    /// <param name="key">触发key</param>
    /// <param name="target">方法调入的类实例</param>
    /// <param name="method">传入的方法的metodInfo</param>
    /// <param name="paramNum">方法参数个数</param>
    static void Remove(string key, object target, MethodInfo method, int paramNum)
    {
        List<Events> lis = null;
        // Matches are gathered first because removing from lis while foreach is enumerating it
        // would throw InvalidOperationException.
        List<Events> RemoveList = new List<Events>();
        // An unknown key is ignored, and so is a handler that was never added.
        if (FuncDict.TryGetValue(key, out lis))
        {
            foreach (var item in lis)
            {
                // 满足这3个条件才能把匿名方法移除
                if (item.Target == target && item.info == method && paramNum == item.ParamCount)
                {
                    RemoveList.Add(item);
                }
            }
            if (RemoveList.Count > 0)
            {
                foreach (var item in RemoveList)
                {
                    // List.Remove compares structs field by field and drops the first equal entry.
                    // Every duplicate was gathered above, so two identical entries give two items
                    // here and both are removed.
                    lis.Remove(item);
                }
                RemoveList.Clear();
            }
        }
    }

    /// <summary>
    /// 触发事件
    /// </summary>
    /// <param name="key">触发key</param>
    static void TriggerFinal(string key, params object[] objlist)
    {
        List<Events> lis = null;
        if (FuncDict.TryGetValue(key, out lis))
        {
            // objlist is never null here, because every public Trigger passes through params; the
            // no-argument Trigger gives length 0.
            int paraCount = objlist.Length;
            // A handler that adds or removes an entry under this same key changes lis during this
            // loop. The enumerator then throws InvalidOperationException and the remaining
            // handlers do not run.
            foreach (var item in lis)
            {
                if (item.ParamCount == paraCount)
                {
                    // An exception thrown inside a handler reaches the caller wrapped in
                    // TargetInvocationException, and the handlers after it in the list are
                    // skipped.
                    item.Trigger(objlist);
                }
            }
        }
    }
}

/// <summary>
/// One registration. ParamCount is compared against the Trigger argument count; it is not read from
/// info but comes from the Add overload that created the entry.
/// </summary>
public struct Events
{
    public MethodInfo info;
    public object Target;
    public int ParamCount;

    public void Trigger(params object[] objList)
    {
        info.Invoke(Target, objList);
    }
}
