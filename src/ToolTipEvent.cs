/*
 * Forwards NGUI's tooltip and press messages to one delegate, so a press sends true and a release
 * sends false, the same signal a hover tooltip gives.
 */
using UnityEngine;

public class ToolTipEvent : MonoBehaviour
{
    public delegate void ToolTipDelegate(bool show);

    public ToolTipDelegate onToolTip;

    void OnTooltip(bool show)
    {
        if(onToolTip != null) onToolTip(show);
    }
    void OnPress(bool isPressed)
    {
        if (onToolTip != null) onToolTip(isPressed);
    }
}
