/*
 * Keeps the shop catalog and the player's owned item counts in one lazily created shared instance.
 * LoadDatas takes table rows, each a List<object>, and rebuilds the per-type lists, the random box
 * content dictionaries and myItemDic; then it feeds every row into storeItemList through
 * AddStoreItem. Only inGameItem and StartItem rows, plus the I_AddBomb entry added at the end,
 * become owned items in myItemDic. Owned counts are saved in PlayerPrefs under "{code}_quentity"
 * keys. FirstClientData and LoadClientData only visit keys already in myItemDic, so they do
 * nothing useful until LoadDatas has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class StoreDatas
{
    /// <summary>
    /// PlayerPrefs key template for owned counts, e.g. code "I_AddMove" gives the key
    /// "I_AddMove_quentity".
    /// </summary>
    private const string keyQuentityFormat = "{0}_quentity";

    /// <summary>
    /// Created on the first read of instance and reused after that.
    /// </summary>
    private static StoreDatas _instance = null;

    /// <summary>
    /// Owned items by item code; LoadDatas stores new StoreItemData objects here, separate from the
    /// catalog entries, except for I_AddBomb.
    /// </summary>
    public Dictionary<string , StoreItemData > myItemDic = new Dictionary<string , StoreItemData >();
    private Dictionary<string , StoreItemData > storeItemDic = new Dictionary<string , StoreItemData >();
    /// <summary>
    /// Catalog entries; AddStoreItem keeps at most one entry per (itemCode, quentity) pair.
    /// </summary>
    private List<StoreItemData > storeItemList = new List<StoreItemData >();

    public List<StoreItemData > inGameItems = new List<StoreItemData>();
    public List<StoreItemData > startItems = new List<StoreItemData>();
    public List<StoreItemData > continueItems = new List<StoreItemData>();
    public List<StoreItemData > goldItems = new List<StoreItemData>();
    public List<StoreItemData > heartItems = new List<StoreItemData>();
    public List<StoreItemData > rubyItems = new List<StoreItemData>();
    public List<StoreItemData > randomBoxItems = new List<StoreItemData>();
    public List<StoreItemData > episodeUnlockItems = new List<StoreItemData>();

    /// <summary>
    /// Reward entries per random box item code, with quantity and percent parsed from the row's
    /// data[8].
    /// </summary>
    public Dictionary< string , System.Collections.Generic.List< RandomBoxData > > randomBoxDatas = new Dictionary<string, System.Collections.Generic.List<RandomBoxData>>();
    /// <summary>
    /// Display entries per random box item code, parsed from data[7]; these carry no quantity or
    /// percent.
    /// </summary>
    public Dictionary< string , System.Collections.Generic.List< RandomBoxData > > randomBoxDisplayDatas = new Dictionary<string, System.Collections.Generic.List<RandomBoxData>>();

	public List< string > itemDisplayList = new List<string>();

    /// <summary>
    /// Private so that instance is the only way to get an object.
    /// </summary>
    private StoreDatas()
    {
    }

    public void ClearStoreItem()
    {
        // Only the catalog list is emptied; the per-type lists and myItemDic keep their contents.
        storeItemList.Clear();
    }

    public void AddStoreItem( string itemCode , StoreItemData data )
    {
        // Duplicates are matched on code and quantity together, so the same code with quantities
        // 100 and 500 gives two entries. A second row with an equal pair is dropped and the first
        // one stays. data.quentity must already hold its final value when this is called.
        if( GetStoreItem( itemCode , data.quentity ) == null )
        {
            storeItemList.Add( data );
        }
    }
    
    /// <summary>
    /// Linear search that returns the first entry matching both code and quantity, or null.
    /// </summary>
    public StoreItemData GetStoreItem( string itemCode , int count )
    {
        for( int i = 0; i < storeItemList.Count; i++ )
        {
            StoreItemData data = storeItemList[ i ];
            if( data.itemCode == itemCode && data.quentity == count )
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Ignores quantity and returns the earliest-added entry with this code, or null.
    /// </summary>
    public StoreItemData GetStoreItem( string itemCode )
    {
        for( int i = 0; i < storeItemList.Count; i++ )
        {
            StoreItemData data = storeItemList[ i ];
            if( data.itemCode == itemCode )
            {
                return data;
            }
        }

        return null;
    }
    

    /// <summary>
    /// Returns a new list that may be empty but is never null; an empty result is also logged as an
    /// error.
    /// </summary>
    public List< StoreItemData > GetStoreItemList( string itemCode )
    {
        List< StoreItemData > list = new List<StoreItemData>() ;
        for( int i = 0; i < storeItemList.Count; i++ )
        {
            StoreItemData data = storeItemList[ i ];
            if( data.itemCode == itemCode )
            {
                list.Add( data );
            }
        }
        
        if( list.Count == 0 )
        {
            Debug.LogError("GetStoreItemList(string itemCode) " + itemCode );
        }

        return list;
    }

    public static StoreDatas instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new StoreDatas();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Writes 50 to every owned item's key but leaves the in-memory quentity values unchanged, so
    /// LoadClientData is needed to pick them up.
    /// </summary>
    public void FirstClientData()
    {
        {
            foreach( string key in myItemDic.Keys )
            {
                UnityEngine.PlayerPrefs.SetInt( string.Format( keyQuentityFormat , key ) , 50 );
            }
        }
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a key that was never written, so items missing from storage
    /// load as 0.
    /// </summary>
    public void LoadClientData()
    {
        {
            foreach( string key in myItemDic.Keys )
            {
                myItemDic[ key ].quentity = UnityEngine.PlayerPrefs.GetInt( string.Format( keyQuentityFormat , key ) );
            }
        }
    }

    /// <summary>
    /// Unlike BuyItem and UseItem, an unknown code gives null instead of throwing.
    /// </summary>
    public StoreItemData GetMyStoreItemData( string itemCode )
    {
        Debug.Log("GetMyStoreItemData " + itemCode );

        if( myItemDic.ContainsKey( itemCode ) )
        {
            return myItemDic[ itemCode ];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// The code must be in myItemDic, otherwise the indexer throws KeyNotFoundException. The total
    /// is clamped before saving: 995 plus 10 gives 1005, which is stored as 999.
    /// </summary>
    public void BuyItem( string itemCode , int count )
    {
        myItemDic[ itemCode ].quentity += count;
        if( myItemDic[ itemCode ].quentity > 999 )
        {
            myItemDic[ itemCode ].quentity = 999;
        }
        UnityEngine.PlayerPrefs.SetInt( string.Format( keyQuentityFormat , itemCode ) , myItemDic[ itemCode ].quentity );
    }

    /// <summary>
    /// Nothing changes while online. Offline, the count drops by one but never below 0, and the
    /// value is saved even when it was already 0.
    /// </summary>
    public void UseItem( string itemCode)
    {
        if( NetworkManager.online == false )
        {
            if( myItemDic[ itemCode ].quentity > 0 )
            {
                myItemDic[ itemCode ].quentity--;
            }
            UnityEngine.PlayerPrefs.SetInt( string.Format( keyQuentityFormat , itemCode ) , myItemDic[ itemCode ].quentity );
        }
    }

    public int GetStartItemCount ()
    {
        return startItems.Count;
    }

    public StoreItemData GetStartItemData( int index )
    {
        // Index accessors like this one throw ArgumentOutOfRangeException for an index outside the
        // list.
        return startItems[ index ];
    }

    public int GetInGameItemCount ()
    {
        return inGameItems.Count;
    }

    /// <summary>
    /// First in-game item with this code in load order, or null.
    /// </summary>
    public StoreItemData GetInGameItemData( string itemCode )
    {
        for( int i = 0; i < inGameItems.Count; i++ )
        {
            if( inGameItems[ i ].itemCode == itemCode )
                return inGameItems[ i ];
        }
        return null;
    }

    public StoreItemData GetInGameItemData( int index )
    {
        return inGameItems[ index ];
    }

    /// <summary>
    /// First continue item with this code in load order, or null.
    /// </summary>
    public StoreItemData GetContinueItemData( string itemCode )
    {
        for( int i = 0; i < continueItems.Count; i++ )
        {
            if( continueItems[ i ].itemCode == itemCode )
                return continueItems[ i ];
        }
        return null;
    }

    public int GetGoldItemCount ()
    {
        return goldItems.Count;
    }

    public StoreItemData GetGoldItemData( int index )
    {
        return goldItems[ index ];
    }

    public int GetHeartItemCount ()
    {
        return heartItems.Count;
    }

    public StoreItemData GetHeartItemData( int index )
    {
        return heartItems[ index ];
    }


    public int GetRandomBoxItemCount ()
    {
        return randomBoxItems.Count;
    }

    public StoreItemData GetRandomItemData( int index )
    {
        return randomBoxItems[ index ];
    }

    /// <summary>
    /// Expected row layout: [1] code, [2] description, [3] type, [4] gold price, [5] ruby price,
    /// [6] FP price, [7] display contents, [8] reward contents or gold quantity, [9] required
    /// stars.
    /// </summary>
    public void LoadDatas( List<object> dataList )
    {
        // storeItemList is not cleared here; ClearStoreItem does that, and AddStoreItem skips
        // pairs it already holds.
        myItemDic.Clear();
        storeItemDic.Clear();
        inGameItems.Clear();
        startItems.Clear();
		continueItems.Clear ();
        goldItems.Clear();
        heartItems.Clear();
        rubyItems.Clear();
        randomBoxItems.Clear();
        randomBoxDisplayDatas.Clear();
        randomBoxDatas.Clear();
        itemDisplayList.Clear();
        
		foreach ( List<object> data in dataList )
		{
            StoreItemData storeItem = new StoreItemData();
            storeItem.itemCode = (string)data[1];
            storeItem.desc = (string)data[2];
            // Numeric cells must be boxed long; unboxing straight to int would throw
            // InvalidCastException.
            int priceGold = (int) (long)data[4] ;
            int priceEternal = (int) (long)data[5] ;
            int price = (int) (long)data[6] ;
			// Gold price wins over ruby, and a positive FP price overrides both. For example, gold
			// 100, ruby 0 and FP 5 give price 5 of type "FP". When all three are 0, price and
			// priceType keep their defaults.
			if( priceGold > 0)
			{
				storeItem.price = priceGold;
				storeItem.priceType = "GOLD";
			}
			else if( priceEternal > 0)
			{
				storeItem.price = priceEternal;
                storeItem.priceType = "RUBY";
			}
			if( price > 0 )
			{
                storeItem.price = price;
                storeItem.priceType = "FP";
			}

            storeItem.need_star = (int)(long) data[9];
            
            string type = (string)data[3];
			// "CoinItem" rows are treated as "GoldItem" from here on, both for list placement and
			// for the stored type.
			if( type == "CoinItem" )
			{
				type = "GoldItem";
			}
            storeItem.type = type;


            if( type == "inGameItem" )
            {
                inGameItems.Add( storeItem );
            }
            else if( type == "StartItem" )
            {
                startItems.Add( storeItem );
            }
            else if( type == "ContinueItem" )
            {
                continueItems.Add( storeItem );
            }
            else if( type == "GoldItem" )
            {
                // Takes the text after the first colon as the gold quantity, e.g. "x:500" gives
                // 500. It throws if there is no colon or the part is not an integer.
                string str = (string)data[8] ;
                string[] splits = str.Split(':');
                storeItem.quentity = int.Parse( splits[ 1 ] );
                goldItems.Add( storeItem );
            }
			else if( type == "HeartItem")
			{
				heartItems.Add( storeItem );
			}
			else if( type == "RandomBoxItem" )
			{
				randomBoxItems.Add( storeItem );

                string itemString = (string)data[7];//존재하는 아이템 모두
                List<RandomBoxData> list = parseRandomBoxData( itemString , true);
                // Dictionary.Add throws ArgumentException if two RandomBoxItem rows share a code.
                randomBoxDisplayDatas.Add( storeItem.itemCode , list );

                string itemString2 = (string)data[8];//보상 아이템 정보
                List<RandomBoxData> list2 = parseRandomBoxData(itemString2, false);
                randomBoxDatas.Add(storeItem.itemCode, list2);
            }
			
			// The owned copy is made before quantity is raised to 1 below, so it keeps the row's
			// unadjusted quantity.
			if( type == "inGameItem" || 
				type == "StartItem" 
				)
			{
	            StoreItemData fakeItem = new StoreItemData();
                fakeItem.Copy( storeItem );
                // Throws if two owned-type rows share a code.
                myItemDic.Add( storeItem.itemCode , fakeItem );
			}

            // Only gold rows set a quantity, so every other row enters the catalog under (code,
            // 1).
            if (storeItem.quentity <= 0)
            {
                storeItem.quentity = 1;

            }

			instance.AddStoreItem( storeItem.itemCode , storeItem );
		}

        {
            // Added after all rows. The same object goes into both myItemDic and the catalog, and
            // its quantity is never set. If a row already used this code as an owned item,
            // myItemDic.Add throws.
            StoreItemData storeItem = new StoreItemData();
            storeItem.itemCode = "I_AddBomb";
            storeItem.desc = string.Empty ;
            storeItem.need_star = 0;
            myItemDic.Add( storeItem.itemCode , storeItem );
			instance.AddStoreItem( storeItem.itemCode , storeItem );
        }


    }


    /// <summary>
    /// Checks prefixes in order and the first match wins; any name matching none of them maps to
    /// "char".
    /// </summary>
    private string GetBoxType(string name)
    {
        if (name == "COIN")
            return "coin";
        else if (name.StartsWith("CUBE"))
            return "cube";
        else if (name.StartsWith("TICKET"))
            return "ticket";
        else if (name.StartsWith("I_"))
            return "item";
        else if (name.StartsWith("S_"))
            return "item";
        else if (name.StartsWith("C_"))
            return "item";
        else if (name.StartsWith("GoldItem"))
            return "item";
        else if (name.StartsWith("HeartItem"))
            return "item";
        else
            return "char";
    }

    private int GetItemIDByName(string item)
    {
        foreach (string convCode in Enum.GetNames(typeof(ItemCode)))
            Console.WriteLine(convCode);
        return 0;
    }

    private int GetCharaTypeId(string name)
    {
        string[] splits = name.Split('_');

        if (splits == null || splits.Length < 2)
        {
            Debug.LogError("RandomBoxData GetCharacterId error " + name);
        }

        return CharacterDefine.GetCharacterTypeId(splits[0]);
    }

    /// <summary>
    /// The costume id is the integer after the first underscore, e.g. "x_3" gives 3.
    /// </summary>
    private int GetCostumeId(string name)
    {
        string[] splits = name.Split('_');
        if (splits == null || splits.Length < 2)
        {
            Debug.LogError("RandomBoxData GetCostumeId error " + name);
        }

        return int.Parse(splits[1]);
    }

    /// <summary>
    /// Entries are separated by '|', and each entry is name[:quantity:percent]. Display mode reads
    /// only the name, while reward mode needs all three fields. Percent is parsed with the
    /// invariant culture, so "12.5" reads the same on any device locale.
    /// </summary>
    private List<RandomBoxData> parseRandomBoxData(string itemString , bool isDisplayRandomBox)
    {
        List<RandomBoxData> list = new List<RandomBoxData>();

        string[] strings = itemString.Split('|');

        float totalPercent = 0f;
        for (int j = 0; j < strings.Length; j++)
        {
            RandomBoxData boxData = new RandomBoxData();

            string item = strings[j];
            string[] itemSplits = item.Split(':');
            string itemName = itemSplits[0];

            // Anything not matched below stays Char. The checks run in order, so an exact "COIN"
            // is Gold but "COINS" matches no rule and falls through to Char, and a name starting
            // with "GOLD" is Item even if it contains "_BG_".
            RandomBoxData.ItemType itemType = RandomBoxData.ItemType.Char;
            if (itemName == "COIN")
            {
                itemType = RandomBoxData.ItemType.Gold;
            }
            else if (itemName.StartsWith("CUBE"))
            {
                itemType = RandomBoxData.ItemType.Cube;
            }
            else if (itemName.StartsWith("TICKET"))
            {
                itemType = RandomBoxData.ItemType.Ticket;
            }
            else if (itemName.StartsWith("I_"))
            {
                itemType = RandomBoxData.ItemType.Item;
            }
            else if (itemName.StartsWith("S_"))
            {
                itemType = RandomBoxData.ItemType.Item;
            }
            else if (itemName.StartsWith("C_"))
            {
                itemType = RandomBoxData.ItemType.Item;
            }
            else if (itemName.StartsWith("GoldItem"))
            {
                itemType = RandomBoxData.ItemType.Item;
            }
            else if (itemName.StartsWith("HeartItem"))
            {
                itemType = RandomBoxData.ItemType.Item;
            }
            else if (itemName.StartsWith("LIFE") )
            {
                itemType = RandomBoxData.ItemType.Item;
            }
	        else if( itemName.StartsWith("GOLD") )
	        {
		        itemType = RandomBoxData.ItemType.Item;
	        }
            else if (itemName.StartsWith("RANDOM_BG")) // item random
            {
                itemType = RandomBoxData.ItemType.Badge;
            }
            else if (itemName.Contains("_BG_")) // item 확정
            {
                itemType = RandomBoxData.ItemType.Badge;
            }

            boxData.name = itemName;
            boxData.itemType = itemType;

            if (itemType == RandomBoxData.ItemType.Char)
            {
                // A Char name must have an underscore followed by an integer, e.g. "x_2" gives
                // costume 2. A name without an underscore throws IndexOutOfRangeException.
                string[] splits = itemName.Split('_');

                boxData.charId = CharacterDefine.GetCharacterTypeId(splits[0]);
                boxData.costumeId = int.Parse(splits[1]);
            }
            else if (itemType == RandomBoxData.ItemType.Item)
            {
                boxData.itemCode = itemName;
            }
            else if (itemType == RandomBoxData.ItemType.Badge)
            {
                // In reward mode, "_BG_" is collapsed to "_" before the same split, so "x_BG_4"
                // becomes "x_4" with costume 4. RANDOM_BG names and display-mode badges leave both
                // ids unset.
                if (!isDisplayRandomBox && itemName.Contains("_BG_"))
                {
					string newItemName = itemName.Replace ("_BG_", "_");
                    string[] splits = newItemName.Split ('_');

                    boxData.charId = CharacterDefine.GetCharacterTypeId(splits[0]);
                    boxData.costumeId = int.Parse(splits[1]);
                }
            }

            if (isDisplayRandomBox)
            {
                list.Add(boxData);
            }
            else
            {
                // Reward entries without a quantity or percent field throw
                // IndexOutOfRangeException here.
                boxData.quentity = int.Parse(itemSplits[1]);
                boxData.percent = float.Parse(itemSplits[2], System.Globalization.CultureInfo.InvariantCulture);

                totalPercent += boxData.percent;

                list.Add(boxData);
            }
        }



        return list;
    }
}
