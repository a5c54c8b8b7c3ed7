/*
 * Defines the abstract stat model for a battle unit, with static helpers that draw unit icons.
 * Subclasses supply property values, skills and identity through the abstract members, and Combat
 * turns them into a power score weighted by PropTypes and SkillConfig entries. The RefreshUI
 * overloads, RefresUIWithHp and the Show helpers toggle widgets on a HeroIconScript and load
 * portrait textures asynchronously. UnitPropAttr snapshots the stats from POW to CRT_MAG_GROW so
 * two units can be diffed.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityFramework;
using UnityFramework.Runtime;
using UnityFramework.Resource;

abstract class UnitProp
{
	/// <summary>
	/// Values are keys into PropTypes.dic, and Combat and UnitPropAttr iterate 1 to CRT_MAG_GROW,
	/// so renumbering affects both.
	/// </summary>
	public enum PropDef : int
	{
		POW			= 1,	// 力量POW（影响物攻和**血）
		INT			= 2,	// 智力INT（影响魔攻和**蓝）
		AGI			= 3,	// 敏捷AGI（影响物攻物防和出手频率）

		HP_MAX		= 4,	// 生命上限HP_MAX
		ATK_PHY		= 5,	// 物理攻击
		ATK_MAG		= 6,	// 魔法攻击
		DEF_PHY		= 7,	// 物理防御
		DEF_MAG		= 8,	// 魔法防御
		CRT_PHY		= 9,	// 物理暴击概率（扣除目标足智CRT_PHY后）
		CRT_MAG		= 10,	// 魔法暴击概率（扣除目标足智CRT_MAG后）
		HP_RES		= 11,	//	生命回复HP_RES（%）
		EP_RES		= 12,	// 能量回复EP_RES（体力值）
		DOG			= 13,	// 闪避DOG（物法通用）
		NEG_PHY		= 14,	// 物理伤害减免NEG_PHY
		NEG_MAG		= 15,	// 魔法伤害减免NEG_MAG
		VAM			= 16,	// 吸血（物法通用，吸血=其他来源回血量+自己的物理和魔法攻击*VAM）
		HP_HEAL		= 17,	// 生命治疗加成
		EP_HEAL		= 18,	// 技能能量消耗减免EP_HEAL

		POW_GROW		= 19,	// 力量POW 成长值
		INT_GROW		= 20,	// 智力INT 成长值
		AGI_GROW		= 21,	// 敏捷AGI 成长值
		HP_MAX_GROW		= 22,	// 生命上限HP_MAX 成长值
		ATK_PHY_GROW	= 23,	// 物理攻击 成长值
		ATK_MAG_GROW	= 24,	// 魔法攻击 成长值
		DEF_PHY_GROW	= 25,	// 物理防御 成长值
		DEF_MAG_GROW	= 26,	// 魔法防御 成长值
		CRT_PHY_GROW	= 27,	// 物理暴击概率 成长值
		CRT_MAG_GROW	= 28,	// 魔法暴击概率 成长值

		CUR_HP		= 29,
		CUR_EP		= 30,
		CUR_ATK_NOR	= 31,
		CUR_ATK_SKILL = 32,
		CUR_ATK_HEAL = 33,
		CUR_ATK_SPD	= 34,
		CUR_VAM_SKILL = 35,
		
		SKILL_COMBAT	= 36, // 技能战力系数，无实际意义，存放技能战力系数
		DOT			= 37,	// 持续伤害（buff）
		HOT			= 38,	// 持续治疗（buff）
		SUFFER_HURT	= 39,	// 周期HP变化（buff）
		HURT_LEAK_ENERGY = 40,	// 周期EP变化（buff）
		ADD_SPEED_MOVE	= 41,	// 加速（buff）
	}

	/// <summary>
	/// Indexed by Grade - 1, with grades 0 or below using the first; the ten entries cover grades 1
	/// to 10.
	/// </summary>
	static string[] GRADE_BORDS = new string[] {
		"hero_white", "hero_green", "hero_green_1",
		"hero_blue", "hero_blue_1", "hero_blue_2",
		"hero_purple", "hero_purple_1", "hero_purple_2", "hero_purple_3"
	};

	public static double MAX_EP	{ get { return BattleInitConfig.arr[0].maxEP; } }
	public virtual int Level	{ get; set; }	// 等级
	public virtual int Exp		{ get; set; }	// 经验
	public virtual int Grade	{ get; set; }	// 品质
	public virtual int Star		{ get; set; }	// 星级
	public virtual bool Dead	{ get; set; }	// 是否死亡
	public virtual int Combat	{
		get {
			// Sums each stat from 1 through CRT_MAG_GROW times its combatParam; stats without a
			// PropTypes entry count 0.
			double combat = 0;
			for (int i = 1; i <= (int)PropDef.CRT_MAG_GROW; ++i) {
				double param = PropTypes.dic.ContainsKey(i) ? PropTypes.dic[i].combatParam : 0;
				combat += GetProp((PropDef)i) * param;
			}
			
			// Unlike the loop, this needs a SKILL_COMBAT entry, and SkillConfig must hold
			// MainSkill even when its level is 0.
			double paramSkill = PropTypes.dic[(int)PropDef.SKILL_COMBAT].combatParam;
			int skillLv = GetSkillLv(MainSkill);
			SkillConfig tabSkill = SkillConfig.dic[MainSkill];
			// Each learned skill adds paramSkill * (level + lvHeroLimit): 2, 3 and 10 add 26;
			// unlearned skills add nothing.
			if ( skillLv > 0 ){
				combat += (paramSkill * (skillLv + tabSkill.lvHeroLimit));
			}
			
			foreach ( int skill in OtherSkill ) {
				skillLv = GetSkillLv(skill);
				tabSkill = SkillConfig.dic[skill];
				if ( skillLv > 0 ) {
					combat += (paramSkill * (skillLv + tabSkill.lvHeroLimit));
				}
			}
			
			// The cast drops the fraction.
			return (int)combat;
		}
	}

	public virtual double CurHP	{ get; set; }	// 当前HP
	public virtual double CurEP	{ get; set; }	// 当前EP

	public abstract long UID		{ get; }
	public abstract int ID			{ get; }		// 配置ID
	public abstract int FigureID	{ get; }		// 战斗ID
	public abstract string Name		{ get; }		// 名称
	public abstract string Icon		{ get; }		// 图标
	public abstract string Desc		{ get; }		// 描述

	public abstract int PropType	{ get; }		// 属性分类，0-力量，1-智力，2-敏捷
	public abstract int RowType		{ get; }		// 位置分类，0-前线，1-后线

	public abstract int MainSkill	{ get; }		// 主技能
	public abstract int[] OtherSkill{ get; }		// 其它技能

	public abstract double GetProp(PropDef pt);

	public abstract int GetSkillLv(int skillID);

	public abstract UnitProp Clone();

	public virtual void OnBattleDead(Vector3 tk2dPos) {}

	#region 界面函数
	/// <summary>
	/// Same as the overload below with a non-gray portrait.
	/// </summary>
	public static void RefreshUI(HeroIconScript iconScript, UnitProp prop)
	{
		RefreshUI(iconScript, prop, false);
	}

	/// <summary>
	/// Resets the icon to a plain portrait: the HP/EP bars, death mark, hint and selection are
	/// hidden. A hero shows its level; a null prop or an ID of 0 or below hides the portrait, stars,
	/// border and background and shows no level.
	/// </summary>
	public static void RefreshUI(HeroIconScript iconScript, UnitProp prop, bool gray)
	{
		// HpBar, EpBar, Death and Select are optional here; Icon, StarGrid, BGEx, Bord, BG, Hint
		// and Level must be set.
		if (iconScript.HpBar != null)
			NGUITools.SetActive(iconScript.HpBar.gameObject, false);
		if (iconScript.EpBar != null)
			NGUITools.SetActive(iconScript.EpBar.gameObject, false);
		if (iconScript.Death != null)
			NGUITools.SetActive(iconScript.Death, false);
		NGUITools.SetActive(iconScript.Icon.gameObject, prop != null && prop.ID > 0);
		NGUITools.SetActive(iconScript.StarGrid.gameObject, prop != null && prop.ID > 0);
		NGUITools.SetActive(iconScript.BGEx.gameObject, false);
		iconScript.Bord.gameObject.SetActive(prop != null && prop.ID > 0);
		iconScript.BG.gameObject.SetActive(prop != null && prop.ID > 0);
		ShowHint(iconScript, false, false);
		ShowSelect(iconScript, false);
		
		if ( prop != null && prop.ID > 0 ) {
			for ( int i = 0; i < 5; ++i ) {
				// Shows the first Star of five slots; Star 5 or more shows all five.
				NGUITools.SetActive(iconScript.Stars[i].gameObject, i < prop.Star);
			}
			// Makes the grid re-lay out the active stars.
			iconScript.StarGrid.repositionNow = true;
			ShowLv(iconScript, true);
			iconScript.Level.text = "[b4dcf0]" + prop.Level.ToString();
			// Levels at or above the player's hero cap show Max instead of the number.
			if (prop.Level >= App.Prop.Player.HeroMaxLv){
				iconScript.Level.text = "[ff6700]Max";
			}
			iconScript.Bord.spriteName = GRADE_BORDS[System.Math.Max(0, prop.Grade - 1)];
			if (!string.IsNullOrEmpty(prop.Icon)){
				// The texture arrives later; the callback rechecks Icon because the widget may be
				// destroyed by then, and gray picks the grayscale shader.
				UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, prop.Icon + ".bundle"), delegate (Texture tex) {
					if (iconScript.Icon)
					{
						iconScript.Icon.material = UFRuntime.GetMaterial(tex, Shader.Find(gray ? "Custom/GrayedMask" : "Unlit/Transparent Colored"));
					}
				});
			}
		}
		else {
			ShowLv(iconScript, false);
		}
	}

	/// <summary>
	/// Camp view for a HeroProp: when CampHP is above 0 it fills the HP and EP bars from the camp
	/// rates, otherwise it shows the death mark and a gray portrait. The level has no cap check,
	/// and Bord and BG visibility is left unchanged.
	/// </summary>
	public static void RefresUIWithHp(HeroIconScript iconScript, HeroProp prop)
	{
		NGUITools.SetActive(iconScript.Icon.gameObject, prop != null && prop.ID > 0);
		NGUITools.SetActive(iconScript.StarGrid.gameObject, prop != null && prop.ID > 0);
		NGUITools.SetActive(iconScript.BGEx.gameObject, false);
		ShowHint(iconScript, false, false);
		ShowSelect(iconScript, false);
		
		if ( prop != null && prop.ID > 0 ) {
			for ( int i = 0; i < 5; ++i ) {
				NGUITools.SetActive(iconScript.Stars[i].gameObject, i < prop.Star);
			}
			iconScript.StarGrid.repositionNow = true;
			ShowLv(iconScript, true);
			iconScript.Level.text = prop.Level.ToString();
			iconScript.Bord.spriteName = GRADE_BORDS[System.Math.Max(0, prop.Grade - 1)];
			bool hp = prop.CampHP > 0;
			// Here HpBar, EpBar and Death must be set, as they aren't null-checked.
			NGUITools.SetActive(iconScript.HpBar.gameObject, hp);
			NGUITools.SetActive(iconScript.EpBar.gameObject, hp);
			NGUITools.SetActive(iconScript.Death, !hp);
			if (hp){
				iconScript.HpBar.sliderValue = (float)prop.CampHPRate;
				iconScript.EpBar.sliderValue = (float)prop.CampEPRate;
			}
			bool gray = !hp;
			if (!string.IsNullOrEmpty(prop.Icon)){
				UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, prop.Icon + ".bundle"), delegate (Texture tex) {
					if (iconScript.Icon)
					{
						iconScript.Icon.material = UFRuntime.GetMaterial(tex, Shader.Find(gray ? "Custom/GrayedMask" : "Unlit/Transparent Colored"));
					}
				});
			}
		}
		else {
			iconScript.Bord.spriteName = GRADE_BORDS[0];
			ShowLv(iconScript, false);
		}
	}
	
	public static void RefreshUI(HeroIconScript iconScript, int figureID)
	{
		// The indexer runs before the null checks, so figureID must be present.
		FigureUnitConfig figure = FigureUnitConfig.dic[figureID];
		
		if (iconScript.HpBar != null)
			NGUITools.SetActive(iconScript.HpBar.gameObject, false);
		if (iconScript.EpBar != null)
			NGUITools.SetActive(iconScript.EpBar.gameObject, false);
		if (iconScript.Death != null)
			NGUITools.SetActive(iconScript.Death, false);
		NGUITools.SetActive(iconScript.Icon.gameObject, figure != null);
		NGUITools.SetActive(iconScript.StarGrid.gameObject, figure != null);
		NGUITools.SetActive(iconScript.BGEx.gameObject, false);
		ShowHint(iconScript, false, false);
		ShowSelect(iconScript, false);
		ShowLv(iconScript, false);
		// Overrides the StarGrid setting above, so this overload shows no stars.
		ShowStars(iconScript, false);
		
		iconScript.Bord.spriteName = GRADE_BORDS[0];
		if (figure != null && !string.IsNullOrEmpty(figure.icon)) {
			UFResource.ReqTexture(ResPathManager.GetResPath(ResPathManager.TexturePath, figure.icon + ".bundle"), delegate (Texture tex){
				if (iconScript.Icon)
				{
					iconScript.Icon.material = UFRuntime.GetMaterial(tex, Shader.Find("Unlit/Transparent Colored"));
				}
			});
		}
	}
	
	public static void ShowLv(HeroIconScript iconScript, bool show)
	{
		// Toggles the label's parent, hiding everything under it together.
		NGUITools.SetActive(iconScript.Level.transform.parent.gameObject, show);
	}
	
	public static void ShowStars(HeroIconScript iconScript, bool show)
	{
		NGUITools.SetActive(iconScript.StarGrid.gameObject, show);
	}
	
	public static void ShowHint(HeroIconScript iconScript, bool show, bool lvRequired)
	{
		NGUITools.SetActive(iconScript.Hint.gameObject, show);
		if (show) {
			// When hidden, the sprite is left unchanged.
			iconScript.Hint.spriteName = lvRequired ? "zhuangbei_jia_1" : "zhuangbei_jia_2";
		}
	}
	
	public static void ShowSelect(HeroIconScript iconScript, bool show)
	{
		if (iconScript.Select != null)
			NGUITools.SetActive(iconScript.Select.gameObject, show);
		// Selection also tints the portrait through its color, apart from the grayscale shader.
		iconScript.Icon.color = show ? Color.gray : Color.white;
	}

	public static void ShowEpBar(HeroIconScript iconScript, bool show)
	{
		if (iconScript.EpBar != null)
			NGUITools.SetActive(iconScript.EpBar.gameObject, show);
	}

	public static void SetIconGray(HeroIconScript iconScript, bool gray)
	{
		// Does nothing until a texture is loaded, and rebuilds the material only when the shader
		// name differs.
		if (iconScript.Icon.mainTexture)
		{
			string shaderName = gray ? "Custom/GrayedMask" : "Unlit/Transparent Colored";
			if (iconScript.Icon.shader.name != shaderName)
			{
				iconScript.Icon.material = UFRuntime.GetMaterial(iconScript.Icon.mainTexture, Shader.Find(shaderName));
			}
		}
	}

	public static string GetPropStr(PropDef pt, double value, double valueEx)
	{
		// Growth stats from HP_MAX_GROW to CRT_MAG_GROW get one decimal and their own label color;
		// others round to whole numbers. The bonus appears only when valueEx is above 0:
		// ATK_PHY_GROW with 12.34 and 0 gives 12.3 and no bonus.
		switch (pt)
		{
		case PropDef.HP_MAX_GROW:
		case PropDef.ATK_PHY_GROW:
		case PropDef.ATK_MAG_GROW:
		case PropDef.DEF_PHY_GROW:
		case PropDef.DEF_MAG_GROW:
		case PropDef.CRT_PHY_GROW:
		case PropDef.CRT_MAG_GROW:
			return "[ff4605]" + PropTypes.dic[(int)pt].desc + ": [-][f0dcbe]" +
			value.ToString("F1") + "[-]" +
			(valueEx > 0 ? " [a0e119]+" + valueEx.ToString("F1") + "[-]" : string.Empty);
		default:
			return "[d2aa64]" + PropTypes.dic[(int)pt].desc + ": [-][f0dcbe]" +
			value.ToString("F0") + "[-]" +
			(valueEx > 0 ? " [a0e119]+" + valueEx.ToString("F0") + "[-]" : string.Empty);
		}
	}

	public static bool ShowDecimal(PropDef pt)
	{
		// Matches GetPropStr's one-decimal cases; POW_GROW, INT_GROW and AGI_GROW fall to the
		// default.
		switch (pt)
		{
		case PropDef.HP_MAX_GROW:
		case PropDef.ATK_PHY_GROW:
		case PropDef.ATK_MAG_GROW:
		case PropDef.DEF_PHY_GROW:
		case PropDef.DEF_MAG_GROW:
		case PropDef.CRT_PHY_GROW:
		case PropDef.CRT_MAG_GROW:
			return true;
		default:
			return false;
		}
	}
	#endregion
}

/// <summary>
/// Copies a unit's stats at construction, so later changes to the unit don't show here.
/// </summary>
class UnitPropAttr
{
	Dictionary<UnitProp.PropDef, double> _attrs = new Dictionary<UnitProp.PropDef, double>();
	public UnitPropAttr(UnitProp unit)
	{
		for (int i = (int)UnitProp.PropDef.POW; i <= (int)UnitProp.PropDef.CRT_MAG_GROW; ++i)
		{
			_attrs.Add((UnitProp.PropDef)i, unit.GetProp((UnitProp.PropDef)i));
		}
	}
	
	public double GetProp(UnitProp.PropDef pt)
	{
		// Stats outside POW to CRT_MAG_GROW read as 0.
		return _attrs.ContainsKey(pt) ? _attrs[pt] : 0;
	}

	public static Dictionary<UnitProp.PropDef, double> CompareAttrs(UnitProp oldUnit, UnitProp newUnit)
	{
		return CompareAttrs(new UnitPropAttr(oldUnit), new UnitPropAttr(newUnit));
	}
	
	public static Dictionary<UnitProp.PropDef, double> CompareAttrs(UnitPropAttr oldAttr, UnitPropAttr newAttr)
	{
		// Holds new minus old for each stat that changed by more than 1e-7; identical units give
		// an empty dictionary. Old ATK_PHY 100 and new 120 gives ATK_PHY 20.
		Dictionary<UnitProp.PropDef, double> ret = new Dictionary<UnitProp.PropDef, double>();
		for (int i = (int)UnitProp.PropDef.POW; i <= (int)UnitProp.PropDef.CRT_MAG_GROW; ++i)
		{
			UnitProp.PropDef pt = (UnitProp.PropDef)i;
			double oldVal = oldAttr.GetProp(pt);
			double newVal = newAttr.GetProp(pt);
			if (Math.Abs(oldVal - newVal) > 1e-7)
				ret.Add(pt, newVal - oldVal);
		}
		return ret;
	}
}
