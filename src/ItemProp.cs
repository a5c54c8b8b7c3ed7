using System;
using UnityEngine;
using UnityFramework.Resource;
using UnityFramework.Runtime;

/// <summary>
/// A stack of one item, plus static helpers that draw an item onto an ItemIconScript.
/// </summary>
class ItemProp
{
    #region enum ItemType
    /// <summary>
    /// Values of ItemConfig.type.
    /// </summary>
    public enum ItemType
    {
        EQUIP = 1,
        STONE = 2,
        SCROLL = 3,
        CONSUME = 4,
    }
    #endregion

    private int _id;

    public ItemProp(int itemID, int count)
    {
        _id = itemID;
        Count = count;
    }

    public int ID { get { return _id; } }
    public int Count { get; set; }
    public ItemConfig Conf { get { return ItemConfig.dic.ContainsKey(_id) ? ItemConfig.dic[_id] : null; } }

    #region 界面函数
    public static void RefreshUI(ItemIconScript iconScript, ItemProp prop)
    {
        RefreshUI(iconScript, prop.Conf);
        iconScript.Count.text = prop.Count.ToString();
    }

    /// <summary>
    /// Shows the item's icon with hint and selection hidden; a null config hides the icon.
    /// </summary>
    public static void RefreshUI(ItemIconScript iconScript, ItemConfig conf)
    {
        NGUITools.SetActive(iconScript.Icon.gameObject, conf != null);
        if (iconScript.Hint != null)
            NGUITools.SetActive(iconScript.Hint.gameObject, false);
        if (iconScript.Select != null)
            NGUITools.SetActive(iconScript.Select.gameObject, false);
        if (conf != null && !string.IsNullOrEmpty(conf.icon))
        {
            UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, conf.icon + ".bundle"), delegate (Texture tex)
            {
                if (iconScript.Icon)
                {
                    iconScript.Icon.material = UFRuntime.GetMaterial(tex, Shader.Find("Unlit/Transparent Colored"));
                }
            });
        }
    }

    public static void ShowCount(ItemIconScript iconScript, bool show)
    {
        NGUITools.SetActive(iconScript.Count.gameObject, show);
        if (iconScript.CountBG != null)
            NGUITools.SetActive(iconScript.CountBG.gameObject, show);
    }

    public static void ShowCount(int count, ItemIconScript iconScript, bool show)
    {
        iconScript.Count.text = count.ToString();
        ShowCount(iconScript, show);
    }

    /// <summary>
    /// Shows the hint mark on an equipment that an owned hero's grade takes and the hero does not wear yet.
    /// </summary>
    public static void ShowEquipHint(ItemIconScript iconScript, ItemProp prop)
    {
        bool show = false;
        if (prop.Conf != null && prop.Conf.type == (int)ItemType.EQUIP)
        {
            foreach (HeroProp hero in App.Prop.Heros)
            {
                if (hero.GradeConf != null && Array.IndexOf(hero.GradeConf.equipIDs, prop.ID) >= 0 && !hero.EquipDic.ContainsKey(prop.ID))
                {
                    show = true;
                    break;
                }
            }
        }
        NGUITools.SetActive(iconScript.Hint.gameObject, show);
        if (show)
        {
            iconScript.Hint.spriteName = "zhuangbei_jia_2";
        }
    }
    #endregion
}
