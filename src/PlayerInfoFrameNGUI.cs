/*
 * Public widget references for a player info popup: head icon, name, level, account and exp
 * labels, and close, rename, gift key, icon and sound buttons.
 */
using UnityEngine;

public class PlayerInfoFrameNGUI : MonoBehaviour
{
    public GameObject MainObj;
    public UITexture HeadIconTexture;
    public UILabel LabNameLabel;
    public UILabel LabLevelLabel;
    public UILabel LabLvMaxLabel;
    public UILabel LabAccountLabel;
    public UILabel LabExpLabel;
    public UIEventListener BtnCloseListener;
    public UIEventListener BtnChangeNameListener;
    public UIEventListener BtnGiftKeyListener;
    public UIEventListener BtnChangeIconListener;
    public UIEventListener BtnSoundListener;
}
