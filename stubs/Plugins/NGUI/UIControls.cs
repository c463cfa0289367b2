// Stand-ins for NGUI's input controls: UIButton, UIImageButton, UIToggle, UIProgressBar/UISlider,
// UIInput and UIScrollView. They keep state and react to the OnClick message UICamera sends;
// handlers wired in the inspector are a method name (see UICamera.Execute).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	/// <summary>Inspector-wired click handler: the name of a method on this object or a parent.</summary>
	public string onClick;

	[SerializeField] bool mIsEnabled = true;

	/// <summary>False turns the button's collider off: it gets no clicks.</summary>
	public bool isEnabled { get { return mIsEnabled; } set { mIsEnabled = value; } }

	void OnClick () { if (isEnabled) UICamera.Execute(this, onClick); }
}

public class UIImageButton : MonoBehaviour
{
	[SerializeField] bool mIsEnabled = true;

	public bool isEnabled { get { return mIsEnabled; } set { mIsEnabled = value; } }
}

public class UIToggle : MonoBehaviour
{
	static List<UIToggle> list = new List<UIToggle>();

	/// <summary>Toggles sharing a non-zero group are radio buttons.</summary>
	public int group;
	public bool startsActive;
	/// <summary>Inspector-wired change handler: the name of a method on this object or a parent.</summary>
	public string onChange;

	bool mIsActive;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value) Set(value);
		}
	}

	void OnEnable () { list.Add(this); }
	void OnDisable () { list.Remove(this); }

	void Start ()
	{
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	void OnClick () { if (enabled) value = !value; }

	void Set (bool state)
	{
		if (!mStarted) { mIsActive = state; startsActive = state; return; }
		if (mIsActive == state) return;
		if (group != 0 && state)
			foreach (UIToggle tog in list.ToArray())
				if (tog != this && tog.group == group) tog.Set(false);
		mIsActive = state;
		UICamera.Execute(this, onChange);
	}
}

public class UIProgressBar : MonoBehaviour
{
	[SerializeField] float mValue = 1f;

	public float value { get { return mValue; } set { mValue = System.Math.Clamp(value, 0f, 1f); } }
}

public class UISlider : UIProgressBar { }

public class UIInput : MonoBehaviour
{
	[SerializeField] string mValue = "";

	/// <summary>The typed text.</summary>
	public string value { get { return mValue; } set { mValue = value ?? ""; } }
}

public class UIScrollView : MonoBehaviour
{
	public void ResetPosition () { }
	public virtual void UpdateScrollbars (bool recalculateBounds) { }
}
