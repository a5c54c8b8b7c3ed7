using System;
using UnityEngine;

/// <summary>
/// A screen: a plain object registered in UIMgr by FrameID, whose view (FrameObj) is loaded on its
/// first activation and freed by Release.
/// </summary>
class BaseFrame
{
    private FrameID _id;
    private string _name;
    private GameObject _frameObj;
    private bool _actived;
    private bool _inited;
    private UIData _uiData;

    /// <summary>
    /// Set by Refresh overrides that defer their work; RealRefresh runs once on the next Update.
    /// </summary>
    protected bool _needFresh;
    /// <summary>
    /// Set by popups once they cover the screen.
    /// </summary>
    protected bool _disableViewports;

    public BaseFrame(FrameID id, string name)
    {
        _id = id;
        _name = name;
        _uiData = new UIData(id);
    }

    public FrameID ID { get { return _id; } }

    /// <summary>
    /// Name of the view under Resources (UIMgr.VIEW_PATH + Name).
    /// </summary>
    public string Name { get { return _name; } }

    public GameObject FrameObj
    {
        get { return _frameObj; }
        set { _frameObj = value; }
    }

    public bool Actived { get { return _actived; } }

    public bool Inited { get { return _inited; } }

    #region Frame

    public virtual void Init()
    {
        _inited = true;
    }

    public virtual void DeInit()
    {
        _inited = false;
    }

    public virtual void Active()
    {
        _actived = true;
        if (_frameObj)
        {
            _frameObj.SetActive(true);
        }
        Refresh();
    }

    public virtual void DeActive()
    {
        _actived = false;
        _disableViewports = false;
        if (_frameObj)
        {
            _frameObj.SetActive(false);
        }
    }

    public virtual void Refresh()
    {
    }

    protected virtual void RealRefresh()
    {
    }

    public virtual void Update()
    {
        if (_needFresh)
        {
            _needFresh = false;
            RealRefresh();
        }
    }

    public virtual void LateUpdate()
    {
    }

    /// <summary>
    /// Back button of the hub: closes the frame and lets the stack pop it.
    /// </summary>
    public virtual bool OnBack()
    {
        DeActive();
        return true;
    }

    #endregion

    /// <summary>
    /// Frees the view; the next activation loads and inits it again.
    /// </summary>
    public void Release()
    {
        DeInit();
        if (_frameObj)
        {
            GameObject.Destroy(_frameObj);
        }
        _frameObj = null;
    }

    public void ResetUIData(UIData data)
    {
        _uiData = data;
    }

    public UIData GetUIData()
    {
        return _uiData;
    }

    /// <summary>
    /// Pops the object in (show) or shrinks it away, then calls onDone with it. A null object calls
    /// back at once.
    /// </summary>
    protected void ScaleObj(GameObject go, bool show, Action<GameObject> onDone)
    {
        if (go == null)
        {
            if (onDone != null)
            {
                onDone(go);
            }
            return;
        }
        iTween.Stop(go);
        itweenCompleteScript complete = go.GetComponent<itweenCompleteScript>();
        if (complete == null)
        {
            complete = go.AddComponent<itweenCompleteScript>();
        }
        complete.onTweenCompleted = onDone;
        if (show)
        {
            go.transform.localScale = Vector3.zero;
        }
        iTween.ScaleTo(go, iTween.Hash("time", 0.2,
            "scale", show ? Vector3.one : Vector3.zero,
            "easetype", show ? iTween.EaseType.easeOutBack : iTween.EaseType.easeInBack,
            "oncomplete", "oncomplete"));
    }
}
