// Stand-in for NGUI's NGUITools helpers the game calls.
using UnityEngine;

static public class NGUITools
{
	/// <summary>The first enabled camera whose culling mask draws the layer.</summary>
	static public Camera FindCameraForLayer (int layer)
	{
		int layerMask = 1 << layer;
		foreach (Camera cam in Camera.allCameras)
			if ((cam.cullingMask & layerMask) != 0) return cam;
		return null;
	}

	/// <summary>The component on the object or the nearest parent that has one.</summary>
	static public T FindInParents<T> (GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.gameObject.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	static public T FindInParents<T> (Transform trans) where T : Component
	{
		return trans == null ? null : FindInParents<T>(trans.gameObject);
	}

	static public bool GetActive (Behaviour mb)
	{
		return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
	}

	static public bool GetActive (GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	/// <summary>Random integer from min to max, both included.</summary>
	static public int RandomRange (int min, int max)
	{
		if (min == max) return min;
		return Random.Range(min, max + 1);
	}

	/// <summary>Instantiates the prefab as a child of parent, at the parent's origin and on its layer.</summary>
	static public GameObject AddChild (GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}
}
