/*
 * NGUI widget references for the camp hint: back button and mask, opened and unopened parts, hero
 * grid, play button and gold label.
 */
using UnityEngine;

public class CampHintFrameNGUI : MonoBehaviour
{
    public UIEventListener BtnBackListener;
    public UIEventListener MaskListener;
    public GameObject OpenObj;
    public UILabel LabNameLabel;
    public UIGrid HerosGrid;
    public UITexture PlayerIconTexture;
    public UIEventListener BtnPlayListener;
    public GameObject UnOpenObj;
    public UILabel GoldLabel;
}
