/*
 * Gathers the arena main screen's widgets into one component, so other code can bind click
 * handlers and write labels without searching the hierarchy. The arrays start with five defender
 * slots and three challenger slots. Unity's serialized inspector values replace these defaults
 * when the component loads, so the scene sets the real lengths.
 */
using UnityEngine;

internal class ArenaFrameNGUI : MonoBehaviour
{
    public GameObject HerosObj;
    public UIGrid HerosGrid;
    public UILabel DFightingCountLabel;  // 防守战斗力
    public UIEventListener BtnSetListener;

    public UIEventListener BtnManualListener;
    public UIEventListener BtnRankingListener;
    public UIEventListener BtnBattleRecordListener;
    public UIEventListener BtnAwardListener;

    public UILabel MyRankLabel; // 我的排名

    public UIEventListener ChallengeCountListener;  // 挑战剩余次数listener
    public UILabel ChallengeCountLabel;  // 挑战剩余次数
    public UILabel ResetCostLabel;  // 重置消耗
    public UILabel ChallengeTimeLabel; // 挑战剩余时间
    
    public UIEventListener[] DefMembersListener = new UIEventListener[5]; 
    public HeroIconScript[] DefMembersScript = new HeroIconScript[5];

    public UIEventListener BtnChangeListener;
    
    public GameObject PlayersObj;
    public UIGrid PlayersGrid;
    public PlayerChallengeNGUI[] PlayerChallengeScript = new PlayerChallengeNGUI[3]; 
}
