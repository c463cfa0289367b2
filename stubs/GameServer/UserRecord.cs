// Stands in for the game server: one user's record, kept in memory; every reply is computed from it.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public class PlaySession
	{
		public string sKey;
		public int stage;
	}

	public class UserRecord
	{
		public string userId;
		public string accessToken;
		public string[] friendIds = new string[0];
		public int paidRuby, freeRuby, paidGold, freeGold, fp, socialFlag;

		// Hearts: -1 while free play runs; lifeAnchor is when the next heart started to refill.
		public int life;
		public DateTime lifeAnchor;
		public DateTime freePlayUntil;

		public Dictionary<string, int> items = new Dictionary<string, int>();
		public List<string> characters = new List<string>();
		// Badges per character type ("0".."5").
		public Dictionary<string, int> badges = new Dictionary<string, int>();
		public string[] equipped = new string[4];
		public Dictionary<int, P_Stage> stages = new Dictionary<int, P_Stage>();
		public int frontier = 1;
		public Dictionary<int, P_Episode> episodes = new Dictionary<int, P_Episode>();
		public Dictionary<string, P_Mail> mail = new Dictionary<string, P_Mail>();
		public Dictionary<string, DateTime> mailCooldowns = new Dictionary<string, DateTime>();
		public List<string> invited = new List<string>();
		public List<string> usedCoupons = new List<string>();
		// Notice events the user answered (SendEvent); those notices are not sent again.
		public List<string> events = new List<string>();
		// Posts to the LINE timeline, as the server would make them for the user.
		public List<ToS_WRITE_TIMELINE> timeline = new List<ToS_WRITE_TIMELINE>();
		public PlaySession session;

		public int ruby { get { return paidRuby + freeRuby; } }
		public int gold { get { return paidGold + freeGold; } }

		public int MaxLife(Catalogue cat)
		{
			int slot;
			return items.TryGetValue(ItemCode.H_Slot_01, out slot) && slot > 0 ? cat.maxLifeWithSlot : cat.maxLife;
		}

		// Adds the hearts that refilled since the anchor, one per lifeSeconds up to the cap.
		public void Refill(Catalogue cat, DateTime now)
		{
			int max = MaxLife(cat);
			if (life == -1)
			{
				if (now < freePlayUntil) return;
				life = max;
				lifeAnchor = now;
				return;
			}
			if (life >= max)
			{
				lifeAnchor = now;
				return;
			}
			int n = (int)((now - lifeAnchor).TotalSeconds / cat.lifeSeconds);
			life = Math.Min(max, life + n);
			lifeAnchor = life >= max ? now : lifeAnchor.AddSeconds(n * cat.lifeSeconds);
		}

		public int NextLifeTime(Catalogue cat, DateTime now)
		{
			if (life == -1) return (int)Math.Ceiling((freePlayUntil - now).TotalSeconds);
			if (life >= MaxLife(cat)) return 0;
			return (int)Math.Ceiling(cat.lifeSeconds - (now - lifeAnchor).TotalSeconds);
		}

		public void SpendLife(Catalogue cat, DateTime now)
		{
			if (life == -1) return;
			if (life >= MaxLife(cat)) lifeAnchor = now;
			life--;
		}

		public int Balance(string priceType)
		{
			if (priceType == "RUBY") return ruby;
			if (priceType == "GOLD") return gold;
			if (priceType == "FP") return fp;
			return 0;
		}

		// Free money is spent before paid money.
		public void Pay(string priceType, int price)
		{
			if (priceType == "RUBY")
			{
				int free = Math.Min(freeRuby, price);
				freeRuby -= free;
				paidRuby -= price - free;
			}
			else if (priceType == "GOLD")
			{
				int free = Math.Min(freeGold, price);
				freeGold -= free;
				paidGold -= price - free;
			}
			else if (priceType == "FP")
			{
				fp -= price;
			}
		}

		public void AddItem(string code, int n)
		{
			int have;
			items.TryGetValue(code, out have);
			items[code] = have + n;
		}
	}
}
