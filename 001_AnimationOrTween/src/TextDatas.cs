/*
 * Resolves display text. Numeric codes are looked up through TableManager, and if the table
 * returns null or empty, the number itself is returned as text. A category is turned into a code
 * by adding an index to a base number registered in the static constructor. Fixed mappings turn
 * item codes into name, description and usage text, and random box rewards are named by their
 * ItemType and character. A few messages, including the back-button prompt chosen by
 * LanguageManager.currentLanguage, are literal strings and never touch the table.
 */
using UnityEngine;
using System.Collections.Generic;

public static class TextDatas
{


    /// <summary>
    /// Base codes per category; e.g. Shop 1010000 plus index 10 gives code 1010010.
    /// </summary>
    public static Dictionary<TEXT_CATEGORY, int> dicCategory;    
    /// <summary>
    /// Literal messages that are never looked up through TableManager.
    /// </summary>
    public static string LANGUAGE_CHANGE_EN = "You've changed the Language Settings. Restarting the game.";
    public static string LANGUAGE_CHANGE_JP = "言語設定を変えました。\nゲームを再起動します。";
    public static string LANGUAGE_CHANGE_TW = "語言設定變更完畢，遊戲將自動重新啟動。";
    public static string LANGUAGE_CHANGE_TH = "เปลี่ยนภาษาแล้ว อยู่ในขั้นตอนรีสตาร์ท";
    /// <summary>
    /// Templates with a {0} placeholder meant for string.Format.
    /// </summary>
    public static string SHOP_ITEM_BONUS = "+ {0} BONUS";
    public static string RESOURCE_UPDATE = "Updating game resource {0}%";
    public static string episode = "_Episode";

    /// <summary>
    /// The static constructor runs before the first member access, so dicCategory is filled before
    /// any category lookup.
    /// </summary>
    static TextDatas()
    {
        dicCategory = new Dictionary<TEXT_CATEGORY, int>();
        dicCategory.Add(TEXT_CATEGORY.Common, 1000000);
        dicCategory.Add(TEXT_CATEGORY.Shop, 1010000);
        dicCategory.Add(TEXT_CATEGORY.Gacha, 1020000);
        dicCategory.Add(TEXT_CATEGORY.Tutorial, 1030000);
        dicCategory.Add(TEXT_CATEGORY.Character, 1040000);
        dicCategory.Add(TEXT_CATEGORY.Social, 1050000);
        dicCategory.Add(TEXT_CATEGORY.Induction, 1060000);
        dicCategory.Add(TEXT_CATEGORY.System, 1070000);
        dicCategory.Add(TEXT_CATEGORY.LineMsg, 1080000);
        dicCategory.Add(TEXT_CATEGORY.LoadingTip, 1090000);
        dicCategory.Add(TEXT_CATEGORY.MsgPopup, 1100000);
    }
    

    public static string GetText(int code)
    {
        string result = TableManager.GetTextData(code);

        // Falls back to the digits, so a missing code 1020035 displays as "1020035".
        if (string.IsNullOrEmpty(result))
        {
            return code.ToString();
        }

        return result;
    }


    public static string GetText(TEXT_CATEGORY category, int index)
    {
        // Throws KeyNotFoundException for a category not registered in the static constructor.
        return GetText(dicCategory[category] + index);
    }

    public static string GetCommonText(int textIndex)
    {
        // Uses the same 1000000 base as Common, but through GetCommonTextData, and skips the
        // fallback that GetText applies.
        return TableManager.GetCommonTextData(1000000 + textIndex);
    }

 

