// Stand-ins for NGUI's input controls: UIButton, UIImageButton, UIToggle, UIProgressBar/UISlider,
// UIInput, UIScrollView and UIDragScrollView. They keep state and react to the OnClick and OnDrag messages UICamera sends;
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
	public enum Movement { Horizontal, Vertical, Unrestricted }

	/// <summary>The axis the content moves along, set in the inspector (NGUI's default: Horizontal).</summary>
	public Movement movement = Movement.Horizontal;

	Vector3 mStart;

	void Awake () { mStart = transform.localPosition; }

	/// <summary>Puts the panel, and the content in it, back where it started.</summary>
	public void ResetPosition () { transform.localPosition = mStart; }

	/// <summary>Moves the panel, and the content in it, by the finger's movement along the allowed axis.</summary>
	public void Drag (Vector2 delta)
	{
		if (movement == Movement.Horizontal) delta.y = 0f;
		else if (movement == Movement.Vertical) delta.x = 0f;
		transform.localPosition = transform.localPosition + new Vector3(delta.x, delta.y, 0f);
	}

	public virtual void UpdateScrollbars (bool recalculateBounds) { }
}

/// <summary>On a list row's collider: hands the OnDrag that UICamera sends the row to the UIScrollView above it.</summary>
public class UIDragScrollView : MonoBehaviour
{
	void OnDrag (Vector2 delta)
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv != null) sv.Drag(delta);
	}
}
