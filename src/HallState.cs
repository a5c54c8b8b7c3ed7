using System;
using System.Collections.Generic;

/// <summary>
/// 大厅状态. UIStack keeps the screens opened over the hall (top = last), so that going back or
/// leaving a battle shows them again.
/// </summary>
class HallState : BaseState
{
    private List<UIData> _uiStack = new List<UIData>();

    public HallState() : base(StateID.HALL_STATE) { }

    public List<UIData> UIStack
    {
        get { return _uiStack; }
    }

    public override void Enter()
    {
        base.Enter();
        App.UI.Active(FrameID.HALL_FRAME);
    }

    /// <summary>
    /// Entry after login or the first battle; heroes got meanwhile pop up over the hall.
    /// </summary>
    public static void EnterState()
    {
        App.State.SetActive(StateID.HALL_STATE);
        App.Prop.ShowAddNewHero();
    }

    public static void LeaveBattleToHall()
    {
        App.State.SetActive(StateID.HALL_STATE);
        ShowStackUIs();
    }

    /// <summary>
    /// Opens again what the stack shows: from the last full-screen entry (which closed everything
    /// below it when pushed, HallFrame.ActiveFrame) up to the top.
    /// </summary>
    public static void ShowStackUIs()
    {
        List<UIData> stack = (App.State.GetState(StateID.HALL_STATE) as HallState).UIStack;
        int start = Math.Max(0, stack.FindLastIndex(data => HallFrame.NeedDeActiveAll(data.ID)));
        for (int i = start; i < stack.Count; i++)
        {
            if (!App.UI.GetFrame(stack[i].ID).Actived)
            {
                App.UI.Active(stack[i]);
            }
        }
    }
}
