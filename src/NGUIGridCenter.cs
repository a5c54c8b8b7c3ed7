using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Attach this script as a parent of a group of widgets to justify it as part of a list.
/// For vertical lists (Y procedution) your pivot should be UpRight, and Left-Down for horizontal lists (X procedution).
/// Ideally all children widgets should be of the same size (but this is not a strict requirement).
/// Warning: Doesn't work when the parent is scrolled. Put this script on the parent instead.
/// </summary>

[AddComponentMenu("NGUI_EX/NGUI Grid Center")]
[ExecuteInEditMode]
public class NGUIGridCenter : MonoBehaviour
{
	/// <summary>
	/// Horizontal lines are centred around the parent's x; vertical lines start at x zero.
	/// </summary>
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement;
	public int maxPerLine = 0;
	public float cellWidth  = 200;
	public float cellHeight = 200;
	public bool repositionNow = false;
	public bool sorted = true;
	public bool hideInactive = true;
	
	// Use this for initialization
	void Start ()
	{
		Reposition();
	}
	
	// Update is called once per frame
	void LateUpdate ()
	{
		// The flag is cleared before repositioning, so one request causes exactly one layout pass.
		if(repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}
	
	/// <summary>
	/// Orders children by name when sorted is on, so the layout follows names rather than hierarchy
	/// order.
	/// </summary>
	public static int SortByName (Transform a, Transform b) { return string.Compare(a.name, b.name); }
	
	/// <summary>
	/// Center align the child elements.
	/// </summary>

	public void Reposition ()
	{
		Transform t = transform;
		
		int x = 0;
		int y = 0;

		List<Transform> children = new List<Transform>();
		int nActive = 0;
		for (int i = 0, imax = t.childCount; i < imax; ++i)
		{
			Transform child = t.GetChild(i);

			// Objects whose names start with "_UIDrawCall [" are skipped so they never take a
			// cell.
			if(child.gameObject.name.IndexOf("_UIDrawCall [") == 0)
				continue;
			
			if (!hideInactive || child.gameObject.activeSelf)
			{
				++nActive;
				children.Add(child);
			}
		}
		
		// Example: 3 laid-out children at cellWidth 200 gives -200, so cells sit at -200, 0 and
		// 200. The offset counts every laid-out child, not one line, and only horizontal mode uses
		// it.
		float xoffset = (nActive - 1) * cellWidth / -2;
		
		if(sorted)
		{
			children.Sort(new System.Comparison<Transform>(SortByName));

			foreach(Transform child in children)
			{
				if (!child.gameObject.activeSelf && hideInactive) continue;

				child.localPosition = arrangement == Arrangement.Horizontal
					? new Vector3(xoffset + (cellWidth * x), -cellHeight * y, child.localPosition.z)
					: new Vector3(cellWidth * y, -cellHeight * x, child.localPosition.z);
				
				// A maxPerLine of 0 or less never wraps, so everything stays on one line.
				if (++x >= maxPerLine && maxPerLine > 0)
				{
					x = 0;
					++y;
				}
			}
		}
		else
		{
			for (int i = 0, imax = t.childCount; i < imax; ++i)
			{
				Transform child = t.GetChild(i);
				if (!child.gameObject.activeSelf && hideInactive)
					continue;

				if(child.gameObject.name.IndexOf("_UIDrawCall [") == 0)
					continue;

				child.localPosition = arrangement == Arrangement.Horizontal
					? new Vector3(xoffset + (cellWidth * x), -cellHeight * y, child.localPosition.z)
					: new Vector3(cellWidth * y, -cellHeight * x, child.localPosition.z);
				
				if (++x >= maxPerLine && maxPerLine > 0)
				{
					x = 0;
					++y;
				}
			}
		}
	}
}
