/*
 * References to the name popup's title, text field and close button.
 */
using UnityEngine;

public class PlayerNameFrameNGUI : MonoBehaviour
{
    public UILabel TitleLabel;
    public UIInput NameInput;
    public UIEventListener BtnCloseListener;
}
