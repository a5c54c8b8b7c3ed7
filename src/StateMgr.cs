/*
 * Keeps one BaseState per StateID and forwards Unity's per-frame calls and connection events to
 * whichever state SetActive last chose. Init must run first: it registers the six states and the
 * four RPC handler sets. Until SetActive is called, every forwarding method does nothing, because
 * no state is active.
 */
using System.Collections.Generic;

/// <summary>
/// Holds one state object per StateID; per-frame and connection calls go to the active state only.
/// </summary>
class StateMgr
{
    /// <summary>
    /// Keyed by each state's own ID; registering a second state with the same ID replaces the
    /// first.
    /// </summary>
    private Dictionary<StateID, BaseState> _states = new Dictionary<StateID, BaseState>();
    private BaseState _activedState;

    public BaseState ActivedState
    {
        get { return _activedState; }
    }

    public void Init()
    {
        Register(new UpgradeState());
        Register(new BootState());
        Register(new LoginState());
        Register(new HallState());
        Register(new BattleState());
        Register(new BattlePreLoadState());
        RPCHandlers.Register();
        HallRPCHandlers.Register();
        BattleRPCHandlers.Register();
        CampRPCHandlers.Register();
    }

    public void DeInit()
    {
        if (_activedState != null)
        {
            _activedState.Exit();
            _activedState = null;
        }
    }

    private void Register(BaseState state)
    {
        _states[state.ID] = state;
    }

    public BaseState GetState(StateID id)
    {
        BaseState state;
        // An unregistered id leaves state at its default, so null is returned instead of an
        // exception.
        _states.TryGetValue(id, out state);
        return state;
    }

    /// <summary>
    /// Exits the old state, then enters the new one.
    /// </summary>
    public BaseState SetActive(StateID id)
    {
        if (_activedState != null)
        {
            _activedState.Exit();
        }
        // Unlike GetState, the indexer throws KeyNotFoundException for an unregistered id, and by
        // then the old state has already exited.
        _activedState = _states[id];
        _activedState.Enter();
        return _activedState;
    }

    public void Update()
    {
        if (_activedState != null) _activedState.Update();
    }

    public void FixedUpdate()
    {
        if (_activedState != null) _activedState.FixedUpdate();
    }

    public void LateUpdate()
    {
        if (_activedState != null) _activedState.LateUpdate();
    }

    public void OnGUI()
    {
        if (_activedState != null) _activedState.OnGUI();
    }

    public void OnConnected()
    {
        if (_activedState != null) _activedState.OnConnected();
    }

    public void OnDisConnected()
    {
        if (_activedState != null) _activedState.OnDisConnected();
    }
}