	/// <summary>
	/// Most codes map to a fixed Shop index, e.g. "I_AddMove" gives Shop 10, which is code 1010010.
	/// isShopItem only changes the result for S_Ring, S_Cross, S_RainBowCandy, S_RingCross and
	/// I_Topping. Unknown codes give an empty string rather than the code.
	/// </summary>
	public static string GetItemName( string itemCode , bool isShopItem = false )
	{
		{
			if( itemCode == "S_AddMove_3" )
			{
				return GetText( TEXT_CATEGORY.Shop , 0 );
	        }
			else if( itemCode == "I_AddMove" )
			{
				return GetText( TEXT_CATEGORY.Shop , 10 );
	        }
			else if( itemCode == "I_SwitchBlock" )
			{
                return GetText( TEXT_CATEGORY.Shop , 19 );
            }
			else if( itemCode == "I_RemoveBlock" )
			{
                return GetText( TEXT_CATEGORY.Shop , 16 );
			}
			else if( itemCode == "I_AddBomb" )
			{
                return GetText( TEXT_CATEGORY.Shop , 13 );
			}
			else if ( itemCode == "S_Ring" )
			{
                if (isShopItem)
                {
                    return GetText(TEXT_CATEGORY.Shop, 79);
                }
                else
                {
                    return GetText(TEXT_CATEGORY.Shop, 2);
                }
			}
			else if ( itemCode == "S_Cross" )
			{
                if (isShopItem)
                {
                    return GetText(TEXT_CATEGORY.Shop, 80);
                }
                else
                {
                    return GetText(TEXT_CATEGORY.Shop, 4);
                }
			}
			else if( itemCode == "S_RainBowCandy" )
			{
                if (isShopItem)
                {
                    return GetText(TEXT_CATEGORY.Shop, 82);
                }
                else
                {
                    return GetText(TEXT_CATEGORY.Shop, 8);
                }
			}
			else if ( itemCode == "S_RingCross" )
			{
                if (isShopItem)
                {
                    return GetText(TEXT_CATEGORY.Shop, 81);
                }
                else
                {
                    return GetText(TEXT_CATEGORY.Shop, 6);
                }
			}
			else if( itemCode == "S_RainbowWater" )
			{
				// Literal text with no table lookup.
				return "Rainbow Water";
			}
			else if( itemCode == "I_Topping" )
			{
                if (isShopItem)
                {
                    return GetText(TEXT_CATEGORY.Shop, 83);
                }
                else
                {
                    return GetText(TEXT_CATEGORY.Shop, 25);
                }
			}
			else if( itemCode == "I_Recovery_Rblocks" )
			{
                return GetText(TEXT_CATEGORY.Shop, 28);
			}
			else if( itemCode == "I_Shuffle_Block" )
			{
                return GetText(TEXT_CATEGORY.Shop, 22);
			}
            else if (itemCode == "H_Full")
            {
                return GetText(TEXT_CATEGORY.Shop, 33);
            }
            else if (itemCode == "H_FreePlay_01")
            {
                return GetText(TEXT_CATEGORY.Shop, 35);
            }
            else if (itemCode == "H_FreePlay_02")
            {
                return GetText(TEXT_CATEGORY.Shop, 38);
            }
            else if (itemCode == "H_Slot_01")
            {
                return GetText(TEXT_CATEGORY.Shop, 40);
            }
			else if (itemCode == "T_Global")
			{
				return GetText( 1020035 );
			}
            else if (itemCode == "E_Unlock1")
            {
                return GetText(1020035);// Unlock episode 1
            }
            else if (itemCode == "E_Unlock2")
            {
                return GetText(1020035);// Unlock episode 2
            }
            else if (itemCode == "E_Unlock3")
            {
                return GetText(1020035);// Unlock episode 3
            }
			else if (itemCode == "GOLD")
			{
				return GetText( 1000084 );
			}
			else if (itemCode == "CUBE")
			{
				return GetText( 1020063 );
			}
			else if( itemCode == "BADGE" )
			{
				return GetText( 1020038 );
			}
		}

		return string.Empty;
	}


	/// <summary>
	/// Parallel to GetItemName, but with no shop variant. Codes such as RUBY, HEART and HappyDrink
	/// have a description here but no name in GetItemName. Unknown codes give an empty string.
	/// </summary>
	public static string GetItemDesc( string itemCode )
	{
		{
			if( itemCode == "S_AddMove_3" )
			{
				return GetText( TEXT_CATEGORY.Shop , 1 );
			}
			else if ( itemCode == "I_AddMove" )
			{
                return GetText( TEXT_CATEGORY.Shop , 11 );
			}
			else if( itemCode == "I_SwitchBlock" )
			{
                return GetText( TEXT_CATEGORY.Shop , 20 );
			}
			else if( itemCode == "I_RemoveBlock" )
			{
                return GetText( TEXT_CATEGORY.Shop , 17 );
			}
			else if( itemCode == "I_AddBomb" )
			{
                return GetText( TEXT_CATEGORY.Shop , 14 );
			}
			else if( itemCode == "S_Ring" )
			{
                return GetText( TEXT_CATEGORY.Shop , 3 );
			}
			else if( itemCode == "S_Cross" )
			{
                return GetText( TEXT_CATEGORY.Shop , 5 );
			}
			else if( itemCode == "S_RainBowCandy" )
			{
                return GetText( TEXT_CATEGORY.Shop , 9 );
			}
			else if( itemCode == "S_RingCross" )
			{
                return GetText( TEXT_CATEGORY.Shop , 7 );
			}
			else if( itemCode == "S_RainbowWater" )
			{
				return "Rainbow Water Desc";
			}
			else if( itemCode == "I_Topping" )
			{
                return GetText( TEXT_CATEGORY.Shop , 26 );
			}
			else if( itemCode == "I_Recovery_Rblocks" )
			{
                return GetText( TEXT_CATEGORY.Shop , 29 );
			}
			else if( itemCode == "I_Shuffle_Block" )
			{
                return GetText( TEXT_CATEGORY.Shop , 23 );
			}
            else if (itemCode == "H_Full")
            {
                return GetText(TEXT_CATEGORY.Shop, 34);
            }
            else if (itemCode == "H_FreePlay_01")
            {
                return GetText(TEXT_CATEGORY.Shop, 36);
            }
            else if (itemCode == "H_FreePlay_02")
            {
                return GetText(TEXT_CATEGORY.Shop, 39);
            }
            else if (itemCode == "H_Slot_01")
            {
                return GetText(TEXT_CATEGORY.Shop, 43);
            }
			else if (itemCode == "T_Global")
			{
				return GetText( 1020036 );
			}
			else if (itemCode == "GOLD")
			{
				return GetText( 1010050 );
			}
			else if ( itemCode == "RUBY")
			{
				return GetText( 1010051 );
			}
			else if ( itemCode == "HEART")
			{
				return GetText( 1010052 );
			}
			else if (itemCode == "CUBE")
			{
				return GetText( 1020022 );
			}
			else if( itemCode == "BADGE" )
			{
				return GetText( 1020010 );
			}
			else if( itemCode == "HappyDrink" )
			{
				return GetText( TEXT_CATEGORY.Shop , 32 );
			}
		}

		return string.Empty;
    }

