/*
 * Fades every tk2d sprite and NGUI widget under this object together: Awake gathers them once, and
 * Update writes the public alpha into each one's color only on frames when it differs from the
 * cached copy, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AlphaAnimation : MonoBehaviour {

	public tk2dBaseSprite[] baseSprites;
	public UIWidget[] widgets;

	public float alpha = 1f;
	private float _cacheAlpha = 1f;

	private void Awake()
	{
		baseSprites = gameObject.GetComponentsInChildren<tk2dBaseSprite>();
		widgets = gameObject.GetComponentsInChildren<UIWidget>();
	}

	// Use this for initialization
	void Start () {
		// Caching here means the starting alpha is not pushed to the children; only later changes
		// are.
		_cacheAlpha = alpha;
	}
	
	// Update is called once per frame
	void Update () {
		if(_cacheAlpha != alpha)
		{
			_cacheAlpha = alpha;

			// sprites
			if(baseSprites != null)
			{
				for(int i=0;i<baseSprites.Length;i++)
				{
					Color c = baseSprites[i].color;
					c.a = alpha;
					baseSprites[i].color = c;
				}
			}

			if(widgets != null)
			{
				for(int i=0;i<widgets.Length;i++)
				{
					Color c = widgets[i].color;
					c.a = alpha;
					widgets[i].color = c;
				}
			}
		}
	}

	/// <summary>
	/// Only sets the field; the children change on the next Update.
	/// </summary>
	public void SetAlpah(float a)
	{
		alpha = a;
	}

}
