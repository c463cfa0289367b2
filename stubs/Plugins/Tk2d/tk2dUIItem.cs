// Stand-in for 2D Toolkit's tk2dUIItem: a touchable item raising OnDown, OnRelease and OnClick.
// There is no touch manager; the host presses and releases items through the Simulate methods.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public event Action OnDown;
	public event Action OnRelease;
	public event Action OnClick;

	bool isPressed;

	/// <summary>A finger goes down on the item.</summary>
	public void SimulateDown ()
	{
		isPressed = true;
		if (OnDown != null) OnDown();
	}

	/// <summary>The finger lifts; over the item (click true) this is also a click.</summary>
	public void SimulateRelease (bool click = false)
	{
		if (!isPressed) return;
		isPressed = false;
		if (OnRelease != null) OnRelease();
		if (click && OnClick != null) OnClick();
	}

	/// <summary>A tap: down, release and click.</summary>
	public void SimulateClick ()
	{
		SimulateDown();
		SimulateRelease(true);
	}
}
