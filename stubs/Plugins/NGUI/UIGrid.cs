// Stand-in for NGUI (headless): layout and container components (grid, table, panel, draggable panel, root)
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted;
	public bool hideInactive = true;
	/// <summary>Set to lay the children out in the grid's next LateUpdate.</summary>
	public bool repositionNow;

	void Start() { Reposition(); }

	void LateUpdate()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	/// <summary>Places the children in cells, in child order or (sorted) in name order; inactive ones take no cell.</summary>
	public void Reposition()
	{
		List<Transform> list = new List<Transform>();
		Transform myTrans = transform;
		for (int i = 0; i < myTrans.childCount; i++)
		{
			Transform t = myTrans.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, 0f - cellHeight * y, z)
				: new Vector3(cellWidth * y, 0f - cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UITable : MonoBehaviour { }

public class UIPanel : MonoBehaviour
{
	/// <summary>Clip centre (x, y) and size (z, w).</summary>
	public Vector4 clipRange;
}

public class UIDraggablePanel : MonoBehaviour { }

public class UIRoot : MonoBehaviour
{
	public bool automatic = true;
	public int manualHeight = 640;

	/// <summary>Screen pixels to UI units: 1 when the root follows the screen, else the fixed height over the screen's.</summary>
	public float pixelSizeAdjustment
	{
		get { return automatic || Screen.height <= 0 ? 1f : manualHeight / (float)Screen.height; }
	}
}
