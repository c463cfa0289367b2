// Stand-ins for NGUI's drawn elements (UIRect, UIWidget, UISprite, UILabel, UITexture, UIPanel,
// UIDrawCall) and the asset/root holders UIAtlas and UIRoot. They keep the state the game sets
// and reads back; nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>The nearest UIRect above this one.</summary>
	public UIRect parent
	{
		get { Transform p = transform.parent; return p != null ? NGUITools.FindInParents<UIRect>(p) : null; }
	}

	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	[SerializeField] Color mColor = Color.white;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;
	[SerializeField] Texture mTexture;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int width { get { return mWidth; } set { mWidth = value; } }
	public int height { get { return mHeight; } set { mHeight = value; } }
	public virtual Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

	/// <summary>No draw calls without a renderer.</summary>
	public UIDrawCall drawCall { get { return null; } }

	public virtual void MakePixelPerfect () { }
}

public class UIBasicSprite : UIWidget
{
	[SerializeField] float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = System.Math.Clamp(value, 0f, 1f); } }
}

public class UISprite : UIBasicSprite
{
	[SerializeField] string mSpriteName;
	UIAtlas mAtlas;

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] Font mTrueTypeFont;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public Font trueTypeFont { get { return mTrueTypeFont; } set { mTrueTypeFont = value; } }
}

public class UITexture : UIWidget { }

public class UIDrawCall : MonoBehaviour
{
	public int renderQueue { get; set; }
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth;
	[SerializeField] Vector4 mClipRange;

	public override float alpha { get { return mAlpha; } set { mAlpha = System.Math.Clamp(value, 0f, 1f); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	/// <summary>Clipping area (center x, y, width, height), set in the inspector.</summary>
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
	public Vector4 finalClipRegion { get { return mClipRange; } }
}

public class UIAtlas : MonoBehaviour { }

public class UIRoot : MonoBehaviour { }
