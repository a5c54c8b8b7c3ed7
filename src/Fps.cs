using UnityEngine;

public class Fps : MonoBehaviour
{
	public float fps = 60.0f;
	private long m_lastTick = -1;

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		// The first frame only records the time, so the first reading comes one frame later.
		if (m_lastTick < 0)
		{
			m_lastTick = System.DateTime.Now.Ticks;
			return;
		}

		long span = System.DateTime.Now.Ticks - m_lastTick;
		// A frame within one clock tick of the last keeps the previous reading.
		if (span == 0)
		{
			return;
		}
		// Ticks are 100 ns, so 10,000,000 make one second. Example: a 16.7 ms frame is 167,000
		// ticks, which gives 59. The integer division truncates.
		fps = 10000000 / span;
		m_lastTick = System.DateTime.Now.Ticks;
	}

	void OnGUI()
	{
		// Draws a 100 by 30 area in the top-right corner.
		GUILayout.BeginArea(new Rect(Screen.width - 100, 0, 100, 30));
		GUILayout.Label("fps:" + fps);
		GUILayout.EndArea();
	}
}
