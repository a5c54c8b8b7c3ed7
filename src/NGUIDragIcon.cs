/*
 * Scrolls a long item list in a grid by moving a UI camera over a fixed pool of (MaxLine + 1) *
 * MaxRow objects, recycling whole rows as they leave range. Init builds the pool and Refresh binds
 * a list, in that order. NGUIDragItem relays item presses and drags to Press and Drag, which move
 * the camera and store a speed. Update then applies decaying inertia or springs the camera back to
 * the top or last page. OffsetCam rebinds rows through RefreshIconCallback as the camera crosses a
 * threshold distance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

class NGUIDragIcon : MonoBehaviour
{

	#region params
	/// <summary>
	/// Rows visible at once; the pool holds one more row than this.
	/// </summary>
	public int MaxLine = 3;
	/// <summary>
	/// Items per row; every recycle step shifts indices by this amount.
	/// </summary>
	public int MaxRow = 6;
	public int CellWidth = 200;
	public int CellHeight = 200;
	public GameObject ItemICon;
	/// <summary>
	/// Binds one item to a pooled object; arguments are the list item, the object and the item's
	/// list index.
	/// </summary>
	public Action<object, GameObject, int> RefreshIconCallback;
	public UICamera UICam;
	public GameObject TargetObj;
	public UIScrollBar ScrollBar;
	
	UIRoot m_Root;
	List<object> m_IconList;
	List<GameObject> m_ObjList = new List<GameObject>();
	/// <summary>
	/// Index in m_IconList of the item bound to the top pooled row; kept a multiple of MaxRow.
	/// </summary>
	int m_IconListHeadIdx;
	/// <summary>
	/// Ring indices into m_ObjList: first object of the top row, and last object of the bottom row.
	/// </summary>
	int m_ObjListHeadIdx;
	int m_ObjListTailIdx;
	/// <summary>
	/// Camera Y recorded by Init; the top scroll limit and the reset point for Refresh.
	/// </summary>
	float m_OriginalCamY;
	Vector3 m_AdjustCamPos;
	/// <summary>
	/// Last drag offset, reused as per-frame inertia after release.
	/// </summary>
	Vector3 m_UpSpeed;
	float m_MaxDisIconToCamY;
	bool m_IsPressed;
	bool m_IsAdjusted;
	public bool Test;
	#endregion

	void Awake()
	{
		m_Root = NGUITools.FindInParents<UIRoot>(gameObject);
	}

	void Update()
	{
		// While a finger is down, Drag moves the camera directly and no inertia or spring-back
		// runs.
		if (m_IsPressed)
			return;

		if (m_IsAdjusted)
		{
			// Spring-back moves 10% of the remaining way each frame and ends within 0.1 units;
			// inertia is discarded.
			Vector3 ret = Vector3.Lerp(UICam.transform.localPosition, m_AdjustCamPos, 0.1f);
			UICam.transform.localPosition = ret;
			if (Mathf.Abs(ret.y - m_AdjustCamPos.y) < 0.1f)
			{
				m_IsAdjusted = false;
			}
			m_UpSpeed = Vector3.zero;
			RefreshScrollBar();
		}
		else if(m_UpSpeed.y > 0.01f || m_UpSpeed.y < -0.01f)
		{
			// Inertia loses 10% per frame and stops once it is within 0.01 of zero.
			m_UpSpeed = Vector3.Lerp(m_UpSpeed, Vector3.zero, 0.1f);
			OffsetCam(m_UpSpeed, false);
			RefreshScrollBar();
		}
	}

	void Drag(Vector2 delta)
	{
		// Lets NGUI drop the item's click once the touch has moved, so a drag doesn't also click.
		UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;
		if (m_Root != null) delta *= m_Root.pixelSizeAdjustment;
		// Keeps only the inverted vertical part: dragging up by 10 gives (0, -10), moving the
		// camera down toward later items.
		Vector2 offset = Vector2.Scale(delta, -Vector2.up);
		OffsetCam(offset, true);
		RefreshScrollBar();
	}

	void Press(bool isPressed)
	{
		m_IsPressed = isPressed;
		if (isPressed)
			m_IsAdjusted = false;
	}
	
	void OffsetCam(Vector3 offset, bool drag)
	{
		if (drag)
		{
			// Only drags set the speed; inertia calls pass false so the decaying speed isn't
			// overwritten.
			m_UpSpeed = offset;
		}
		
		UICam.transform.localPosition += offset;

		// No rows are recycled while springing back.
		if (m_IsAdjusted)
			return;

		if (offset.y < 0)
		{
			// Reparenting keeps the world position, so this localPosition becomes comparable with
			// the camera's; the object is then returned to TargetObj.
			m_ObjList[m_ObjListHeadIdx].transform.parent = UICam.transform.parent;
			float disToCam = Mathf.Abs(UICam.transform.localPosition.y - m_ObjList[m_ObjListHeadIdx].transform.localPosition.y);
			m_ObjList[m_ObjListHeadIdx].transform.parent = TargetObj.transform;
			
			// Only during inertia at the top with fewer items than the pool; one extra row of
			// distance lets the loop reach the end check sooner. Example: MaxRow 6, MaxLine 3, 20
			// items gives 6 > 20 - 18.
			if (m_IconListHeadIdx == 0 && !drag && m_IconListHeadIdx + MaxRow > m_IconList.Count - MaxRow * MaxLine)
			{
				disToCam += CellHeight;
			}
			
			// Each pass recycles one row and lowers the distance by one row height, so a fast move
			// recycles several rows.
			while (disToCam >= m_MaxDisIconToCamY)
			{
				m_IconListHeadIdx += MaxRow;
				if (m_IconListHeadIdx >= m_IconList.Count - MaxRow * MaxLine)
				{
					m_IconListHeadIdx -= MaxRow;
					m_AdjustCamPos = GetCamAdjustPos(1);
					m_IsAdjusted = true;
					return;
				}

				int index = m_ObjListHeadIdx;
				// The row entering at the bottom takes items from head + MaxRow * MaxLine; slots
				// past the list end are hidden.
				for (int i = m_IconListHeadIdx + MaxRow * MaxLine; i < m_IconListHeadIdx + MaxRow * (MaxLine + 1); ++i)
				{
					if (m_IconList.Count - 1 < i)
					{
						m_ObjList[index].SetActive(false);
					}
					else
					{
						if (RefreshIconCallback != null)
						{
							m_ObjList[index].SetActive(true);
							RefreshIconCallback(m_IconList[i], m_ObjList[index], i);
						}
					}
					++index;
				}
				for (int i = 0; i < MaxRow; ++i)
				{
					Vector3 pos = m_ObjList[m_ObjListHeadIdx].transform.localPosition;
					// Moves the recycled top row down by the full pool height, (MaxLine + 1) *
					// CellHeight.
					pos.y += CellHeight * (MaxLine + 1) * -1;
					m_ObjList[m_ObjListHeadIdx].transform.localPosition = pos;
					++m_ObjListHeadIdx;
					if (m_ObjListHeadIdx > m_ObjList.Count - 1)
						m_ObjListHeadIdx = 0;
				}
				
				m_ObjListTailIdx += MaxRow;
				if (m_ObjListTailIdx > m_ObjList.Count - 1)
					m_ObjListTailIdx = MaxRow - 1;
				
				disToCam -= CellHeight;
			}
		}
		else
		{
			m_ObjList[m_ObjListTailIdx].transform.parent = UICam.transform.parent;
			float disToCam = Mathf.Abs(UICam.transform.localPosition.y - m_ObjList[m_ObjListTailIdx].transform.localPosition.y);
			m_ObjList[m_ObjListTailIdx].transform.parent = TargetObj.transform;
			
			// Camera moving up or still: the bottom row, once too far away, is moved to the top
			// and bound to the rows before the head.
			while (disToCam > m_MaxDisIconToCamY)
			{
				m_IconListHeadIdx -= MaxRow;
				if (m_IconListHeadIdx < 0)
				{
					m_IconListHeadIdx += MaxRow;
					m_AdjustCamPos = GetCamAdjustPos(0);
					m_IsAdjusted = true;
					return;
				}
				
				int index = m_ObjListTailIdx - MaxRow + 1;
				for (int i = m_IconListHeadIdx; i < m_IconListHeadIdx + MaxRow; ++i)
				{
					if (RefreshIconCallback != null)
					{
						m_ObjList[index].SetActive(true);
						RefreshIconCallback(m_IconList[i], m_ObjList[index], i);
					}
					++index;
				}
				for (int i = 0; i < MaxRow; ++i)
				{
					Vector3 pos = m_ObjList[m_ObjListTailIdx].transform.localPosition;
					pos.y += CellHeight * (MaxLine + 1);
					m_ObjList[m_ObjListTailIdx].transform.localPosition = pos;
					--m_ObjListTailIdx;
					if (m_ObjListTailIdx < 0)
						m_ObjListTailIdx = m_ObjList.Count - 1;
				}
				
				m_ObjListHeadIdx -= MaxRow;
				if (m_ObjListHeadIdx < 0)
					m_ObjListHeadIdx = m_ObjList.Count - MaxRow;
				
				disToCam -= CellHeight;
			}
		}
	}

	/// <summary>
	/// 0 gives the top limit and 1 the last-page limit, which falls back to the top when all items
	/// fit in MaxLine rows; any other value returns the current position.
	/// </summary>
	Vector3 GetCamAdjustPos(int i)
	{
		Vector3 target = UICam.transform.localPosition;
		if (i == 0)
		{
			target.y = m_OriginalCamY;
		}
		else if (i == 1 && m_IconList.Count > MaxLine * MaxRow)
		{
			int line = m_IconList.Count;
			int r = m_IconList.Count % MaxRow;
			if (r != 0){
				line = m_IconList.Count + MaxRow;
			}
			// Camera Y for the last page, from the camera's first Y. Example: 20 items, MaxRow 6
			// gives 4 rows (rounded up), so (4 - 3) * 200 * -1 = -200 below it.
			target.y = m_OriginalCamY + ((line / MaxRow) - MaxLine) * CellHeight * -1;
		}
		else if (i == 1)
		{
			target.y = m_OriginalCamY;
		}

		return target;
	}

	void RefreshScrollBar()
	{
		if (ScrollBar == null)
			return;

		ScrollBar.barSize = 5f/m_IconList.Count;
		
		// scrollValue runs from 0 at the top to 1 at the last page: top 0, last page -200 and
		// camera -100 give 0.5; a zero range gives 0.
		float range = GetCamAdjustPos(1).y - GetCamAdjustPos(0).y;
		ScrollBar.scrollValue = range == 0 ? 0 : ((UICam.transform.localPosition.y - GetCamAdjustPos(0).y) / (GetCamAdjustPos(1).y - GetCamAdjustPos(0).y));
	}
	
	public void Init(GameObject tempIcon)
	{
		if (TargetObj == null)
		{
			Debug.LogError("TargetObj is null");
			return;
		}
		if (UICam == null)
		{
			Debug.LogError("UICam is null");
			return;
		}
		
		// Calling Init again destroys the previous pool first.
		if (m_ObjList.Count != 0)
		{
			foreach(GameObject v in m_ObjList)
			{
				GameObject.Destroy(v);
			}
			m_ObjList.Clear();
		}
		
		int num = (MaxLine+1) * MaxRow;
		for (int i = 0; i < num; ++i)
		{
			Vector3 pos = Vector3.zero;
			// Slot i sits in column i % MaxRow and row i / MaxRow: with MaxRow 6 and CellWidth
			// 200, slot 8 goes to (400, -200).
			pos.x = (i % MaxRow) * CellWidth;
			pos.y = ((i / MaxRow) * CellHeight) * -1;
			GameObject trueIcon = GameObject.Instantiate(tempIcon) as GameObject;
			trueIcon.transform.parent = TargetObj.transform;
			trueIcon.transform.localScale = Vector3.one;
			trueIcon.transform.localPosition = pos;
			trueIcon.name = i.ToString("d4");
			trueIcon.SetActive(true);
			m_ObjList.Add(trueIcon);
			
			// Each pooled item relays its presses and drags back to this component.
			NGUIDragItem dragItem = trueIcon.GetComponent<NGUIDragItem>();
			if (dragItem == null)
				dragItem = trueIcon.AddComponent<NGUIDragItem>();
			dragItem.m_DragEffect = this.transform;
		}

		// Half the pool height: CellHeight 200 and MaxLine 3 give 400.
		m_MaxDisIconToCamY = CellHeight * MaxLine / 2.0f + CellHeight / 2.0f;
		m_OriginalCamY = UICam.transform.localPosition.y;

		Debug.Log(m_ObjListTailIdx);
	}
	
	public void Refresh(List<object> list)
	{
		// Needs Init first, and RefreshIconCallback is invoked here without a null check, so it
		// must be assigned.
		Vector3 pos = UICam.transform.localPosition;
		pos.y = m_OriginalCamY;
		UICam.transform.localPosition = pos;
		
		m_IconList = list;
		int num = (MaxLine+1) * MaxRow;
		for (int i = 0; i < num; ++i)
		{
			m_ObjList[i].SetActive(true);
			Vector3 p = Vector3.zero;
			p.x = (i % MaxRow) * CellWidth;
			p.y = ((i / MaxRow) * CellHeight) * -1;
			m_ObjList[i].transform.localPosition = p;
			if (m_IconList.Count > i)
			{
				RefreshIconCallback(m_IconList[i], m_ObjList[i], i);
			}
		}
		// Hides slots beyond a short list; the loop doesn't run when the list fills the pool.
		for (int i = m_IconList.Count; i < num; ++i)
		{
			m_ObjList[i].SetActive(false);
		}
		m_IsAdjusted = false;
		m_IconListHeadIdx = 0;
		m_ObjListHeadIdx = 0;
		m_ObjListTailIdx = num-1;
		RefreshScrollBar();
	}

	public void RefreshIconList(List<object> list)
	{
		// The camera and head move back by whole rows of the size difference, whatever its sign:
		// 13 items with MaxRow 6 gives 2 rows, 400 units at CellHeight 200, and head minus 12,
		// clamped to the top.
		int absDelta = Mathf.Abs(m_IconList.Count- list.Count);
		Vector3 pos = UICam.transform.localPosition;
		pos.y += absDelta / MaxRow * CellHeight;
		if (pos.y > m_OriginalCamY)
		{
			pos.y = m_OriginalCamY;
		}
		UICam.transform.localPosition = pos;
		m_IconListHeadIdx -= absDelta / MaxRow * MaxRow;
		m_IconList = list;
		if (m_IconListHeadIdx < 0)
		{
			m_IconListHeadIdx = 0;
		}

		int num = (MaxLine + 1) * MaxRow;
		for (int i = 0; i < num; ++i)
		{
			m_ObjList[i].SetActive(true);
			Vector3 p = Vector3.zero;
			// Positions follow absolute grid rows from the head so the pool lines up with the
			// moved camera.
			p.x = ((m_IconListHeadIdx + i) % MaxRow) * CellWidth;
			p.y = (((m_IconListHeadIdx + i) / MaxRow) * CellHeight) * -1;
			m_ObjList[i].transform.localPosition = p;
			if (m_IconList.Count > m_IconListHeadIdx + i)
			{
				RefreshIconCallback(m_IconList[m_IconListHeadIdx + i], m_ObjList[i],m_IconListHeadIdx + i);
			}
			else
			{
				m_ObjList[i].SetActive(false);
			}
		}
		m_ObjListHeadIdx = 0;
		m_ObjListTailIdx = num - 1;
		RefreshScrollBar();
	}

	public List<GameObject> GetObjList()
	{
		// Returns the live pool list, not a copy.
		return m_ObjList;
	}

	void Start()
	{
		// Test mode fills 500 placeholder items and runs Init then Refresh on the ItemICon
		// template.
		if (!Test) return;
		RefreshIconCallback = RefreshTestIcon;
		m_IconList = new List<object>();
		for (var i = 0; i < 500; i++)
		{
			m_IconList.Add(new object());
		}
		NGUITools.SetLayer(ItemICon, 10);
		Init(ItemICon);
		Refresh(m_IconList);
	}
	void RefreshTestIcon(object obj, GameObject Obj, int index)
	{
	}
	GameObject Instance()
	{
		return GameObject.Instantiate(ItemICon) as GameObject;
	}
}
