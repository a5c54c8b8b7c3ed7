/*
 * Base game state that keeps its state ID, logs on entry, hides every UI frame on exit and handles
 * server connect and disconnect. A first disconnect reconnects at once. A second disconnect before
 * a connection succeeds asks the user to confirm before retrying.
 */
using UnityEngine;

class BaseState : IState
{
    /// <summary>
    /// Set after an automatic reconnect has been attempted and cleared once a connection succeeds,
    /// so only the first drop in a row retries silently.
    /// </summary>
    private bool _hasReconnect;
    private StateID _stateID;

    public BaseState(StateID id)
    {
        _stateID = id;
    }

    public StateID ID
    {
        get
        {
            return _stateID;
        }
    }

    public virtual void Enter()
    {
        Logger.LogMsg("enter state, id=" + _stateID);
    }

    public virtual void Exit()
    {
        App.UI.DeActiveAll();
    }

    public virtual void Update()
    {
    }

    public virtual void LateUpdate()
    {
    }

    public virtual void OnGUI()
    {
    }

    public virtual void FixedUpdate()
    {
    }

    public virtual void OnConnected()
    {
        Logger.LogMsg("OnConnected called");
        // A non-empty AttachName is sent with true; otherwise the account Name is sent with false.
        if (string.IsNullOrEmpty(App.Prop.Account.AttachName))
        {
            App.RPC.Remote.playerReconnect(App.Prop.Account.Name, false);
        }
        else
        {
            App.RPC.Remote.playerReconnect(App.Prop.Account.AttachName, true);
        }
        _hasReconnect = false;
    }

    public virtual void OnDisConnected()
    {
        Logger.LogMsg("OnDisConnected called");
        App.UI.DeActive(FrameID.CONNECTING_FRAME);
        App.UI.DeActive(FrameID.SLOADING_FRAME);
        // A reconnect already failed, so the next retry waits for the user to confirm and then
        // shows the connecting frame.
        if (_hasReconnect)
        {
            MsgFrame.ActiveOK(TextConfig.dic[2502].value, delegate
            {
                App.RPC.ConnectServer(App.Prop.Account.ServerInfo.Addr, App.Prop.Account.ServerInfo.Port);
                App.UI.Active(FrameID.CONNECTING_FRAME);
            });
        }
        else
        {
            App.RPC.ConnectServer(App.Prop.Account.ServerInfo.Addr, App.Prop.Account.ServerInfo.Port);
            _hasReconnect = true;
        }
    }
}