    /// <summary>
    /// Only these four codes have usage text; any other code gives an empty string.
    /// </summary>
    public static string GetItemUseText( string itemCode )
    {
		if( itemCode == "S_Ring" )
		{
            return GetText(TEXT_CATEGORY.Shop, 70);
		}
		else if ( itemCode == "S_Cross" )
		{
            return GetText(TEXT_CATEGORY.Shop, 71);
		}
		else if ( itemCode == "S_RingCross" )
		{
            return GetText(TEXT_CATEGORY.Shop, 73);
		}
		else if( itemCode == "S_RainBowCandy" )
		{
            return GetText(TEXT_CATEGORY.Shop, 72);
		}

        return string.Empty;
    }

    /// <summary>
    /// The badge box code takes priority over type. Char gives the character name without costume,
    /// and Item and Heart go through GetItemName without the shop variant. A type not listed gives
    /// an empty string.
    /// </summary>
    public static string GetRandomBoxItemName(string randomBoxitemCode , RandomBoxData.ItemType type, int charId, string itemCode)
    {
        string name = string.Empty;

        if (randomBoxitemCode == "R_Badge_01") // badge Box
        {
            string charName = CharacterDefine.GetCharacterTypeName(charId, false);
            name = GetText(1020080);
            // The table text carries a "{character}" token that is replaced with the character
            // name.
            name = name.Replace("{character}", charName);
        }
        else if (type == RandomBoxData.ItemType.Char)
        {
            name = CharacterDefine.GetCharacterTypeName(charId, false);
        }
        else if (type == RandomBoxData.ItemType.Item)
        {
            name = GetItemName(itemCode , false );
        }
        else if (type == RandomBoxData.ItemType.Gold)
        {
            name = GetText(1000063); // coin
        }
        else if (type == RandomBoxData.ItemType.Badge)
        {
            name = GetText(1020038);
        }
        else if (type == RandomBoxData.ItemType.Ticket)
        {
            name = GetText(1000070);
        }
        else if (type == RandomBoxData.ItemType.Cube)
        {
            name = GetText(1020063);
        }
        else if (type == RandomBoxData.ItemType.Heart)
        {
		    name = GetItemName(itemCode , false );

        }

        return name;
    }

	/// <summary>
	/// Differs from GetRandomBoxItemName: Char uses the full name including costume, Gold, Ticket
	/// and Badge use other text, and Badge also fills in the character. The two if chains test
	/// different types, so at most one assignment applies.
	/// </summary>
	public static string GetRandomBoxItemNameGet(string randomBoxitemCode , RandomBoxData.ItemType type, int charId, int costumeId, string itemCode)
    {
        string name = string.Empty;

        if (randomBoxitemCode == "R_Badge_01") // badge Box
        {
			string charName = CharacterDefine.GetCharacterTypeName (charId, false);
            name = GetText(1020080);
			name = name.Replace("{character}", charName );

        }
		else
		{
			if (type == RandomBoxData.ItemType.Char)
			{
				name = CharacterDefine.GetFullName(charId, costumeId);
			}
			else if (type == RandomBoxData.ItemType.Item)
			{
				name = GetItemName(itemCode, false);
			}

			if (type == RandomBoxData.ItemType.Gold)
			{
				name = GetText(1000024);
			}
			else if (type == RandomBoxData.ItemType.Badge)
			{
				string charName = CharacterDefine.GetCharacterTypeName(charId, false);
				name = GetText(1020080);
				name = name.Replace("{character}", charName );
			}
			else if (type == RandomBoxData.ItemType.Ticket)
			{
				name = GetText(1020035);
			}
			else if (type == RandomBoxData.ItemType.Cube)
			{
				name = GetText(1020063);
			}
			else if (type == RandomBoxData.ItemType.Heart)
			{
				name = GetItemName(itemCode, false);

			}
		}

        return name;
    }
	
	/// <summary>
	/// Compares the stored language against SystemLanguage enum names; any other language falls
	/// back to English.
	/// </summary>
	public static string GetBackbuttonText()
	{
		string lang = LanguageManager.currentLanguage;

        if (lang == SystemLanguage.English.ToString())
        {
            return "Quit?";
        }
        else if (lang == SystemLanguage.Japanese.ToString())
        {
            return "ゲームを終了しますか？";
        }
        else if (lang == SystemLanguage.Chinese.ToString())
        {
            return "要退出遊戲嗎？";
        }
        else if (lang == SystemLanguage.Thai.ToString())
        {
            return "ออกจากเกมหรือไม่?";
        }

        return "Quit?";
	}
}
