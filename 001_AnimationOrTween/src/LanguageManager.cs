/*
 * Chooses a display language and swaps language-specific art and fonts to match. Awake resolves
 * the language from the player's saved choice, or else the system language, into the static
 * setLang. Then it rewrites every sprite under uiRoot whose atlas name starts with "UIs_language"
 * to the variant for that language. Fonts on labels are swapped afterwards. The variant index is 1
 * for Japanese, 2 for Thai, 3 for Taiwan and 0 for everything else, so Korean shares index 0 with
 * English. GetPrintableString uses the same font choice to blank out characters that cannot be
 * drawn.
 */
using System;
using UnityEngine;

public class LanguageManager : MonoBehaviour
{
	public GameObject uiRoot;
	/// <summary>
	/// Arrays are sized 4, one slot per variant index 0 to 3.
	/// </summary>
	private const int MAX_ATLAS = 4;
	private const int MAX_FONT = 4;

	public enum LANG
	{
		ENGLISH = 0,
		JAPAN,
		THAILAND,
		TAIWAN,
		KOREAN,
	}
	/// <summary>
	/// Static, so it is shared by every caller and is overwritten by each Awake.
	/// </summary>
	public static LANG setLang;

	public UIAtlas[] atlasLangCommon = new UIAtlas[MAX_ATLAS];
	public UIAtlas[] atlasLangGacha = new UIAtlas[MAX_ATLAS];
	public UIAtlas[] atlasLangInGamePopup = new UIAtlas[MAX_ATLAS];
	public UIAtlas[] atlasLangLobby = new UIAtlas[MAX_ATLAS];
	public UIAtlas[] atlasLangRanking = new UIAtlas[MAX_ATLAS];
	public UIAtlas[] atlasLangShop = new UIAtlas[MAX_ATLAS];
	public UIAtlas[] atlasLangTitle = new UIAtlas[MAX_ATLAS];



	public Font[] fonts = new Font[MAX_FONT];

	/// <summary>
	/// Returns the saved language when it is non-empty, otherwise the SystemLanguage name, such as
	/// "Japanese". Awake compares it with those names, so a saved value only matches if it is
	/// spelled the same way.
	/// </summary>
	public static string currentLanguage {
		get {
			string selectedLanguage = PlayerInfo.instance.selectedLanguage;
			if(!string.IsNullOrEmpty(selectedLanguage)) {
				return selectedLanguage;
			}else {
				return Application.systemLanguage.ToString ();
			}
		}
	}

	public static LanguageManager instance;
	
	// Use this for initialization
  private void Awake()
	{
		// Each Awake replaces instance, so the last one to wake is the one referenced.
		instance = this;
		Debug.Log("LanguageManager system lang " + Application.systemLanguage.ToString());
		setLang = LANG.ENGLISH;
		// Chinese maps to TAIWAN.
		if(currentLanguage == SystemLanguage.Japanese.ToString ()){
			setLang = LANG.JAPAN;
		}else if(currentLanguage == SystemLanguage.English.ToString ()){
			setLang = LANG.ENGLISH;
		}else if(currentLanguage == SystemLanguage.Chinese.ToString ()){
			setLang = LANG.TAIWAN;
		}else if(currentLanguage == SystemLanguage.Thai.ToString ()){
			setLang = LANG.THAILAND;
		}else if(LineManager.instance.devbuild){
			setLang = LANG.KOREAN;
		}
		Debug.Log("LanguageManager setLang " + setLang.ToString());
		ChangeAtlasByLanuage();
	}

