/// <summary>
/// Starts the first-battle manager on entry if needed, and once everything is loaded hides all
/// frames and switches to the battle state with demo battle 1.
/// </summary>
class BattlePreLoadState : BaseState
{
	public BattlePreLoadState() : base(StateID.BATTLE_PRE_LOAD_STATE) { }
	public override void Enter()
	{
		base.Enter();
		if (!App.FirstBattleMgr.IsStart())
		{
			App.FirstBattleMgr.Start();
		}
	}

	public override void Exit()
	{
		base.Exit();
	}

	public override void Update()
	{
		base.Update();
		if (App.FirstBattleMgr.IsAllLoaded())
		{
			App.UI.DeActiveAll();

			BattleState state = App.State.SetActive(StateID.BATTLE_STATE) as BattleState;
			state.StartBattle(1);
		}
	}
}
