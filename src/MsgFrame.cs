/*
 * Serves as the shared message box. The static ActiveOK, ActiveYesNo and ActiveFrame store the
 * text, type, button label and callbacks on the one MsgFrame registered with App.UI, then show it.
 * Refresh displays either the single OK button or the Yes and No pair, and Init binds those
 * buttons to the stored callbacks. A newer call overwrites the fields of an open box, so only the
 * latest callbacks fire.
 */
using UnityEngine;

class MsgFrame : BaseFrame
{
    public delegate void MsgEvent();

    public enum MsgType
    {
        MSG_OK, MSG_YESNO
    }

    private string _desc, _yesText;
    private MsgType _msgType;

    /// <summary>
    /// When false, confirming runs the callback but leaves the box open; the No button closes it
    /// either way.
    /// </summary>
    private bool _deActiveOnOK = true;

    /// <summary>
    /// Either callback may be null and is then skipped.
    /// </summary>
    private MsgEvent _onOK, _onCancel;

    public MsgFrame() :
        base(FrameID.MSG_FRAME, "MsgFrame")
    {

    }

    MsgFrameNGUI Script { get { return FrameObj ? FrameObj.GetComponent<MsgFrameNGUI>() : null; } }

    public override void Active()
    {        
        base.Active();

        ScaleObj(Script ? Script.BtnOkListener.transform.parent.gameObject : null, true, null);
    }

    public override void DeActive()
    {
        ScaleObj(Script ? Script.BtnOkListener.transform.parent.gameObject : null, false, go =>
            {
                base.DeActive();
            });
    }

    /// <summary>
    /// Treats an iTween component on the OK button's parent as a running scale animation.
    /// </summary>
    public bool InScaleAnim()
    {
        if (Script)
        {
            if (
                Script.BtnOkListener.transform.parent.gameObject.GetComponent<iTween>() != null)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    public void ClearScaleAnim()
    {
        iTween.Stop(Script.BtnOkListener.transform.parent.gameObject);
    }

    public static MsgFrame ActiveOK(string desc, MsgEvent onOK)
    {
        return ActiveFrame(desc, MsgType.MSG_OK, onOK, null);
    }

    public static MsgFrame ActiveYesNo(string desc, MsgEvent onYes, MsgEvent onCancel)
    {
        return ActiveFrame(desc, MsgType.MSG_YESNO, onYes, onCancel);
    }

    public static MsgFrame ActiveFrame(string desc, MsgType msgType, MsgEvent onOK, MsgEvent onCancel, string yesText = null, bool deActiveOnOK = true)
    {
        MsgFrame frame = App.UI.GetFrame(FrameID.MSG_FRAME) as MsgFrame;
        if (frame != null)
        {
            // Turns the two-character sequence backslash-n into a real line break; desc must not
            // be null.
            frame._desc = desc.Replace("\\n", "\n");
            frame._msgType = msgType;
            frame._onOK = onOK;
            frame._onCancel = onCancel;
            frame._yesText = yesText;
            frame._deActiveOnOK = deActiveOnOK;
            // A running scale animation is stopped and the scale-in restarts through Active,
            // directly if already active; without one, an open box only redraws its text and
            // buttons.
            if (frame.InScaleAnim())
            {
                frame.ClearScaleAnim();
                if (frame.Actived)
                {
                    frame.Active();
                }
                else
                {
                    App.UI.Active(FrameID.MSG_FRAME);
                }
            }
            else
            {
                if (frame.Actived)
                {
                    frame.Refresh();
                }
                else
                {
                    App.UI.Active(FrameID.MSG_FRAME);
                }
            }     
        }
        return frame;
    }
    public override void Init()
    {
        base.Init();
        if (Script != null)
        {
            Script.BtnOkListener.onClick = (GameObject go) =>
            {
                // OK and Yes behave the same way, and the box starts closing before the callback
                // runs.
                if (_deActiveOnOK) DeActive();
                if (_onOK != null) _onOK();
            };
            Script.BtnYesListener.onClick = (GameObject go) =>
            {
                if (_deActiveOnOK) DeActive();
                if (_onOK != null) _onOK();
            };
            Script.BtnNoListener.onClick = (GameObject go) =>
            {
                DeActive();
                if (_onCancel != null) _onCancel();
            }; 
        }
    }

    public override void Refresh()
    {
        base.Refresh();

        if (Script != null)
        {
            Script.LabDescLabel.text = _desc;
            // Only the buttons for the current type are active: OK alone, or Yes with No.
            NGUITools.SetActive(Script.BtnOkListener.gameObject, _msgType == MsgType.MSG_OK);
            NGUITools.SetActive(Script.BtnYesListener.gameObject, _msgType == MsgType.MSG_YESNO);
            NGUITools.SetActive(Script.BtnNoListener.gameObject, _msgType == MsgType.MSG_YESNO);

            UILabel label = (_msgType == MsgType.MSG_OK ? Script.BtnOkListener : Script.BtnYesListener).GetComponentInChildren<UILabel>();
            // The visible confirm button shows yesText, or entry 2511 when none was given.
            label.text = string.IsNullOrEmpty(_yesText) ? TextConfig.dic[2511].value : _yesText;
        }
    }
}