	public void ChangeAtlasByLanuage()
	{
		if (uiRoot != null)
		{
			ChangeAtlasByLanuage(uiRoot);
		}
	}
	// Set script atlas
	public void ChangeAtlasByLanuage(GameObject root)
	{
		if (root == null)
		{
			return;
		}
		// The true argument includes inactive children, so hidden UI is converted too.
		UISprite[] sprites = root.GetComponentsInChildren<UISprite>(true);
		int i;
		int atlasIndex = 0;
		
		for (i = 0; i < sprites.Length; ++i)
		{
			// Reset for each sprite because a branch below may drop it to 0 when an array is too
			// short, and that fallback must not carry over to the next sprite.
			atlasIndex = 0;
			if (setLang == LANG.JAPAN)
			{
				atlasIndex = 1;
			}
			else if (setLang == LANG.THAILAND)
			{
				atlasIndex = 2;
			} else if (setLang == LANG.TAIWAN) {
				atlasIndex = 3;
			}
			if( sprites[i].atlas==null ){
				Debug.Log(string.Format(" index : {0} obj Name {1} spriteName {2} : atals null ", i, sprites[i].name,sprites[i].spriteName));
				Debug.Log(string.Format(" sprite parent : {0} ", sprites[i].parent.name));
				continue;
			}
			if (string.IsNullOrEmpty(sprites[i].atlas.name))
			{
				continue;
			}
			// Sprites on any other atlas are left untouched; the prefix checks below choose which
			// array supplies the replacement.
			if (!sprites[i].atlas.name.StartsWith("UIs_language"))
			{
				continue;
			}
			if (sprites[i].atlas.name.StartsWith("UIs_language_common"))
			{
				// An index past the array's end falls back to 0, and a null slot leaves the
				// sprite's current atlas in place; the same pattern repeats in each branch below.
				if (atlasLangCommon.Length <= atlasIndex)
				{
					atlasIndex = 0;
				}
				if (atlasLangCommon[atlasIndex] != null)
				{
					sprites[i].atlas = atlasLangCommon[atlasIndex];
				}
			}
			else if (sprites[i].atlas.name.StartsWith("UIs_language_gacha"))
			{
				if (atlasLangGacha.Length <= atlasIndex)
				{
					atlasIndex = 0;
				}
				if (atlasLangGacha[atlasIndex] != null)
				{
					sprites[i].atlas = atlasLangGacha[atlasIndex];
				}
			}
			else if (sprites[i].atlas.name.StartsWith("UIs_language_ingamePopup"))
			{
				if (atlasLangInGamePopup.Length <= atlasIndex)
				{
					atlasIndex = 0;
				}
				if (atlasLangInGamePopup[atlasIndex] != null)
				{
					sprites[i].atlas = atlasLangInGamePopup[atlasIndex];
				}
			}
			else if (sprites[i].atlas.name.StartsWith("UIs_language_lobby"))
			{
				if (atlasLangLobby.Length <= atlasIndex)
				{
					atlasIndex = 0;
				}
				if (atlasLangLobby[atlasIndex] != null)
				{
					sprites[i].atlas = atlasLangLobby[atlasIndex];
				}
			}
			else if (sprites[i].atlas.name.StartsWith("UIs_language_ranking"))
			{
				if (atlasLangRanking.Length <= atlasIndex)
				{
					atlasIndex = 0;
				}
				if (atlasLangRanking[atlasIndex] != null)
				{
					sprites[i].atlas = atlasLangRanking[atlasIndex];
				}
			}
			else if (sprites[i].atlas.name.StartsWith("UIs_language_shop"))
			{
				if (atlasLangShop.Length <= atlasIndex)
				{
					atlasIndex = 0;
				}
				if (atlasLangShop[atlasIndex] != null)
				{
					sprites[i].atlas = atlasLangShop[atlasIndex];
				}
			}
			else if (sprites[i].atlas.name.StartsWith("UIs_language_title"))
			{
				if (atlasLangTitle.Length <= atlasIndex)
				{
					atlasIndex = 0;
				}
				if (atlasLangTitle[atlasIndex] != null)
				{
					sprites[i].atlas = atlasLangTitle[atlasIndex];
				}
			}
			
		}
		
		// Fonts are switched after the atlases, using the same setLang.
		ChangeFontByLanguage(root, setLang);
	}
	/// <summary>
	/// Only labels whose current font is one of the entries in fonts are changed, so labels using
	/// any other font keep it. For THAILAND, each matching label gets fonts[2].
	/// </summary>
	public void ChangeFontByLanguage(GameObject root, LanguageManager.LANG changeLang)
	{
		int atlasIndex = 0;
		if (changeLang == LANG.JAPAN)
		{
			atlasIndex = 1;
		}
		else if (changeLang == LANG.THAILAND)
		{
			atlasIndex = 2;
		}
		else if (changeLang == LANG.TAIWAN)
		{
			atlasIndex = 3;
		}
		UILabel[] labels = root.GetComponentsInChildren<UILabel>(true);
		
		for (int i = 0; i < labels.Length; ++i)
		{
			bool skip = true;
			for (int j = 0; j < fonts.Length; ++j)
			{
				if (labels[i].trueTypeFont == fonts[j])
				{
					skip = false;
					break;
				}
			}
			if (skip == true)
			{
				continue;
			}
			
			labels[i].trueTypeFont = fonts[atlasIndex];
		}
	}
	
	/// <summary>
	/// Same index mapping as the atlas swap, based on the static setLang.
	/// </summary>
	public Font GetFont()
	{
		int atlasIndex = 0;
		if (setLang == LANG.JAPAN)
		{
			atlasIndex = 1;
		}
		else if (setLang == LANG.THAILAND)
		{
			atlasIndex = 2;
		}
		else if (setLang == LANG.TAIWAN)
		{
			atlasIndex = 3;
		}
		return fonts[atlasIndex];
	}
	
	/// <summary>
	/// Builds a new string one UTF-16 unit at a time. For example, "a" followed by U+E001 becomes
	/// "a□" even if the font has both.
	/// </summary>
	public string GetPrintableString(string str)
	{
		Font font = GetFont();
		
		string rst = string.Empty;
		
		int charCode = 0;
		for (int i = 0; i < str.Length; ++i)
		{
			charCode = (int)str[i];
			
			// Characters in the Unicode Private Use Area, U+E000 to U+F8FF, are always replaced
			// with a box, whatever the font reports.
			if (charCode >= 0xE000 && charCode <= 0xF8FF)
			{
				rst += '□';
			}
			else if (font.HasCharacter(str[i]))
			{
				rst += str[i];
			}
			else
			{
				rst += '□';
			}
		}
		
		return rst;
	}
}
