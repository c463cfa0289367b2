// Stands in for the game server: the store catalogue and game rules, read from catalogue.json beside the server.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace GameServer
{
	public class BoxReward
	{
		public string type;		// Char, Item, Gold, Heart, Badge (RandomBoxData.ItemType names for the display list)
		public int chara;
		public int costume;
		public string code;		// an Item or Heart prize's item code
		public int amount;
		public int percent;
	}

	public class NewUser
	{
		public int life;
		public int ruby;
		public int gold;
		public int fp;
		public Dictionary<string, int> items;
		public int[] characterTypes;
		public int[] equipped;
	}

	public class Coupon
	{
		public string reward;
		public int amount;
	}

	public class Catalogue
	{
		public P_PriceData price;
		public Dictionary<string, BoxReward[]> boxRewards;
		public Dictionary<string, int> freePlaySeconds;
		public NewUser newUser;
		public Dictionary<string, string> texts;
		public Dictionary<string, Coupon> coupons;
		public int[] episodeGates;
		public int lifeSeconds;
		public int maxLife;
		public int maxLifeWithSlot;
		public int maxStage;
		public int maxFP;
		// Notices and promos sent at INIT (P_Popup), none by default.
		public P_Popup[] notices;
		public int maxBadge;
		public int mailCooldownSeconds;
		public string continueItems;
		public int[] inviteRewardProgress;
		public int inviteRewardGold;

		public static Catalogue Load(string path)
		{
			return JsonConvert.DeserializeObject<Catalogue>(File.ReadAllText(path));
		}

		// The entry for a code and bundle size, and the price section it is listed in.
		public P_BasePrice Find(string itemCode, int amount, out string section)
		{
			section = null;
			if (price.ruby != null)
			{
				foreach (P_Ruby r in price.ruby)
				{
					if (r.itemCode == itemCode) { section = "ruby"; return null; }
				}
			}
			string[] names = { "gold", "life", "item", "continueData", "randomBox", "episodeUnlockItem" };
			P_BasePrice[][] lists = { price.gold, price.life, price.item, price.continueData, price.randomBox, price.episodeUnlockItem };
			for (int i = 0; i < lists.Length; i++)
			{
				if (lists[i] == null) continue;
				foreach (P_BasePrice p in lists[i])
				{
					if (p.itemCode == itemCode && p.amount == amount)
					{
						section = names[i];
						return p;
					}
				}
			}
			return null;
		}
	}
}
