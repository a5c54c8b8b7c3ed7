/*
 * Owns every UI frame and the shared NGUIRoot found in the scene. Init must run before any other
 * call: it finds the root and registers all frames. Update and LateUpdate drive only frames that
 * are currently active, and Update also counts down the floating error message. The root's icon
 * templates back the Ins and Replace helpers, while the message methods toggle the error, tooltip
 * and hint objects under the root.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one frame per FrameID. A frame's view is loaded from Resources (VIEW_PATH + frame name)
/// under the UI root on its first activation, then the frame is inited once.
/// </summary>
class UIMgr
{
    public const string VIEW_PATH = "UI/";
    /// <summary>
    /// Name of the scene object carrying NGUIRoot.
    /// </summary>
    public const string ROOT_NAME = "UIRoot";
    /// <summary>
    /// Seconds the floating error text stays up; each new message restarts the count.
    /// </summary>
    private const float ERROR_MSG_TIME = 2f;

    private Dictionary<FrameID, BaseFrame> _frames = new Dictionary<FrameID, BaseFrame>();
    private NGUIRoot _root;
    /// <summary>
    /// Remaining seconds of the error text; 0 or less means no countdown is running.
    /// </summary>
    private float _errorMsgTime;

    public NGUIRoot Root { get { return _root; } }

    /// <summary>
    /// Object the tutorial hint points at.
    /// </summary>
    public GameObject HintDest { get; set; }

    public void Init()
    {
        // If no object named UIRoot exists, Find returns null and this line throws; every later
        // root access depends on it.
        _root = GameObject.Find(ROOT_NAME).GetComponent<NGUIRoot>();

        Regist(new LoginFrame());
        Regist(new ConnectingFrame());
        Regist(new MsgFrame());
        Regist(new HallFrame());
        Regist(new PlayerInfoFrame());
        Regist(new MakeCoinFrame());
        Regist(new StageHintFrame());
        Regist(new BattleWinFrame());
        Regist(new BuyHintFrame());
        Regist(new CampHintFrame());
        Regist(new ComposeHintFrame());
        Regist(new MopUpHintFrame());
        Regist(new BattleFrame());
        Regist(new StageInfoFrame());
        Regist(new TeamFrame());
        Regist(new ShopFrame());
        Regist(new TaskFrame());
        Regist(new HeroBagFrame());
        Regist(new LevelUpFrame());
        Regist(new PlayerNameFrame());
        Regist(new SelectHeroFrame());
        // Screens opened by the hub that have no behaviour of their own.
        Regist(new BaseFrame(FrameID.ARENA_FRAME, "ArenaFrame"));
        Regist(new BaseFrame(FrameID.EMAIL_FRAME, "EmailFrame"));
        Regist(new BaseFrame(FrameID.EQUIP_ENHANCE_FRAME, "EquipEnhanceFrame"));
        Regist(new BaseFrame(FrameID.EQUIP_EXIBITION_FRAME, "EquipExibitionFrame"));
        Regist(new ItemBagFrame());
        Regist(new RechargeFrame());
        Regist(new BaseFrame(FrameID.SLOADING_FRAME, "SLoadingFrame"));
        Regist(new SignFrame());
        Regist(new BaseFrame(FrameID.TREASURE_FRAME, "TreasureFrame"));
    }

    public void DeInit()
    {
        foreach (BaseFrame frame in _frames.Values)
        {
            // Only frames that report Inited are released; frames never opened are skipped.
            if (frame.Inited)
            {
                frame.Release();
            }
        }
    }

    void Regist(BaseFrame frame)
    {
        // Dictionary.Add throws on a repeated FrameID, so each ID can be registered only once.
        _frames.Add(frame.ID, frame);
    }

    public void Update()
    {
        foreach (BaseFrame frame in _frames.Values)
        {
            if (frame.Actived)
            {
                frame.Update();
            }
        }
        // Example: ErrorMsg sets 2; at 60 fps the value drops to 0 or below after about 120 frames
        // and the text hides. After that the value stays non-positive, so this branch is skipped
        // until the next message.
        if (_errorMsgTime > 0)
        {
            _errorMsgTime -= Time.deltaTime;
            if (_errorMsgTime <= 0)
            {
                _root.ErrorMsg.SetActive(false);
            }
        }
    }

    public void LateUpdate()
    {
        foreach (BaseFrame frame in _frames.Values)
        {
            if (frame.Actived)
            {
                frame.LateUpdate();
            }
        }
    }

    #region frames

    public BaseFrame GetFrame(FrameID id)
    {
        BaseFrame frame;
        _frames.TryGetValue(id, out frame);
        return frame;
    }

    public BaseFrame GetActivedFrame(FrameID id)
    {
        BaseFrame frame = GetFrame(id);
        // Returns the frame only while it is active, so callers get null for both unknown and
        // hidden frames.
        return frame != null && frame.Actived ? frame : null;
    }

    public void Active(FrameID id)
    {
        // An unregistered id gives null here, and the next line throws.
        BaseFrame frame = GetFrame(id);
        // Only a frame not yet inited gets its view built and Init called; otherwise it is just
        // activated.
        if (!frame.Inited)
        {
            // A missing view leaves FrameObj null; every frame guards its view script for that.
            GameObject view = Resources.Load(VIEW_PATH + frame.Name, typeof(Object)) as GameObject;
            if (view)
            {
                GameObject go = GameObject.Instantiate(view) as GameObject;
                go.name = frame.Name;
                // Parented to the root and reset to zero position and unit scale, so the view sits
                // at the root's origin whatever the prefab stored.
                go.transform.parent = _root.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                frame.FrameObj = go;
            }
            frame.Init();
        }
        frame.Active();
    }

    public void Active(UIData data)
    {
        // The data is handed over before activation, so it is in place when the frame activates;
        // an unknown ID throws here.
        GetFrame(data.ID).ResetUIData(data);
        Active(data.ID);
    }

    public void DeActive(FrameID id)
    {
        BaseFrame frame = GetActivedFrame(id);
        if (frame != null)
        {
            frame.DeActive();
        }
    }

    public void DeActiveAll(params FrameID[] except)
    {
        foreach (BaseFrame frame in _frames.Values)
        {
            // Frames whose ID is in except stay active; called with no arguments, it deactivates
            // every active frame.
            if (frame.Actived && System.Array.IndexOf(except, frame.ID) < 0)
            {
                frame.DeActive();
            }
        }
    }

    #endregion

    #region icons

    public GameObject InsItemIconTmp(Transform parent, int layer)
    {
        return InsTmp(_root.ItemIconTmp.gameObject, parent, layer);
    }

    public GameObject InsHeroIconTmp(Transform parent, int layer)
    {
        return InsTmp(_root.HeroIconTmp.gameObject, parent, layer);
    }

    /// <summary>
    /// Puts a copy of the common item icon in place of a view's placeholder icon.
    /// </summary>
    public ItemIconScript ReplaceItemIcon(ItemIconScript old)
    {
        return ReplaceTmp(_root.ItemIconTmp.gameObject, old.gameObject).GetComponent<ItemIconScript>();
    }

    public HeroIconScript ReplaceHeroIcon(HeroIconScript old)
    {
        return ReplaceTmp(_root.HeroIconTmp.gameObject, old.gameObject).GetComponent<HeroIconScript>();
    }

    GameObject InsTmp(GameObject tmp, Transform parent, int layer)
    {
        GameObject go = GameObject.Instantiate(tmp) as GameObject;
        go.name = tmp.name;
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        // The copy takes the given layer on all its children and is shown even if the template was
        // hidden.
        NGUITools.SetLayer(go, layer);
        NGUITools.SetActive(go, true);
        return go;
    }

    GameObject ReplaceTmp(GameObject tmp, GameObject old)
    {
        // The copy inherits old's parent, layer, name, local position, scale and active flag, so
        // it takes over the placeholder's slot. The placeholder is then destroyed, which Unity
        // carries out at the end of the frame.
        GameObject go = InsTmp(tmp, old.transform.parent, old.layer);
        go.name = old.name;
        go.transform.localPosition = old.transform.localPosition;
        go.transform.localScale = old.transform.localScale;
        NGUITools.SetActive(go, old.activeSelf);
        GameObject.Destroy(old);
        return go;
    }

    #endregion

    #region messages

    /// <summary>
    /// Floating error text, hidden after ERROR_MSG_TIME seconds.
    /// </summary>
    public void ErrorMsg(string msg)
    {
        _root.ErrorMsg.SetActive(true);
        _root.ErrorMsg.GetComponentInChildren<UILabel>().text = msg;
        // A second message within two seconds replaces the text and stays the full two seconds
        // from its own call.
        _errorMsgTime = ERROR_MSG_TIME;
    }

    public void ShowTooltip(string text, Vector3 pos)
    {
        _root.Tooltip.SetActive(true);
        _root.Tooltip.transform.localPosition = pos;
        _root.Tooltip.GetComponentInChildren<UILabel>().text = text;
    }

    public void HideTooltip()
    {
        _root.Tooltip.SetActive(false);
    }

    /// <summary>
    /// Hides the tutorial hint; clearDest also forgets what it pointed at.
    /// </summary>
    public void HideHint(bool clearDest)
    {
        _root.HintObj.SetActive(false);
        if (clearDest)
        {
            HintDest = null;
        }
    }

    #endregion
}
