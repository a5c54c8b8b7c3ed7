using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Battle overlay drawn with tk2d: a life bar over each unit, shown for a while after its HP
/// changes, and the floating texts (damage, heal, EP, coins, labels).
/// </summary>
class tk2dBattleFrame
{
    const float LIFE_BAR_TIME = 2f;
    Dictionary<BevUnit, LifeStruct> m_LifeStructs = new Dictionary<BevUnit, LifeStruct>();

    /// <summary>
    /// Once per wave, after its units are created. The bars are the wave's last resource, so this
    /// also makes the one WaveResLoaded that BattleMgr counts beyond the units' figures.
    /// </summary>
    public void InitLifeBar()
    {
        foreach (var unit in BattleApp.aBattle.aBevUnitList)
        {
            CreateLifeBar(unit);
        }
        BattleApp.aBattle.WaveResLoaded();
    }

    public void CreateLifeBar(BevUnit unit)
    {
        GameObject obj = new GameObject("LifeBar");
        obj.transform.parent = BattleApp.aBattleApp.transform;
        LifeBar lifeBar = obj.AddComponent<LifeBar>();
        lifeBar.Red = CreateBarSprite(obj, "Red");
        lifeBar.Green = CreateBarSprite(obj, "Green");
        obj.SetActive(false);

        LifeStruct life = new LifeStruct();
        life.LifeBar = lifeBar;
        life.CurLifeValue = (float)unit.aUnitAttribute.aUnitProp.CurHP;
        life.PreLifeValue = life.CurLifeValue;
        m_LifeStructs[unit] = life;
    }

    tk2dSprite CreateBarSprite(GameObject parent, string name)
    {
        GameObject obj = new GameObject(name);
        obj.transform.parent = parent.transform;
        obj.transform.localPosition = Vector3.zero;
        return obj.AddComponent<tk2dSprite>();
    }

    /// <summary>
    /// preHp is the HP before the change: the red part falls from it to the current HP.
    /// </summary>
    public void ShowLifeBar(BevUnit unit, float preHp)
    {
        LifeStruct life;
        if (!m_LifeStructs.TryGetValue(unit, out life))
        {
            return;
        }
        life.PreLifeValue = Mathf.Max(life.PreLifeValue, preHp);
        life.CurLifeValue = (float)unit.aUnitAttribute.aUnitProp.CurHP;
        life.TimeLength = LIFE_BAR_TIME;
        life.Visable = true;
        life.LifeBar.gameObject.SetActive(true);
        UpdateLifeBar(unit, life);
    }

    public void UpdateEx()
    {
        foreach (var item in m_LifeStructs)
        {
            LifeStruct life = item.Value;
            if (!life.Visable)
            {
                continue;
            }
            life.TimeLength -= Time.deltaTime;
            if (life.TimeLength <= 0)
            {
                life.Visable = false;
                life.PreLifeValue = life.CurLifeValue;
                life.LifeBar.gameObject.SetActive(false);
                continue;
            }
            // The red part catches up with the green one within about half a second.
            life.PreLifeValue = Mathf.Max(life.CurLifeValue, life.PreLifeValue - item.Key.aUnitAttribute.aMaxHp * 2f * Time.deltaTime);
            UpdateLifeBar(item.Key, life);
        }
    }

    void UpdateLifeBar(BevUnit unit, LifeStruct life)
    {
        float maxHp = unit.aUnitAttribute.aMaxHp;
        life.LifeBar.Green.scale = new Vector3(Mathf.Clamp(life.CurLifeValue / maxHp, 0, 1), 1, 1);
        life.LifeBar.Red.scale = new Vector3(Mathf.Clamp(life.PreLifeValue / maxHp, 0, 1), 1, 1);
        life.LifeBar.transform.position = GetTextPos(unit, AnchorType.Top);
    }

    public void DestroyLifeBar()
    {
        foreach (var life in m_LifeStructs.Values)
        {
            Object.Destroy(life.LifeBar.gameObject);
        }
        m_LifeStructs.Clear();
    }

    public void DeInit()
    {
        DestroyLifeBar();
    }

    public void Destroy()
    {
        DestroyLifeBar();
    }

    /// <summary>
    /// Damage (texIdx 0) and heal (1) numbers; a critical one is shown larger. texIdx and the
    /// language pick the font, which has no art here.
    /// </summary>
    public void ShowText(BevUnit unit, string text, int texIdx, Vector3 scale, bool isCrt)
    {
        CreateText(GetTextPos(unit, AnchorType.Top), text, isCrt ? scale * 1.5f : scale);
    }

    public void ShowText(BevUnit unit, string text, int texIdx, Vector3 scale, LanguageType lang = LanguageType.Chinese)
    {
        CreateText(GetTextPos(unit, AnchorType.Top), text, scale);
    }

    public void ShowText(Vector3 pos, string text, int texIdx, Vector3 scale, LanguageType lang)
    {
        CreateText(pos, text, scale);
    }

    public void ShowTextEp(BevUnit unit, string text, int texIdx, Vector3 scale)
    {
        CreateText(GetTextPos(unit, AnchorType.Mid), text, scale);
    }

    Vector3 GetTextPos(BevUnit unit, AnchorType anchor)
    {
        Vector3 pos = unit.aPostion + (Vector3)OtherUtil.GetUnitAnchorOffset(unit, (int)anchor);
        pos.z = LayerMgr.GetLayer(LayerMgr.TK_MAIN_SKILL, unit.aY);
        return pos;
    }

    /// <summary>
    /// TextAni grows, lifts, fades and destroys the text.
    /// </summary>
    void CreateText(Vector3 pos, string text, Vector3 scale)
    {
        GameObject obj = new GameObject("JumpText");
        obj.layer = LayerMgr.TK_MAIN_SKILL;
        obj.transform.parent = BattleApp.aBattleApp.transform;
        obj.transform.position = pos;
        obj.AddComponent<tk2dTextMesh>().text = text;
        obj.AddComponent<TextAni>().Scale = scale;
    }
}
