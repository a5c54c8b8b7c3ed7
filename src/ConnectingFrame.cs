/*
 * Binds the connecting frame's ID to its prefab name and exposes its NGUI script.
 */
using UnityEngine;

internal class ConnectingFrame : BaseFrame
{
    public ConnectingFrame() : base(FrameID.CONNECTING_FRAME, "ConnectingFrame")
    {
    }

    private ConnectingFrameNGUI Script
    {
        get { return FrameObj ? FrameObj.GetComponent<ConnectingFrameNGUI>() : null; }
    }
}
