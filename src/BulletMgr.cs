/*
 * Keeps active bullets in one list, ticked backwards so a bullet may remove itself while updating.
 * New bullets are refused once the current wave has ended. Wave-end and unit-death handlers remove
 * and destroy bullets chosen by config flags at once, with no queue. Init must run before use.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
class BulletMgr
{
    List<BaseBullet> m_BulletList;
    public BulletMgr()
    {

    }

    public void Init()
    {
        m_BulletList = new List<BaseBullet>();
    }

    public void AddBullet(BaseBullet bullet)
    {
        if (BattleApp.aBattle.aOneWaveEnd)
        {
            return;
        }
        // A duplicate bullet is rejected with an error log.
        if (m_BulletList.Contains(bullet))
        {
            Debug.LogError("the m_SkillBuffBufferList aready contain the skill " + bullet);
            return;
        }
        m_BulletList.Add(bullet);
    }

    public void RemoveBullet(BaseBullet bullet)
    {
        // Removing a bullet not in the list only logs a warning.
        if (!m_BulletList.Contains(bullet))
        {
            Debug.LogWarning("the m_SkillBuffBufferList not contain the skill " + bullet);
            return;
        }
        m_BulletList.Remove(bullet);
    }

    public void Trigger()
    {
        // Backwards, because a bullet's update may remove it from this list.
        for (int i = m_BulletList.Count - 1; i >= 0; --i)
        {
            m_BulletList[i].UpdateEx();
        }
    }

    public void Pause()
    {
        foreach (var item in m_BulletList)
        {
            item.Pause();
        }
    }

    public void Resume()
    {
        foreach (var item in m_BulletList)
        {
            item.Resume();
        }
    }

    public void Update()
    {
        // Backwards, because a bullet's update may remove it from this list.
        for (int i = m_BulletList.Count - 1; i >= 0; --i)
        {
            m_BulletList[i].UpdateEx();
        }
    }

    public void Clear()
    {
        foreach (var item in m_BulletList)
        {
            item.Destroy();
        }
        m_BulletList.Clear();
    }

    /// <summary>
    /// Flagged bullets are collected first and removed afterwards, since changing a List inside its
    /// own foreach throws.
    /// </summary>
    public void ClearAtOneWaveEnd()
    {
        List<BaseBullet> removeBullets = new List<BaseBullet>();
        foreach (var item in m_BulletList)
        {
            if (item.aBulletConf.destroyBullet)
            {
                removeBullets.Add(item);
            }
        }
        foreach (var item in removeBullets)
        {
            m_BulletList.Remove(item);
            item.Destroy();
        }

        removeBullets.Clear();

    }

    /// <summary>
    /// Destroys only bullets fired by the dead unit whose config sets desBulletInUnitDead; the rest
    /// keep flying.
    /// </summary>
    public void SomeOneUnitDead(BevUnit unit)
    {
        List<BaseBullet> removeBullets = new List<BaseBullet>();
        foreach (var item in m_BulletList)
        {
            if (!item.aBulletConf.desBulletInUnitDead)
                continue;
            if (item.aImpUnitSkill.aUnitSkill.aSkillOwner == unit)
            {
                removeBullets.Add(item);
            }
        }
        foreach (var item in removeBullets)
        {
            m_BulletList.Remove(item);
            item.Destroy();
        }

        removeBullets.Clear();
    }

    /// <summary>
    /// Linear search for a bullet holding the given entity.
    /// </summary>
    public bool ContainEntity(Entity entity)
    {
        foreach (var item in m_BulletList)
        {
            if (item.aEntity == entity)
            {
                return true;
            }
        }
        return false;
    }

}
