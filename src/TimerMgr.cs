/*
 * Named timers driven by this component's Update (scaled time). AddTimer calls back once after
 * delay seconds; AddTimerRepeat calls back every interval seconds, the first time one interval
 * after it is added. Adding a key that is already running replaces its timer. Destroy may be
 * called at any time, also from inside a timer's own callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TimerMgr : MonoBehaviour
{
    public static TimerMgr Instance;

    class Timer
    {
        public float interval;
        public float left;
        public bool repeat;
        public Action callback;
    }

    private Dictionary<string, Timer> m_Timers = new Dictionary<string, Timer>();
    private List<KeyValuePair<string, Timer>> m_Running = new List<KeyValuePair<string, Timer>>();

    void Awake()
    {
        Instance = this;
    }

    public void AddTimer(string key, float delay, Action callback)
    {
        Add(key, delay, false, callback);
    }

    public void AddTimerRepeat(string key, float interval, Action callback)
    {
        Add(key, interval, true, callback);
    }

    void Add(string key, float interval, bool repeat, Action callback)
    {
        Timer timer = new Timer();
        timer.interval = interval;
        timer.left = interval;
        timer.repeat = repeat;
        timer.callback = callback;
        m_Timers[key] = timer;
    }

    public void Destroy(string key)
    {
        m_Timers.Remove(key);
    }

    public bool IsRunning(string key)
    {
        return m_Timers.ContainsKey(key);
    }

    void Update()
    {
        float dt = Time.deltaTime;
        m_Running.Clear();
        m_Running.AddRange(m_Timers);
        foreach (var pair in m_Running)
        {
            Timer timer;
            // Skips timers destroyed or replaced by an earlier callback in this frame.
            if (!m_Timers.TryGetValue(pair.Key, out timer) || timer != pair.Value)
                continue;
            timer.left -= dt;
            if (timer.left > 0)
                continue;
            if (timer.repeat)
                timer.left += timer.interval;
            else
                m_Timers.Remove(pair.Key);
            if (timer.callback != null)
                timer.callback();
        }
    }
}
