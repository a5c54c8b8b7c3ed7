using UnityEngine;

/// <summary>
/// Item tooltip shown while an item icon is held: Show(conf) on press, Show(null) on release.
/// </summary>
class EquipToolTip
{
    private static EquipToolTip _instance = new EquipToolTip();

    public static EquipToolTip Instance { get { return _instance; } }

    public void Show(ItemConfig conf)
    {
        if (conf == null)
        {
            App.UI.HideTooltip();
            return;
        }
        App.UI.ShowTooltip(conf.name + "\n" + conf.desc.Replace("\\n", "\n"), Vector3.zero);
    }
}
