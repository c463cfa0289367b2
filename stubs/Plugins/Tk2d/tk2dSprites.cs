// Stand-ins for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dClippedSprite,
// tk2dSpriteFromTexture), sprite collections (tk2dSpriteCollectionData, tk2dSpriteCollectionSize),
// sprite animation (tk2dSpriteAnimation, tk2dSpriteAnimator) and tk2dCamera. They keep the state
// the game sets; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	// No collection art here: a name gets the next id the first time it is asked for, the same one after.
	[SerializeField] List<string> spriteNames = new List<string>();

	public int GetSpriteIdByName (string name)
	{
		int id = spriteNames.IndexOf(name);
		if (id < 0) { spriteNames.Add(name); id = spriteNames.Count - 1; }
		return id;
	}
}

public class tk2dSpriteCollectionSize
{
	public enum Type { Explicit, PixelsPerMeter }

	public Type type = Type.Explicit;
	public float width = 960;
	public float height = 640;
	public float pixelsPerMeter = 100;
}

public class tk2dBaseSprite : MonoBehaviour
{
	tk2dSpriteCollectionData collection;
	[SerializeField] int _spriteId;
	[SerializeField] Color _color = Color.white;
	[SerializeField] bool _flipX;
	[SerializeField] int _sortingOrder;

	public tk2dSpriteCollectionData Collection { get { return collection; } set { collection = value; } }
	public int spriteId { get { return _spriteId; } set { _spriteId = value; } }
	public Color color { get { return _color; } set { _color = value; } }
	public bool FlipX { get { return _flipX; } set { _flipX = value; } }
	public int SortingOrder { get { return _sortingOrder; } set { _sortingOrder = value; } }

	public void SetSprite (int newSpriteId) { spriteId = newSpriteId; }

	/// <summary>Shows the named sprite of the current collection; false if there is no collection.</summary>
	public bool SetSprite (string spriteName)
	{
		if (collection == null) { Debug.LogError("SetSprite - no collection for " + spriteName); return false; }
		spriteId = collection.GetSpriteIdByName(spriteName);
		return true;
	}

	public void SetSprite (tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		collection = newCollection;
		spriteId = newSpriteId;
	}

	public bool SetSprite (tk2dSpriteCollectionData newCollection, string spriteName)
	{
		collection = newCollection;
		return SetSprite(spriteName);
	}
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dClippedSprite : tk2dBaseSprite
{
	[SerializeField] Rect _clipRect = new Rect(0, 0, 1, 1);

	public Rect ClipRect { get { return _clipRect; } set { _clipRect = value; } }
}

public class tk2dSpriteFromTexture : MonoBehaviour
{
	public Texture texture;
	public tk2dSpriteCollectionSize spriteCollectionSize = new tk2dSpriteCollectionSize();
}

public class tk2dSpriteAnimation : MonoBehaviour { }

public class tk2dSpriteAnimator : MonoBehaviour
{
	tk2dSpriteAnimation library;

	public tk2dSpriteAnimation Library { get { return library; } set { library = value; } }

	public void Play (string name) { }
	public void Stop () { }
}

public class tk2dCamera : MonoBehaviour { }
