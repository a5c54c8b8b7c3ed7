/*
 * Holds live hit objects so they can be paused, resumed or destroyed together, with Clear
 * destroying each one before emptying the list.
 */
using System.Collections.Generic;
using UnityEngine;

class BeHitMgr
{

    List<BeHit> m_BeHitList = new List<BeHit>();
    public BeHitMgr()
    {

    }

    public void AddHit(BeHit hit)
    {
        m_BeHitList.Add(hit);
    }

    /// <summary>
    /// Only drops the hit from the list; it is not destroyed here.
    /// </summary>
    public void Remove(BeHit hit)
    {
        m_BeHitList.Remove(hit);
    }

    public void Clear()
    {
        foreach (var item in m_BeHitList)
        {
            item.Destroy();
        }
        m_BeHitList.Clear();
    }

    public void Pause()
    {
        foreach (var item in m_BeHitList)
        {
            item.Pause();
        }
    }

    public void Resume()
    {
        foreach (var item in m_BeHitList)
        {
            item.Resume();
        }
    }
}
