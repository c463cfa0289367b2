/*
 * Applies a tk2d sprite collection, loaded by name through ResourceManager, to this object's
 * tk2dSprite using spriteName. OnEnable asks for it while isLoaded is false; a returned prefab not
 * named "_dummy…" is applied at once, otherwise onCompleteLoadAsset applies the loaded one.
 */
using UnityEngine;
using System;

public class LoadSpriteCollection : MonoBehaviour 
{
	public string spriteCollectionName;
	public string spriteName;
	public bool isLoaded;
	private tk2dSprite tkSprite;

	void Awake()
	{
		isLoaded = false;
		
		tkSprite = gameObject.GetComponent<tk2dSprite>();
	}

	void Start() 
	{
	}

	void OnEnable()
	{
		if(!isLoaded)
		{
			GameObject prefab = ResourceManager.instance.GetGameBGFromAsset(spriteCollectionName, onCompleteLoadAsset);
			Debug.Log("[LoadSpriteCollection] [OnEnable] : " + spriteCollectionName);
			if(prefab != null && !prefab.name.StartsWith("_dummy"))
				SetSpriteCollection(prefab);
		}
	}

	void onCompleteLoadAsset(string objName, UnityEngine.Object loadObj)
	{
		Debug.Log("[LoadSpriteCollection] [onCompleteLoadAsset] : " + objName);

		SetSpriteCollection((GameObject)loadObj);
	}

	void SetSpriteCollection(GameObject loadObj)
	{
		Debug.Log("[LoadSpriteCollection] [SetSpriteCollection] : " + loadObj.name);
		tk2dSpriteCollectionData collection = loadObj.GetComponent<tk2dSpriteCollectionData>();
		if(tkSprite == null)
			tkSprite = gameObject.GetComponent<tk2dSprite>();
		tkSprite.SetSprite(collection, spriteName);
		// Resets the main texture scale to 1,1 after the sprite changes; isLoaded then keeps later
		// OnEnable calls from loading again.
		renderer.material.mainTextureScale = new Vector2(1.0f, 1.0f);
		isLoaded = true;
	}

	/// <summary>
	/// Sets the sprite directly and leaves isLoaded unchanged.
	/// </summary>
	public void SetSpriteCollection(tk2dSpriteCollectionData collection, string spriteName)
	{
		if(tkSprite == null)
			tkSprite = gameObject.GetComponent<tk2dSprite>();
		tkSprite.SetSprite(collection, spriteName);
	}
}
