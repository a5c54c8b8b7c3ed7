/*
 * Binds a chest slot's widgets. Setting IsBack writes one shared local rotation to the root, the
 * item icon and the chest, so all three turn together.
 */
using UnityEngine;

public class BattleChestScript:MonoBehaviour
{
    /// <summary>
    /// 动画boject
    /// </summary>
    public GameObject AnimObj;
    /// <summary>
    /// 宝箱Object
    /// </summary>
    public GameObject ChestObj;
    /// <summary>
    /// itemIcon
    /// </summary>
    public ItemIconScript ItemIcon;

    public UIEventListener Listener;

    /// <summary>
    /// Starts false, but no rotation is applied until IsBack is first set.
    /// </summary>
    private bool _isBack=false;

    public bool IsBack
    {
        get { return _isBack; }
        set
        {
            // ItemIcon and ChestObj must be assigned before this setter runs.
            _isBack = value;
            this.transform.localRotation = new Quaternion(0, value ? 0.5f : 0, 0, 0);
            ItemIcon.transform.localRotation = new Quaternion(0, value ? 0.5f : 0, 0, 0);
            ChestObj.transform.localRotation = new Quaternion(0, value ? 0.5f : 0, 0, 0);
        }
    }
}
