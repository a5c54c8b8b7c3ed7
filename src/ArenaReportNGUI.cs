/*
 * References for a report list: back button, grid and row template.
 */
using UnityEngine;

internal class ArenaReportNGUI : MonoBehaviour
{
    public UIEventListener BtnBackListener;
    public UIGrid ReportItemContainerGrid; // 列表容器
    public GameObject RankItemObj;  // 列表itemobj
}
