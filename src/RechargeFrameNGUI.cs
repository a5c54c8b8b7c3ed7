using UnityEngine;

public class RechargeFrameNGUI : MonoBehaviour
{
    /// <summary>
    /// Entry template, cloned beside itself once per gold store row.
    /// </summary>
    public RechargeScript RechargeTmpScript;
}
