// Stand-in for iTween (headless): scale and audio tweens run by an iTween component on the target
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Each tween is an iTween component on its target for as long as it runs. A new tween of the same
/// kind replaces the running one. At the end the "oncomplete" message goes to "oncompletetarget"
/// (default: the target) with "oncompleteparams"; Stop ends tweens without it.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		/// <summary>
		/// Unlike iTween, whose EaseType also holds spring, bounce, elastic and punch curves, this
		/// stub offers only these.
		/// </summary>
		easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc, linear, easeInBack, easeOutBack, easeInOutBack
	}

	private string m_Type;
	private Hashtable m_Args;
	private float m_Time;
	private float m_Delay;
	private EaseType m_Ease;
	private float m_Elapsed;
	private bool m_Started;
	private bool m_Stopped;
	private Vector3 m_FromScale, m_ToScale;
	private AudioSource m_Audio;
	private float m_FromVolume, m_ToVolume, m_FromPitch, m_ToPitch;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		// iTween logs an error and returns null for an odd number of arguments, but this stub
		// drops the unpaired last one instead.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[((string)args[i]).ToLowerInvariant()] = args[i + 1];
		}
		return table;
	}

	/// <summary>Keys: scale (Vector3) or x/y/z, time, delay, easetype, oncomplete, oncompletetarget, oncompleteparams.</summary>
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, "scale", args);
	}

	/// <summary>Keys: audiosource (default: the target's AudioSource), volume, pitch, time, delay, easetype, oncomplete...</summary>
	public static void AudioTo(GameObject target, Hashtable args)
	{
		Launch(target, "audio", args);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.Dispose();
		}
	}

	private static void Launch(GameObject target, string type, Hashtable args)
	{
		Hashtable clean = new Hashtable();
		foreach (DictionaryEntry e in args)
		{
			clean[((string)e.Key).ToLowerInvariant()] = e.Value;
		}
		foreach (iTween running in target.GetComponents<iTween>())
		{
			if (running.m_Type == type) running.Dispose();
		}
		iTween tween = target.AddComponent<iTween>();
		tween.m_Type = type;
		tween.m_Args = clean;
		// Only time, delay and easetype shape the run, so keys that iTween also reads, such as
		// speed or looptype, are ignored here and a tween always plays once.
		tween.m_Time = clean.Contains("time") ? Convert.ToSingle(clean["time"]) : 1f;
		tween.m_Delay = clean.Contains("delay") ? Convert.ToSingle(clean["delay"]) : 0f;
		object ease = clean["easetype"];
		tween.m_Ease = ease == null ? EaseType.easeOutExpo : ease is string ? (EaseType)Enum.Parse(typeof(EaseType), (string)ease, true) : (EaseType)ease;
	}

	private void Dispose()
	{
		m_Stopped = true;
		Destroy(this);
	}

	private void Update()
	{
		if (m_Stopped) return;
		m_Elapsed += Time.deltaTime;
		if (m_Elapsed < m_Delay) return;
		if (!m_Started) Begin();
		float t = m_Time <= 0f ? 1f : Mathf.Clamp01((m_Elapsed - m_Delay) / m_Time);
		Apply(Ease(m_Ease, t));
		if (t < 1f) return;
		Dispose();
		string method = m_Args["oncomplete"] as string;
		if (!string.IsNullOrEmpty(method))
		{
			GameObject receiver = m_Args["oncompletetarget"] as GameObject ?? gameObject;
			receiver.SendMessage(method, m_Args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
	}

	private void Begin()
	{
		m_Started = true;
		if (m_Type == "scale")
		{
			m_FromScale = transform.localScale;
			// iTween also accepts a Transform as the scale value, while here only a Vector3 can be
			// cast.
			m_ToScale = m_Args.Contains("scale") ? (Vector3)m_Args["scale"] : m_FromScale;
			if (m_Args.Contains("x")) m_ToScale.x = Convert.ToSingle(m_Args["x"]);
			if (m_Args.Contains("y")) m_ToScale.y = Convert.ToSingle(m_Args["y"]);
			if (m_Args.Contains("z")) m_ToScale.z = Convert.ToSingle(m_Args["z"]);
		}
		else
		{
			m_Audio = m_Args["audiosource"] as AudioSource ?? GetComponent<AudioSource>();
			m_FromVolume = m_Audio.volume;
			m_FromPitch = m_Audio.pitch;
			m_ToVolume = m_Args.Contains("volume") ? Convert.ToSingle(m_Args["volume"]) : m_FromVolume;
			m_ToPitch = m_Args.Contains("pitch") ? Convert.ToSingle(m_Args["pitch"]) : m_FromPitch;
		}
	}

	private void Apply(float k)
	{
		if (m_Type == "scale")
		{
			transform.localScale = m_FromScale + (m_ToScale - m_FromScale) * k;
		}
		else if (m_Audio)
		{
			m_Audio.volume = m_FromVolume + (m_ToVolume - m_FromVolume) * k;
			m_Audio.pitch = m_FromPitch + (m_ToPitch - m_FromPitch) * k;
		}
	}

	/// <summary>Eased progress 0..1; In curves are f(t), Out are 1-f(1-t), InOut join the two halves.</summary>
	private static float Ease(EaseType type, float t)
	{
		if (type == EaseType.linear) return t;
		string name = type.ToString();
		string kind = name.StartsWith("easeInOut") ? "easeInOut" : name.StartsWith("easeIn") ? "easeIn" : "easeOut";
		Func<float, float> f = In(name.Substring(kind.Length));
		if (kind == "easeInOut") return t < 0.5f ? f(2f * t) / 2f : 1f - f(2f - 2f * t) / 2f;
		if (kind == "easeIn") return f(t);
		return 1f - f(1f - t);
	}

	private static Func<float, float> In(string curve)
	{
		switch (curve)
		{
			case "Quad": return t => t * t;
			case "Cubic": return t => t * t * t;
			case "Quart": return t => t * t * t * t;
			case "Quint": return t => t * t * t * t * t;
			case "Sine": return t => 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case "Expo": return t => t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case "Circ": return t => 1f - Mathf.Sqrt(1f - t * t);
			default: return t => t * t * (2.70158f * t - 1.70158f); // Back
		}
	}
}
