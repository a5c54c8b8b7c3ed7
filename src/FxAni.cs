using UnityEngine;

public class FxAni : MonoBehaviour
{
    public string[] StrMsgs;
    public float[]  Times;
    bool[] Triggered;
    public System.Action<string>  EventCallback;
    float m_SinceActiveTimes;
    bool m_Pause;


    /// <summary>
    /// Forwards a message to EventCallback; does nothing when no callback is set.
    /// </summary>
    void  Trigger(string str)
    {
        if (EventCallback != null)
        {
            EventCallback(str);
        }
    }

	void Start ()
    {
        // The clock restarts at zero in Start, so every Times entry counts from when this
        // component first runs.
        m_SinceActiveTimes = 0;
        if (StrMsgs != null)
        {
            // One flag per message, so each message fires at most once per component lifetime.
            Triggered = new bool [StrMsgs.Length];
        }
    }


    void Update()
    {
        if (EventCallback == null)
        {
            return;
        }

        if (m_Pause)
        {
            return;
        }

        // Update assumes StrMsgs is set whenever Times is set, because Triggered is only created
        // when StrMsgs was non-null at Start.
        if (Times == null)
        {
            return;
        }

        // Time stops advancing while paused or while no callback is set, so pausing shifts all
        // later triggers by the paused span.
        m_SinceActiveTimes += Time.deltaTime;
        for (int i = 0; i < StrMsgs.Length; i ++)
        {
            if (Triggered[i])
            {
                continue;
            }
            // A message with no matching Times entry never fires. Several messages can fire in one
            // frame if their times have all passed.
            if (Times.Length > i && Times[i] <= m_SinceActiveTimes)
            {
                Trigger(StrMsgs[i]);
                Triggered[i] = true;
            }
        }
    }


    public void Pause()
    {
        m_Pause = true;
    }


    public void Resume()
    {
        m_Pause = false;
    }
}

class FxAniEvent
{
    public void Trigger(string str)
    {

    }
}


public class Ignore : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}


public class TextureAnimation : MonoBehaviour
{
	
	public int uvAnimationTileX = 8; //Here you can place the number of columns of your sheet. 
	public int uvAnimationTileY = 5; //Here you can place the number of rows of your sheet.
	public float framesPerSecond = 10f;

    System.Random rand = new System.Random();
    public bool isRandom;
    private bool pause;
    int lastTime = 0;

	void Update()
	{
        if (pause)
        {
            return;
        }

        // Frame number since the game started, e.g. Time.time 2.34 s at 10 fps rounds to 23.
        int time = Mathf.RoundToInt(Time.time * framesPerSecond);

		// Only touch the material when the frame number changes, not on every render frame.
		if (time == lastTime)
		{
			return;
		}
		lastTime = time;

		//Calculate index
        int index = isRandom ? rand.Next() : lastTime;
        // Wraps into the sheet, e.g. 8x5 = 40 tiles, so frame 43 shows tile 3.
        index %= (uvAnimationTileX * uvAnimationTileY);

		//Size of every tile
		Vector2 size = new Vector2(1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
		
		//split into horizontal and vertical index
		int uIndex = index % uvAnimationTileX;
		// Row counted from the top of the sheet; the offset below flips it because v starts at the
		// bottom.
		int vIndex = index / uvAnimationTileX;
		
		//build offset
		//v coordinate is the bottom of the image in opengl so we need to invert.
		Vector2 offset = new Vector2(uIndex * size.x, (1.0f - size.y) - vIndex * size.y);

		// Accessing renderer.material gives this object its own material instance, so other
		// objects sharing the sheet are not changed.
		renderer.material.SetTextureOffset("_MainTex", offset);
        renderer.material.SetTextureScale("_MainTex", size);
    }


    public void Pause()
    {
        pause = true;
    }


    public void Resume()
    {
        pause = false;
    }
}
