// Stand-in for NGUI (headless): input-style controls (input field, slider, scroll bar, image button, checkbox, popup list)
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;
	string mText = "";

	/// <summary>The typed text, shown on the input's label.</summary>
	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (label == null) label = GetComponentInChildren<UILabel>();
			if (label != null) label.text = mText;
		}
	}
}

public class UISlider : MonoBehaviour
{
	float mValue = 1f;

	public float sliderValue
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}

public class UIScrollBar : MonoBehaviour
{
	float mSize = 1f;
	float mScroll;

	public float barSize
	{
		get { return mSize; }
		set { mSize = Mathf.Clamp01(value); }
	}

	public float scrollValue
	{
		get { return mScroll; }
		set { mScroll = Mathf.Clamp01(value); }
	}
}

/// <summary>Swaps its sprite between the normal and pressed names as it is pressed and released.</summary>
public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	void Awake()
	{
		if (target == null) target = GetComponentInChildren<UISprite>();
	}

	void OnPress(bool pressed)
	{
		if (target != null && enabled) target.spriteName = pressed ? pressedSprite : normalSprite;
	}
}

public class UICheckbox : MonoBehaviour { }

public class UIPopupList : MonoBehaviour { }
