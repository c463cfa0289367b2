// Stand-in for NGUI's UIToggledObjects: shows the objects of a tab while its toggle is on
// (wired as the toggle's onChange handler "Toggle").
using System.Collections.Generic;
using UnityEngine;

public class UIToggledObjects : MonoBehaviour
{
	public List<GameObject> activate;
	public List<GameObject> deactivate;

	void Toggle ()
	{
		bool on = GetComponent<UIToggle>().value;
		if (activate != null) foreach (GameObject go in activate) if (go != null) go.SetActive(on);
		if (deactivate != null) foreach (GameObject go in deactivate) if (go != null) go.SetActive(!on);
	}
}
