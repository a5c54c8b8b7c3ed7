/*
 * Tutorial enums: ActionType names player actions and EventType names game events; their first
 * members, None and Default, are 0.
 */
namespace tutorial
{
	public enum ActionType
	{
		None,
		ClickButton,
		EndStory,
		ClickAnyPlace,
	}

	public enum EventType
	{
		Default,
		NextWave,
		HeroSkillActive,
		HeroCanEquip,
		HeroCanGradeUP,
		MissionFinish,
		PrevioutTutorialFinish,
		BattleStart,
		BattleEnd,
		WaveStart,
		HeroCanCall,
		EquipCanEnhance,
		FBEnable,
		HeroCanStarUP,
		ValidEquipForHero
	}
}
