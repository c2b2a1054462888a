/*
 * A pooled interval-timer system driven by real time. TimerInfo holds one timer's interval, tick
 * action, tick limit and pause bookkeeping, and setting its Enabled property adds it to or removes
 * it from TimerManager's running list. UpdateAllTimer must be called regularly from outside: it
 * fires each due timer, stops a timer when it reaches its tick limit and returns finished fast
 * timers to the pool. Pauses are tracked as accumulated paused seconds subtracted from the clock,
 * so a timer resumes on its schedule shifted by the time spent paused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TimerInfo
{
    protected float m_fInterval = 1.0f;//间隔时间  单位秒
    protected Action<Single, object[]> m_TimerTickAction;//时间到了执行触发的动作
    protected long m_nMaxTickCount = -1;//最大触发次数 -1表示一直持续
    protected float m_fStartTickTime = -1f;//开始触发时间
    protected float m_fLastTickTime = -1f;//上一次触发时间
    protected float m_fPausedTime = 0;//累计多少时间没有触发
    /// <summary>
    /// This is the real time at which the current pause began, and it is only meaningful while
    /// paused.
    /// </summary>
    protected float m_fLastPauseTime = -1;
    protected long m_nTickCount = 0;
    /// <summary>
    /// Only SetFastTimer turns this on, and Reset turns it back off.
    /// </summary>
    protected bool m_bAutoDestroy = false;
    /// <summary>
    /// AutoPauseOrContinueTimer pauses or resumes only timers with this flag set.
    /// </summary>
    protected bool m_bAutoPause = false;
    protected bool m_bChangeSceneDestroy = false;
    protected object[] m_ParaList = null;

    protected bool m_bEnabled = false;
    protected bool m_bPaused = false;
    public float Interval { get { return m_fInterval; } }
    public long MaxTickCount { get { return m_nMaxTickCount; } }
    public Action<Single, object[]> TimerTickAction { get { return m_TimerTickAction; } }
    public float StartTickTime { get { return m_fStartTickTime; } }
    public float LastTickTime { get { return m_fLastTickTime; } }
    public float PausedTime { get { return m_fPausedTime; } }
    public float LastPausedTime { get { return m_fLastPauseTime; } }
    public long TickCount { get { return m_nTickCount; } }
    public bool AutoDestroy { get { return m_bAutoDestroy; } }
    public bool AutoPause { get { return m_bAutoPause; } set { m_bAutoPause = value; } }
    public bool ChangeSceneDestroy { get { return m_bChangeSceneDestroy; } }
    public object[] ParaList { get { return m_ParaList; } }

    /// <summary>
    /// The setter does not write m_bEnabled itself. The manager sets it through TickStart and
    /// TickStop, so the getter reflects actual list membership.
    /// </summary>
    public bool Enabled
    {
        get
        {
            return m_bEnabled;
        }
        set
        {
            if (value)
            {
                TimerManager.Instance.StartTimer(this);
            }
            else
            {
                TimerManager.Instance.StopTimer(this);
            }
        }
    }

    public bool Paused
    {
        get
        {
            return m_bPaused;
        }
        set
        {
            // A value equal to the current one is ignored, so a repeated pause does not restart
            // the pause clock. For example, pausing at 10 s and resuming at 13 s adds 3 to
            // m_fPausedTime.
            if (m_bPaused != value)
            {
                if (value)
                {
                    m_fLastPauseTime = Time.realtimeSinceStartup;
                }
                else
                {
                    m_fPausedTime += Time.realtimeSinceStartup - m_fLastPauseTime;
                }
                m_bPaused = value;
            }
        }
    }

    public void Set(float interval, Action<Single, object[]> TickAction, long maxtickcount = -1, bool autopause = false, params object[] paralist)
    {
        // The interval is clamped to at least 1 ms, so a zero or negative value becomes 0.001 and
        // the timer still advances.
        m_fInterval = Mathf.Clamp(interval, 0.001f, float.MaxValue);
        m_TimerTickAction = TickAction;
        m_nMaxTickCount = maxtickcount;
        m_bAutoPause = autopause;
        m_ParaList = paralist;
    }

    public void Reset(float interval, Action<Single, object[]> TickAction, long maxtickcount = -1, bool autopause = false, params object[] paralist)
    {
        // Reset runs first because it disables the timer and clears its counters; Set then applies
        // the new values on top.
        Reset();
        Set(interval, TickAction, maxtickcount, autopause, paralist);
    }

    public void Reset()
    {
        Paused = false;
        Enabled = false;
        m_nTickCount = 0;
        // A start time of -1 makes the next TickStart record a fresh start.
        m_fStartTickTime = -1f;
        m_fLastPauseTime = -1;
        m_fPausedTime = 0;
        // A pooled timer may have been a fast timer; its next user's timer is not auto-destroyed.
        m_bAutoDestroy = false;
        m_bChangeSceneDestroy = false;
    }

    internal void Tick(float curtime)
    {
        m_nTickCount++;
        m_fLastTickTime = curtime;
    }

    internal void TickStart()
    {
        // Only the first start after a Reset records a start time. Re-enabling a stopped timer
        // keeps its original schedule and its pause total.
        if (m_fStartTickTime < 0)
        {
            m_fStartTickTime = Time.realtimeSinceStartup;
            m_fLastTickTime = m_fStartTickTime;
            // For a timer paused before it first starts, the pause is counted from now rather than
            // from the earlier pause.
            if (m_bPaused)
            {
                m_fLastPauseTime = Time.realtimeSinceStartup;
                m_fPausedTime = 0;
            }
        }
        m_bEnabled = true;
    }

    internal void TickStop()
    {
        m_bEnabled = false;
    }

    /// <summary>
    /// Marks the timer to be released to the pool when it reaches its tick limit. With
    /// bChangeSceneDestroy set, ChangeSceneCloseTimer also releases it.
    /// </summary>
    internal void SetFastTimer(bool bChangeSceneDestroy)
    {
        m_bAutoDestroy = true;
        m_bChangeSceneDestroy = bChangeSceneDestroy;
    }
}

public class TimerManager : Singleton<TimerManager>
{
    /// <summary>
    /// The pool is obtained when the manager is constructed, so ObjectManager must be usable by
    /// then.
    /// </summary>
    protected ClassObjectPool<TimerInfo> m_TimerPool = ObjectManager.Instance.GetOrCreateClassPool<TimerInfo>(50);
    protected List<TimerInfo> m_TimerList = new List<TimerInfo>();//记录世界上的计时器列表

    public TimerInfo CreateTimer()
    {
        var timer = TimerManager.Instance.m_TimerPool.Spawn();
        // Reset clears any state a recycled timer still carries from its previous use.
        timer.Reset();
        return timer;
    }

    public TimerInfo CreateTimer(float interval, Action<Single, object[]> TickAction, long maxtickcount = -1, bool autopause = false, params object[] paralist)
    {
        var timer = TimerManager.Instance.m_TimerPool.Spawn();
        timer.Reset(interval, TickAction, maxtickcount, autopause, paralist);
        return timer;
    }

    /// <summary>
    /// This stops, clears and recycles the timer. The caller must not keep using it, since the pool
    /// can hand it out again.
    /// </summary>
    public void ReleaseTimer(TimerInfo timer)
    {
        if (timer != null)
        {
            timer.Enabled = false;
            timer.Reset(1f, null, -1, false, null);
            m_TimerPool.Recycle(timer);
            timer = null;
        }
    }

    /// <summary>
    /// The timer is not returned, so a fast timer ends only at its tick limit or, with
    /// changescenedestroy, at a scene-change sweep. A limit of 0 is never matched, since the count
    /// is at least 1 when checked, so such a timer keeps running.
    /// </summary>
    public bool CreateFastTimer(float interval, Action<Single, object[]> TickAction, ulong maxtickcount, bool autopause, bool changescenedestroy, params object[] paralist)
    {
        TimerInfo timer = CreateTimer();
        timer.Set(interval, TickAction, (long)maxtickcount, autopause, paralist);
        timer.SetFastTimer(changescenedestroy);
        timer.Enabled = true;
        return true;
    }

    public bool Contains(TimerInfo timerinfo)
    {
        for (int i = 0; i < m_TimerList.Count; i++)
        {
            if (m_TimerList[i] == timerinfo)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A timer already in the list returns true without being restarted.
    /// </summary>
    protected internal bool StartTimer(TimerInfo timerinfo)
    {
        if (Contains(timerinfo))
        {
            return true;
        }
        if (timerinfo.Interval > 0)
        {
            timerinfo.TickStart();
            m_TimerList.Add(timerinfo);
            return true;
        }
        return false;
    }

    protected internal bool StopTimer(TimerInfo timerinfo)
    {
        if (!Contains(timerinfo))
        {
            return false;
        }
        m_TimerList.Remove(timerinfo);
        timerinfo.TickStop();
        return true;
    }

    /// <summary>
    /// 更新检测
    /// </summary>
    public void UpdateAllTimer()
    {
        if (null == m_TimerList)
        {
            return;
        }
        float curtime = Time.realtimeSinceStartup;
        // Timers run on realtimeSinceStartup, so their schedule is unaffected by Time.timeScale.
        for (int i = 0; i < m_TimerList.Count; ++i)
        {
            TimerInfo timer = m_TimerList[i];
            if (timer.Paused)
            {
                continue;
            }

            // end is the scheduled time of the last tick taken, and the next tick is due one
            // Interval later. For example, with start 100, Interval 2, 3 ticks taken and 1 s
            // paused, the tick fires once now - 1 >= 108, that is at 109. Only one tick fires per
            // call, so an overdue timer catches up over later calls.
            var end = timer.StartTickTime + timer.Interval * timer.TickCount;
            if ((curtime - timer.PausedTime) >= (end + timer.Interval))
            {
                try
                {
                    // The action receives the seconds since the last tick, less the time paused
                    // since then: the last tick is kept on the clock less the accumulated pause.
                    float interval = Time.realtimeSinceStartup - timer.LastTickTime - timer.PausedTime;
                    timer.Tick(Time.realtimeSinceStartup - timer.PausedTime);
                    if (timer.TimerTickAction != null)
                    {
                        timer.TimerTickAction(interval, timer.ParaList);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                finally
                {
                    // Checked even when the action threw, so the timer still stops at its count.
                    if (timer.TickCount == timer.MaxTickCount)
                    {
                        StopTimer(timer);
                        // The removal shifts the list back one, so the next timer is not skipped.
                        i--;
                        if (timer.AutoDestroy)
                        {
                            ReleaseTimer(timer);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// DeltaTime and CurrentTime use scaled game time from Time, unlike the timers themselves.
    /// </summary>
    public float DeltaTime
    {
        get
        {
            return Time.deltaTime;
        }
    }

    public float CurrentTime
    {
        get
        {
            return Time.time;
        }
    }

    public void ChangeSceneCloseTimer()
    {
        // The loop walks backward because ReleaseTimer removes entries from the list. Only fast
        // timers created with changescenedestroy are released.
        for (int i = m_TimerList.Count - 1; i >= 0; i--)
        {
            if (m_TimerList[i].AutoDestroy && m_TimerList[i].ChangeSceneDestroy)
            {
                ReleaseTimer(m_TimerList[i]);
            }
        }
    }

    public void AutoPauseOrContinueTimer(bool bPaused)
    {
        // Timers without AutoPause keep running. Repeating the same value changes nothing, because
        // Paused ignores unchanged values.
        for (int i = 0; i < m_TimerList.Count; i++)
        {
            if (m_TimerList[i].AutoPause)
            {
                m_TimerList[i].Paused = bPaused;
            }
        }
    }
}
