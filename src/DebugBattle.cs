/*
 * An on-screen debug panel, drawn each frame with Unity's immediate-mode GUI, for starting and
 * inspecting battles. Start turns off enemy skill casting and auto-casting and sets a 1136x640
 * windowed resolution; OnGUI then draws inside a 200x400 area at (0,200). Its buttons start a PVE
 * battle from typed ids, start a battle with the same hero on both sides, replay the last recorded
 * battle, and print and empty two static logs of skill text. While a battle exists it also lists
 * the non-passive skills of the hero from GetOneHero as buttons that cast them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;

public class DebugBattle : MonoBehaviour {

	/// <summary>
	/// Public static so other code can append to them; the Log buttons print and then empty them.
	/// </summary>
	public static List<string> s_skillInfos = new List<string>();
	public static List<string> s_addSkillInfos = new List<string>();

	string m_pveIDStr = string.Empty;
	string m_heroIDStr = string.Empty;

	/// <summary>
	/// The toggles in OnGUI write these flags on every GUI pass.
	/// </summary>
	public static bool EnemyCanCastSkill = true;
	public static bool AutoCastSkill = true;

	void Start () {
		// These are forced off here whatever their initializers say, so the scene starts with
		// enemy casting and auto casting disabled.
		EnemyCanCastSkill = false;
		AutoCastSkill = false;
		Screen.SetResolution(BattleSysConf.ScreenWidth, BattleSysConf.ScreenHeight, false);
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnGUI()
	{
		GUILayout.BeginArea(new Rect(0, 200, 200, 400));
		GUILayout.BeginHorizontal ();
		GUILayout.Label ("PVE ID:");
		// TextField returns the edited text, and storing it back is what keeps typed input from
		// one frame to the next.
		m_pveIDStr = GUILayout.TextField (m_pveIDStr);
		GUILayout.EndHorizontal ();

		GUILayout.BeginHorizontal ();
		GUILayout.Label ("Hero ID:");
		m_heroIDStr = GUILayout.TextField (m_heroIDStr);
		GUILayout.EndHorizontal ();

		if(GUILayout.Button("Enter PVE Battle"))
		{
			try
			{
				// Empty or non-numeric text throws here and is logged by the catch, so the rest of
				// the panel still draws.
				int pveid = int.Parse(m_pveIDStr);
				int heroid = int.Parse(m_heroIDStr);
				List<HeroProp> bformations = new List<HeroProp>();
				HeroProp info = new HeroProp(heroid);
				// A fixed UID is given to the test hero.
				info.SetUID(1545456L);
				bformations.Add(info);

				// An unknown PVE id is logged by the catch below, so the area still ends.
				if (PVEConfig.dic.ContainsKey(pveid) == false)
				{
					throw new ArgumentException("unknown PVE id " + pveid);
				}
				BattleSceneMgr.LoadBattleMap(PVEConfig.dic[pveid].sceneId, 1);
				// If the activated state is not a BattleState, the as cast gives null and the next
				// call throws into the catch.
				BattleState state = App.State.SetActive(StateID.BATTLE_STATE) as BattleState;
				state.StartBattle(pveid, bformations);
			}
			catch (Exception e)
			{
				Logger.LogException(e);
			}
		}

		if(GUILayout.Button("Enter PVP Battle"))
		{
			try
			{
				int heroid = int.Parse(m_heroIDStr);
				List<HeroProp> attackFormations = new List<HeroProp>();
				// Only the attacking copy gets a UID; the defending side is a second HeroProp with
				// the same hero id and no UID set.
				HeroProp dHero = new HeroProp(heroid);
				dHero.SetUID(1545456L);
				attackFormations.Add(dHero);
				
				List<HeroProp> defenceFormations = new List<HeroProp>();
				defenceFormations.Add(new HeroProp(heroid));

				BattleState state = App.State.SetActive(StateID.BATTLE_STATE) as BattleState;
				state.StartBattle(attackFormations, defenceFormations, "bbg_darkforest_bridge", BattleType.PVE);
			}
			catch (Exception e)
			{
				Logger.LogException(e);
			}
		}

		GUILayout.BeginHorizontal ();
		// Toggle returns the current value, so this writes the static flag on every GUI pass, not
		// only when clicked.
		EnemyCanCastSkill = GUILayout.Toggle(EnemyCanCastSkill, "Enemy cast SKill:");
		GUILayout.EndHorizontal ();

		GUILayout.BeginHorizontal ();
		AutoCastSkill = GUILayout.Toggle(AutoCastSkill, "AutoCastSkill:");
		GUILayout.EndHorizontal ();

		if(GUILayout.Button("Replay"))
		{
			// Null when the active state is not a battle; then the replay data is loaded and
			// played directly.
			var battleState = App.State.ActivedState as BattleState;
			if(battleState != null)
			{
				// The running battle is left, as a state change leaves it, before the last
				// recorded data is loaded and played back.
				App.State.SetActive(StateID.BATTLE_STATE);
			}
			Queue<PlayBackEntityBase> replayData = App.Playback.GetLastReplayData();
			// The recorded queue is handed over with InitData before Play is called.
			App.Playback.InitData(replayData);
			App.Playback.Play(PlayBackMgr.Mode.Replay);
		}

		if ( GUILayout.Button("Log Skill"))
		{
			StringBuilder sb = new StringBuilder();
			foreach(string info in s_skillInfos)
			{
				sb.Append( info + "\n");
			}
			Debug.LogError(sb.ToString());
			// Cleared after printing, so each press shows only the entries added since the
			// previous press.
			s_skillInfos.Clear();
		}

		if ( GUILayout.Button("Log add Skill"))
		{
			StringBuilder sb = new StringBuilder();
			foreach(string info in s_addSkillInfos)
			{
				sb.Append( info + "\n");
			}
			Debug.LogError(sb.ToString());
			s_addSkillInfos.Clear();
		}

		// This try keeps an exception from the skill list from skipping EndArea below.
		try
		{
			if(BattleApp.aBattle != null)
			{
				BevUnit bu = BattleApp.aBattle.GetOneHero();
				if(bu != null)
				{
					GUILayout.Label ("Skill IDs:");
					foreach (UnitSkill skill in bu.aSkills)
					{
						// Passive skills get no button.
						if(skill.aSkillConf.skillType == (int)SkillType.PassivitySkill)
						{
							continue;
						}
						
						if ( GUILayout.Button(skill.aSkillConf.name))
						{
							// Active skills go through the battle's TriggerActiveSkill with the
							// hero's unit prop and a null second argument; any other non-passive
							// type is cast directly through BattleApp.aSkillTime.
							if(skill.aSkillConf.skillType == (int)SkillType.ActiveSkill)
							{
								BattleApp.aBattle.TriggerActiveSkill(bu.aUnitAttribute.aUnitProp, null);
							}
							else
							{
								BattleApp.aSkillTime.Cast(skill);
							}
						}
					}
				}
			}
			
		}
		catch (Exception e)
		{
			Logger.LogException(e);
		}

		// Must pair with the BeginArea at the top; the try blocks above stop their exceptions
		// before they can skip this call.
		GUILayout.EndArea ();
	}
}
