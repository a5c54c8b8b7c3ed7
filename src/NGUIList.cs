/*
 * Shows a list of data objects through a pool of cloned items under a UIGrid, passing each item
 * and its datum to OnInitListItemData. When CountPerPage is above zero, the pool has that fixed
 * size and the list is paged. When it is zero, every datum is shown and the pool grows as needed.
 * Setting dataProvider returns to the first page and calls RefreshData, which fills items, hides
 * the rest, updates the page label and arrow pulses, then repositions the grid. Page buttons and
 * horizontal drags move m_curDataIndex by whole pages and refresh again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class NGUIList : MonoBehaviour
{
    #region UIGrid
    /// <summary>
    /// The grid's children are the item pool; RefreshData fills child n with the datum at page
    /// offset n.
    /// </summary>
    public UIGrid Grid;
    public GameObject InstantiateItem;
    public UIEventListener Button_PageFront;
    public UIEventListener Button_PageEnd;
    public UIEventListener Button_PagePre;
    public UIEventListener Button_PageNext;
    public UILabel Page_Number;
    public UISprite Page_Number_BG;
    #endregion

    /// <summary>
    /// Above zero, the pool holds exactly this many items and the list pages. At zero (show-all
    /// mode), the pool grows to the data count and the page buttons only forward clicks.
    /// </summary>
    public int CountPerPage;
    /// <summary>
    /// Items are reused and only activated or hidden by the list, so this callback must set every
    /// field each time, or a previous datum's content remains.
    /// </summary>
    public delegate void InitListItemDelegate(GameObject obj, object data);
    public InitListItemDelegate OnInitListItemData;
    /// <summary>
    /// Runs with the pressed button before any paging check, even in show-all mode or when the page
    /// does not change.
    /// </summary>
    public UIEventListener.VoidDelegate OnClickButton;

    private List<object> m_dataList;
    private bool m_isListResInit;

    void Start()
    {
        // Unsorted, so the grid does not reorder the children by name and child index stays in
        // step with data offset.
        Grid.sorted = false;
        InitListItemsRes();
        InitEventListens();
    }

    void InitEventListens()
    {
         if (Button_PageFront != null) Button_PageFront.onClick = OnClickPageFront;
         if (Button_PageEnd != null)   Button_PageEnd.onClick = OnClickPageEnd;
         // Saves the arrows' current positions as rest positions; RefreshPageNum restores them
         // when it stops a pulse.
         if (Button_PagePre != null) { Button_PagePrePos = Button_PagePre.transform.localPosition;  Button_PagePre.onClick = OnClickPagePre; }
         if (Button_PageNext != null){ Button_PageNextPos = Button_PageNext.transform.localPosition; Button_PageNext.onClick = OnClickPageNext; }
    }

    void InitListItemsRes()
    {
        if (InstantiateItem == null) return;
        if (m_isListResInit) return;
        m_isListResInit = true;

        // The flag is already set, so in show-all mode no items are made here; RefreshData clones
        // them as the data needs.
        if(CountPerPage == 0) return;

        for (int i = 0; i < CountPerPage; i++)
        {
            if (InstantiateItem != null)
            {
                InstantiateObject();
            }
        }

        Grid.Reposition();
        
        // Items start hidden until data arrives.
        for (int i = 0; i < CountPerPage; i++)
        {
            Grid.transform.GetChild(i).gameObject.SetActiveRecursively(false);
        }
    }

    GameObject InstantiateObject()
    {
        GameObject obj = Instantiate(InstantiateItem) as GameObject;
        NGUITools.SetLayer(obj, Grid.gameObject.layer);
        obj.transform.parent = Grid.transform;
        obj.transform.localScale = new Vector3(1, 1, 1);
        obj.transform.localPosition = Vector3.zero;
        return obj;
    }

    /// <summary>
    /// Data index of the first item on the current page; paging keeps it a multiple of
    /// CountPerPage. It is -1 until dataProvider is set.
    /// </summary>
    private int m_curDataIndex = -1;  // 暂时先不使用页数

    public List<object> dataProvider
	{
		get { return m_dataList; }

        // The list must be non-null, because RefreshData and the paging code read its Count.
        set { m_dataList = value; m_curDataIndex = 0; RefreshData(); }
	}

    public void RefreshData()
    {
        if (!m_isListResInit) { InitListItemsRes(); InitEventListens(); }
        // Returns to the first page when the list has shrunk below the current start. An empty
        // list stays at 0.
        if (m_curDataIndex >= m_dataList.Count) m_curDataIndex = 0;

        for (int i = 0; i < Grid.transform.childCount; i++)
        {
            Grid.transform.GetChild(i).gameObject.SetActiveRecursively(true);
        }

        // Last child offset filled; if it stays -1, the tail loop hides every child.
        int drawDataIndex = -1;  // 绘制到那个数据索引

        for (int i = m_curDataIndex; i < m_dataList.Count; i++)
        {
            if (CountPerPage == 0)
            {
                GameObject obj = null;

                // Show-all mode reuses the child at this offset and clones a new one once the pool
                // runs out, so the pool only grows.
                if (i - m_curDataIndex < Grid.transform.childCount)
                {
                    obj = Grid.transform.GetChild(i - m_curDataIndex).gameObject;
                }
                else
                {
                    obj = InstantiateObject();
                }
                if (OnInitListItemData != null) OnInitListItemData(obj, m_dataList[i]);
                drawDataIndex = i - m_curDataIndex;
            }
            else
            {
                // Paged mode stops at CountPerPage items. Example: 5 per page, 12 items, start 10
                // fills children 0 and 1 with items 10 and 11, drawDataIndex ends at 1, and
                // children 2 to 4 are hidden.
                if (i < m_dataList.Count && i - m_curDataIndex < CountPerPage)
                {
                    GameObject obj = Grid.transform.GetChild(i - m_curDataIndex).gameObject;
                    if (OnInitListItemData != null) OnInitListItemData(obj, m_dataList[i]);
                    drawDataIndex = i - m_curDataIndex;
                }
            }
        }

        for (int i = drawDataIndex + 1; i < Grid.transform.childCount; i++)
        {
            Grid.transform.GetChild(i).gameObject.SetActiveRecursively(false);
        }

        RefreshPageNum();

        Grid.Reposition();  
    }

    #region Button Event List
    void OnClickPageFront(GameObject go)
    {
        if (OnClickButton != null) OnClickButton(go);
        if (CountPerPage == 0) return;

        if (m_curDataIndex != 0) { m_curDataIndex = 0; RefreshData(); }
    }

    void OnClickPageEnd(GameObject go)
    {
        if (OnClickButton != null) OnClickButton(go);
        if (CountPerPage == 0) return;

        // Start of the last page. With 5 per page, 12 items give index 10. For 10 items the index
        // is 10 at first, but 10 divides evenly, so it drops back to 5. 0 items give 0.
        int pageNum = m_dataList.Count / CountPerPage;
        int index = CountPerPage * pageNum; 
        if (m_dataList.Count > 0 && m_dataList.Count%CountPerPage == 0) index  = index - CountPerPage;
        if (index != m_curDataIndex) { m_curDataIndex = index; RefreshData(); }
    }

    void OnClickPagePre(GameObject go)
    {
        if (OnClickButton != null) OnClickButton(go);
        if (CountPerPage == 0) return;

        if (m_curDataIndex - CountPerPage >= 0) { m_curDataIndex = m_curDataIndex - CountPerPage; RefreshData(); }
    }

    void OnClickPageNext(GameObject go)
    {
        if (OnClickButton != null) OnClickButton(go);
        if (CountPerPage == 0) return;

        // Moves on only while the next page's start is inside the list: with 10 items and 5 per
        // page, start 5 stays put because 10 is not below 10.
        if (m_curDataIndex + CountPerPage < m_dataList.Count) { m_curDataIndex = m_curDataIndex + CountPerPage; RefreshData(); }
    }

    public Vector3 Button_PagePrePos;
    public Vector3 Button_PageNextPos;

    void RefreshPageNum()
    {
        if (Page_Number_BG != null)
        {
            // The pager is shown or hidden only when Page_Number_BG is set. Fewer items than one
            // page hide the label, background and all four buttons; exactly 5 of 5 still shows
            // them as 1/1. In show-all mode the test is never true.
            if (m_dataList.Count < CountPerPage)
            {
                if (Page_Number != null) Page_Number.enabled = false;
                if (Page_Number_BG != null) Page_Number_BG.enabled = false;
                if (Button_PageFront != null) Button_PageFront.gameObject.SetActiveRecursively(false);
                if (Button_PageEnd != null) Button_PageEnd.gameObject.SetActiveRecursively(false);
                if (Button_PagePre != null) Button_PagePre.gameObject.SetActiveRecursively(false);
                if (Button_PageNext != null) Button_PageNext.gameObject.SetActiveRecursively(false);
            }
            else
            {
                if (Page_Number != null) Page_Number.enabled = true;
                if (Page_Number_BG != null) Page_Number_BG.enabled = true;
                if (Button_PageFront != null) Button_PageFront.gameObject.SetActiveRecursively(true);
                if (Button_PageEnd != null) Button_PageEnd.gameObject.SetActiveRecursively(true);
                if (Button_PagePre != null) Button_PagePre.gameObject.SetActiveRecursively(true);
                if (Button_PageNext != null) Button_PageNext.gameObject.SetActiveRecursively(true);
            }
        }

        // Show-all mode (CountPerPage 0) has no pages to count.
        if (Page_Number != null && CountPerPage != 0)
        {
            // 当前为第几页(1开始)
            int CurrentPage = m_curDataIndex / CountPerPage + 1;
            // Example: 12 items, 5 per page, start 10 gives 10/5+1 = 3 and ceil(2.4) = 3, so the
            // label reads 3/3. An empty list shows 1/1 through the Max.
            int TotalPage = Mathf.CeilToInt((float)m_dataList.Count / (float)CountPerPage);
            TotalPage = Mathf.Max(1, TotalPage);

            this.Page_Number.text = CurrentPage.ToString() + "/" + TotalPage.ToString();
        }

        if (Button_PagePre)
        {
            TweenScale scale     = Button_PagePre.GetComponent<TweenScale>();
            TweenPosition pos    = Button_PagePre.GetComponent<TweenPosition>();

            // A TweenScale on the button marks a running pulse, so the tweens start only once. Off
            // the first page, the arrow ping-pongs to 1.2 scale and 15 units left, one second per
            // leg. On the first page, it returns to its rest pose and both tweens are destroyed.
            if (m_curDataIndex != 0)
            {
                if (!scale)
                {
                    TweenScale current_scale = TweenScale.Begin(Button_PagePre.gameObject, 1f, Vector3.one * 1.2f);
                    current_scale.style = UITweener.Style.PingPong;

                    TweenPosition current_pos = TweenPosition.Begin(Button_PagePre.gameObject, 1f, Button_PagePre.transform.localPosition - new Vector3(15,0,0));
                    current_pos.style = UITweener.Style.PingPong;
                }
            }
            else
            {
                if (scale)
                {
                    Button_PagePre.transform.localScale = Vector3.one;
                    Button_PagePre.transform.localPosition = Button_PagePrePos;
                    Destroy(scale);
                    Destroy(pos);
                }
            }
        }

        if (Button_PageNext && CountPerPage != 0)
        {
            // Integer ceiling of the page count. For 12 items at 5 per page, 2 plus 1 for the
            // remainder gives 3: the arrow pulses on pages 1 and 2 and stops on page 3. For an
            // empty list, the count is 0, so it never pulses.
            int pageNum = m_dataList.Count / CountPerPage;
            int left    = m_dataList.Count % CountPerPage;
            if (left != 0) pageNum++;

            TweenScale scale     = Button_PageNext.GetComponent<TweenScale>();
            TweenPosition pos    = Button_PageNext.GetComponent<TweenPosition>();

            int CurrentPage = m_curDataIndex / CountPerPage + 1;

            if (CurrentPage >= pageNum)
            {
                if (scale)
                {
                    Destroy(scale); Destroy(pos);
                    Button_PageNext.transform.localScale = Vector3.one;
                    Button_PageNext.transform.localPosition = Button_PageNextPos;
                }
            }
            else
            {
                if (!scale)
                {
                    TweenScale current_scale = TweenScale.Begin(Button_PageNext.gameObject, 1f, Vector3.one * 1.2f);
                    current_scale.style = UITweener.Style.PingPong;

                    TweenPosition current_pos = TweenPosition.Begin(Button_PageNext.gameObject, 1f, Button_PageNext.transform.localPosition + new Vector3(15,0,0));
                    current_pos.style = UITweener.Style.PingPong;
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Set by Press and cleared by the first page turn in Drag, so one press turns at most one
    /// page.
    /// </summary>
    bool m_IsPressed;  // 按下
    void Press(bool isPressed)
    {
        m_IsPressed = isPressed;
    }

    /// <summary>
    /// A drag more than 5 units left goes to the next page and more than 5 right goes to the
    /// previous one. Each needs its button assigned, because the button's gameObject is passed on.
    /// </summary>
    void Drag(Vector2 delta)
    {
        if (m_IsPressed)
        {
            if (delta.x < -5)
            {
                m_IsPressed = false;
                OnClickPageNext(Button_PageNext.gameObject);
            }
            else if (delta.x > 5)
            {
                m_IsPressed = false;
                OnClickPagePre(Button_PagePre.gameObject);
            }
        }
    }
}
