/*
 * Runs delayed and repeating callbacks driven by a per-frame time step. Each TimerEvent subclass
 * wraps an action run by TriggerEvent. A Timer counts elapsed time and fires its event once that
 * time passes the trigger length. TimerMgr ticks every timer, then applies queued removals, then
 * queued additions, which keeps the timer list unchanged while it is being enumerated.
 */
using System.Collections.Generic;

public class OnLongPressEvent : TimerEvent                             //计时器长按事件！
{
    System.Action m_CallbackEvent;

    public OnLongPressEvent(System.Action callback)
    {
        m_CallbackEvent = callback;
    }
    public override void TriggerEvent()
    {
        if (m_CallbackEvent != null)
        {
            m_CallbackEvent();
        }
        base.TriggerEvent();
    }
}

public class UIPoolEvent :TimerEvent
{
	System.Action m_CallbackEvent;

	public UIPoolEvent(System.Action callback)
	{
		m_CallbackEvent = callback;
	}
	public override void TriggerEvent()
	{
		if (m_CallbackEvent != null)
		{
			m_CallbackEvent();
		}
		base.TriggerEvent();
	}
};


public class EventPoolEvent :TimerEvent
{
	System.Action m_CallbackEvent;
	
	public EventPoolEvent(System.Action callback)
	{
		m_CallbackEvent = callback;
	}
	public override void TriggerEvent()
	{
		if (m_CallbackEvent != null)
		{
			m_CallbackEvent();
            // Cleared after one call, so the action runs once even on a Repeat timer.
            m_CallbackEvent = null;
		}
		base.TriggerEvent();
	}
} ;

public class NormalEvent:TimerEvent
{
    /// <summary>
    /// Shared instance: setting CallbackEvent here changes what every timer holding Ins will run.
    /// </summary>
    public static NormalEvent Ins = new NormalEvent();
    public System.Action CallbackEvent;
    
    public override void TriggerEvent()
    {
        if (CallbackEvent != null)
        {
            CallbackEvent();
        }
        base.TriggerEvent();
    }
}

public class OneParamEvent : TimerEvent
{
    public static OneParamEvent Ins=new OneParamEvent();

	public System.Action<object> CallbackEvent
	{ get; set; }

	public object Param
	{ get; set; }
	
	public override void TriggerEvent()
	{
        if (CallbackEvent != null)
		{
			CallbackEvent(Param);
            // Cleared as in EventPoolEvent, so Param is delivered once; the shared Ins must be
            // given a new callback before it can fire again.
            CallbackEvent = null;
		}
		base.TriggerEvent();
	}
}



public class TimerEvent              //计时器可触发的事件，主要回调用
{

    public virtual void TriggerEvent()//虚函数，方便的修改
    {
    }
}

public class Timer
{
    public Timer(TimerMgr mgr,TimerType type)
    {
        m_TimerMgr = mgr;
        m_TimerType = type;
    }

    public void Update(float dt)
    {
        if(m_Pause)
        {
            return;
        }
        // Elapsed is added after this check. With trigger 1.0 and dt 0.5, elapsed reads 0, 0.5,
        // 1.0 and 1.5; since 1.0 - 1.0 is not above 0.001, the event fires on the fourth update. A
        // Once timer then fires no more, because End clears the event.
        if (m_TimeSinceBegin  - m_TriggerTimeLength > 0.001f && m_TimerEvent!=null)
        {
            m_TimerEvent.TriggerEvent();
            switch (m_TimerType)
            {
                 case TimerType.Once:
                 {
                    End();
                      break;
                 }
                 case TimerType.Repeat:
                 {
                    m_TimeSinceBegin = 0;
                      break;
                 }
                // Any other type neither resets nor ends, so after the first firing the event runs
                // on every update.
                default:
                break;
        }
      }
        m_TimeSinceBegin += dt;
    }

    public void Begin(float triggerTimeLength, TimerEvent timerEvent)
    {
        m_TimeSinceBegin = 0;
        m_TriggerTimeLength = triggerTimeLength;
        m_TimerEvent = timerEvent;
    }

    void End()
    {
        m_TimeSinceBegin = 0;
        m_TriggerTimeLength = 0;
        m_TimerEvent = null;
        // Deferred, since End runs inside TimerMgr.Update's loop over the timer list.
        m_TimerMgr.RemoveTimerLater(this);
    }

    public void Pause()
    {
        m_Pause=true;
    }
    public void Resume()
    {
        m_Pause=false;
    }

    Dictionary<TimerEvent, float> m_TimerDic = new Dictionary<TimerEvent, float>();
    float m_TimeSinceBegin;
    float m_TriggerTimeLength;

    TimerEvent m_TimerEvent;

    TimerMgr m_TimerMgr;
    TimerType m_TimerType;

    bool m_Pause;
}

public class TimerMgr
{
    List<Timer> m_TimerList = new List<Timer>();
    List<Timer> m_TimerRemoveList = new List<Timer>();
    List<Timer> m_TimerAddList = new List<Timer>();

    public TimerMgr()
    {

    }

    public void Update(float dt)
    {
        // A timer added or removed directly during this loop would make the foreach throw, so
        // callbacks should use AddTimerLatter and RemoveTimerLater.
        foreach (Timer item in m_TimerList)
        {
            item.Update(dt);
        }

        foreach (Timer time in m_TimerRemoveList)
        {
            // RemoveTimerLater does not check the queue itself, so a timer can appear in it twice.
            if (m_TimerList.Contains(time))
            {
                m_TimerList.Remove(time);
            }
        }
        if (m_TimerRemoveList.Count > 0)
        {
            m_TimerRemoveList.Clear();
        }

        foreach (Timer item in m_TimerAddList)
        {                           //添加之前的list
            m_TimerList.Add(item);
        }
        if (m_TimerAddList.Count > 0)
        {
            m_TimerAddList.Clear();
        }
    }

    public Timer AddTimer(float triggerTimeLength, TimerEvent timerEvent,TimerType type)
    {
        Timer timer = new Timer(this,type);
        timer.Begin(triggerTimeLength, timerEvent);
        m_TimerList.Add(timer);
        return timer;
    }

    public Timer AddTimerLatter(float triggerTimeLength, TimerEvent timerEvent, TimerType type)
    {
        Timer timer = new Timer(this,type);
        timer.Begin(triggerTimeLength, timerEvent);   
        // Joins the list only at the end of the next Update, so its first tick comes one Update
        // later than with AddTimer.
        m_TimerAddList.Add(timer);
        return timer;
    }

    public void RemoveTimerImmediately(Timer item)
    {
        if (!m_TimerList.Contains(item))
        {
            return;
        }
        m_TimerList.Remove(item);
    }


    public void RemoveTimerLater(Timer item)           //计时器list移除，原理，添加到Remove list中
    {
        // Timers still waiting in the add queue are not in m_TimerList, so they are ignored here.
        if (!m_TimerList.Contains(item))
        {
            return;
        }

        m_TimerRemoveList.Add(item);
    }

    public void Pause(Timer item)
    {
        item.Pause();
    }

    public void Resume(Timer item)
    {
        item.Resume();
    }
}
