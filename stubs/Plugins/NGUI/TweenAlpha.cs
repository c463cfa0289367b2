// Stand-in for NGUI's TweenAlpha. Without a renderer the fade has nothing to show, so the
// target alpha is applied at once.
using UnityEngine;

public class TweenAlpha : MonoBehaviour
{
	/// <summary>Fades the object's widget or panel to alpha over duration seconds.</summary>
	static public TweenAlpha Begin (GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = go.GetComponent<TweenAlpha>();
		if (comp == null) comp = go.AddComponent<TweenAlpha>();
		UIRect rect = go.GetComponent<UIRect>();
		if (rect != null) rect.alpha = alpha;
		return comp;
	}
}
