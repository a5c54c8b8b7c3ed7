/*
 * References for a ranking list: back button, grid and row template.
 */
using UnityEngine;

internal class ArenaRankNGUI : MonoBehaviour
{
    public UIEventListener BtnBackListener;
    public UIGrid RankItemContainerGrid; // 列表容器
    public GameObject RankItemObj;  // 列表itemobj
}
