/*
 * Keeps one persistent instance that swaps language-specific UI atlases and label fonts to match
 * setLang. ChangeAtlasByLanuage applies the swap under the given root and then under root2,
 * including inactive children. Each array is indexed by the LANG value, so its entries must follow
 * enum order.
 */
using UnityEngine;

public class AssetChangerByLanguage : MonoBehaviour {

	public enum LANG
	{
		ENG = 0,
		JPN,
	};

	private const int MAX_LANG = 2;
	
	public UIAtlas[] atlasLangCommon = new UIAtlas[MAX_LANG];
	public UIAtlas[] atlasLangGacha = new UIAtlas[MAX_LANG];
	public UIAtlas[] atlasLangLobby = new UIAtlas[MAX_LANG];
	public UIAtlas[] atlasLangShop = new UIAtlas[MAX_LANG];
	public UIAtlas[] atlasLangTitle = new UIAtlas[MAX_LANG];

	public Font[] fonts = new Font[MAX_LANG];

	public GameObject root2 = null;

	public LANG setLang = LANG.ENG;
	public static AssetChangerByLanguage instance;
	/// <summary>
	/// Only the first instance is kept across scene loads; any later copy destroys its own
	/// GameObject.
	/// </summary>
	void Awake()
	{
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(this);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public void ChangeAtlasByLanuage(GameObject root)
	{
		change (root);
		change (root2);
	}

	void change(GameObject root)
	{
		UISprite[] sarr = root.GetComponentsInChildren<UISprite>(true);
		
		for(int i=0; i<sarr.Length; ++i)
		{
			// Sprites with an unnamed atlas are skipped.
			if(sarr[i].atlas.name == null || sarr[i].atlas.name == "")	continue;
			if(sarr[i].atlas.name.StartsWith("UIs_language") == false)	continue;

			// The atlas is chosen by name prefix; for example, an atlas named
			// "UIs_language_shop..." becomes atlasLangShop[1] when setLang is JPN.
			if(sarr[i].atlas.name.StartsWith("UIs_language_common"))
			{
				sarr[i].atlas = atlasLangCommon[(int)setLang];
			}
			else if(sarr[i].atlas.name.StartsWith("UIs_language_gacha"))
			{
				sarr[i].atlas = atlasLangGacha[(int)setLang];
			}
			else if(sarr[i].atlas.name.StartsWith("UIs_language_lobby"))
			{
				sarr[i].atlas = atlasLangLobby[(int)setLang];
			}
			else if(sarr[i].atlas.name.StartsWith("UIs_language_shop"))
			{
				sarr[i].atlas = atlasLangShop[(int)setLang];
			}
			else if(sarr[i].atlas.name.StartsWith("UIs_language_title"))
			{
				sarr[i].atlas = atlasLangTitle[(int)setLang];
			}
		}
		
		UILabel[] larr = root.GetComponentsInChildren<UILabel>(true);
		
		for(int i=0; i<larr.Length; ++i)
		{
			// A label is switched only if it already uses one of the language fonts, so labels
			// with other fonts keep them.
			bool isNotUsedCommon=true;
			for(int j =0 ;j<fonts.Length; ++j)
			{
				if(larr[i].trueTypeFont == fonts[j])
				{
					isNotUsedCommon=false;
					break;
				}
			}
			if(isNotUsedCommon == true)
				continue;
			larr[i].trueTypeFont = fonts[(int)setLang];
		}
	}
}
