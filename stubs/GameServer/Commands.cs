// Stands in for the game server: the commands, each answered from the user's record and the catalogue.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		// Mail types as the client numbers them (MailType).
		const int HeartReceive = 0, HeartRequest = 1, ScoreBoast = 2, TicketRequest = 4, TicketReceive = 5;
		// An episode gate not yet opened (TICKET_UNLOCK.NONE).
		const int Locked = 0;

		object Dispatch(string cmd, string json)
		{
			if (cmd == "AUTH") return Auth(Read<ToS_AUTH>(json));
			if (cmd == "CHECK")
			{
				ToC_CHECK check = new ToC_CHECK();
				check.cmd = "ToC_CHECK";
				check.authUrl = BaseUrl;
				return check;
			}
			ToS_BASE b = Read<ToS_BASE>(json);
			UserRecord u;
			if (b == null || b.userId == null || !Users.TryGetValue(b.userId, out u) || u.accessToken != b.accessToken) throw new Refusal(100, 2);
			DateTime now = Clock();
			u.Refill(Catalogue, now);
			int ruby = u.ruby, gold = u.gold, life = u.life, fp = u.fp;

			ToC_BASE rep;
			switch (cmd)
			{
				case "INIT": rep = Init(u); break;
				case "LIFE_TICK": rep = new ToC_LIFE_TICK(); break;
				case "PLAY_GAME": rep = PlayGame(u, Read<ToS_PLAY_GAME>(json), now); break;
				case "FINISH_GAME": rep = FinishGame(u, Read<ToS_FINISH_GAME>(json)); break;
				case "USE_GAME_ITEM": rep = UseGameItem(u, Read<ToS_USE_GAME_ITEM>(json)); break;
				case "BUY_ITEM": rep = BuyItem(u, Read<ToS_BUY_ITEM>(json), now); break;
				case "MAIL_LIST": rep = new ToC_MAIL_LIST { mailList = new Dictionary<string, P_Mail>(u.mail) }; break;
				case "ACCEPT_MAIL": rep = AcceptMail(u, Read<ToS_ACCEPT_MAIL>(json)); break;
				case "SEND_MAIL": rep = SendMail(u, Read<ToS_SEND_MAIL>(json), now); break;
				case "STAGE_SCORE_LIST":
					int stage = Read<ToS_STAGE_SCORE_LIST>(json).stageNumber;
					ToC_STAGE_SCORE_LIST list = new ToC_STAGE_SCORE_LIST();
					list.stageNumber = stage;
					Ranking(u, stage, out list.topScore, out list.nearScore);
					rep = list;
					break;
				case "INVITED_LIST": rep = InvitedList(u); break;
				case "INVITE_FRIEND": rep = InviteFriend(u, Read<ToS_INVITE_FRIEND>(json)); break;
				case "EQUIP_CHARACTER": rep = EquipCharacter(u, Read<ToS_EQUIP_CHARACTER>(json)); break;
				case "SOCIAL_FLAG":
					u.socialFlag = Read<ToS_SOCIAL_FLAG>(json).socialFlag;
					rep = new ToC_SOCIAL_FLAG { socialFlag = u.socialFlag };
					break;
				case "COUPON": rep = Coupon(u, Read<ToS_COUPON>(json)); break;
				case "GOODS_INFO":
					rep = new ToC_GOODS_INFO { paidRuby = u.paidRuby, freeRuby = u.freeRuby, paidGold = u.paidGold, freeGold = u.freeGold, paidLife = 0, freeLife = u.life };
					break;
				case "REFRESH_RUBY": rep = new ToC_REFRESH_RUBY(); break;
				case "VERIFY_USER": rep = new ToC_VERIFY_USER { verifyFlag = 1 }; break;
				case "FRIENDS_DATAS": rep = new ToC_FRIENDS_DATAS { friendDatas = Friends(u), stageFriendDatas = StageFriends(u) }; break;
				case "REMOVE_USER":
					Users.Remove(u.userId);
					rep = new ToC_REMOVE_USER();
					break;
				case "WRITE_TIMELINE":
					ToS_WRITE_TIMELINE post = Read<ToS_WRITE_TIMELINE>(json);
					u.timeline.Add(post);
					rep = new ToC_WRITE_TIMELINE();
					rep.C_Popups = Notice("Posted to your LINE timeline.", post.feedNo == TIME_LINE_TYPE.TODAY ? "TIMELINE_EPISODE_CLEAR" : "TIMELINE_RESULT_RECORD");
					break;
				case "EVENT":
					string eventId = Read<ToS_EVENT>(json).eventId;
					if (!u.events.Contains(eventId)) u.events.Add(eventId);
					rep = new ToC_EVENT();
					break;
				case "ERROR_LOG": rep = new ToC_ERROR_LOG(); break;
				case "REQUEST_TICKET": rep = new ToC_REQUEST_TICKET(); break;
				case "OPTION": rep = new ToC_OPTION { optionType = Read<ToS_OPTION>(json).optionType, optionFlag = "1" }; break;
				default: throw new Refusal(101, 3);
			}
			u.Refill(Catalogue, now);
			rep.cmd = rep.GetType().Name;
			rep.C_Ruby = new P_ChangedRuby { changed = u.ruby - ruby, ruby = u.ruby };
			rep.C_Gold = new P_ChangedGold { changed = u.gold - gold, gold = u.gold };
			rep.C_Life = new P_ChangedLife { changed = u.life - life, life = u.life, nextLifeTime = u.NextLifeTime(Catalogue, now) };
			rep.C_FP = new P_ChangedFP { changed = u.fp - fp, fp = u.fp };
			rep.C_ItemDatas = new Dictionary<string, int>(u.items);
			rep.C_Badge = new Dictionary<string, int>(u.badges);
			rep.C_MailCount = u.mail.Count.ToString();
			return rep;
		}

		ToC_AUTH Auth(ToS_AUTH req)
		{
			if (req == null || string.IsNullOrEmpty(req.userId)) throw new Refusal(106, 2);
			UserRecord u;
			if (!Users.TryGetValue(req.userId, out u))
			{
				u = NewUser(req.userId);
				Users.Add(u.userId, u);
			}
			u.friendIds = req.friendIds ?? new string[0];
			u.accessToken = rng.Next().ToString("x8") + rng.Next().ToString("x8");
			ToC_AUTH rep = new ToC_AUTH();
			rep.cmd = "ToC_AUTH";
			rep.userId = u.userId;
			rep.accessToken = u.accessToken;
			rep.gameUrl = BaseUrl;
			rep.resourceUrl = BaseUrl;
			return rep;
		}

		// A new player's record from the catalogue's defaults; LINE messages start switched on.
		public UserRecord NewUser(string userId)
		{
			NewUser n = Catalogue.newUser;
			UserRecord u = new UserRecord();
			u.userId = userId;
			u.freeRuby = n.ruby;
			u.freeGold = n.gold;
			u.fp = n.fp;
			u.socialFlag = 1;
			u.life = n.life;
			u.lifeAnchor = Clock();
			foreach (KeyValuePair<string, int> pair in n.items) u.items[pair.Key] = pair.Value;
			foreach (int type in n.characterTypes) u.characters.Add(CharacterDefine.GetCharacterStringID(type, 0));
			for (int i = 0; i < n.equipped.Length && i < u.equipped.Length; i++) u.equipped[i] = CharacterDefine.GetCharacterStringID(n.equipped[i], 0);
			foreach (int g in Catalogue.episodeGates) u.episodes[g] = new P_Episode { episodeIndex = g, unlockType = Locked, friends = new string[0] };
			return u;
		}

		ToC_INIT Init(UserRecord u)
		{
			ToC_INIT rep = new ToC_INIT();
			rep.stageInfo = new P_Stage[u.frontier];
			for (int n = 1; n <= u.frontier; n++) rep.stageInfo[n - 1] = Stage(u, n);
			rep.stageNumber = u.frontier;
			rep.stageStar = Stage(u, u.frontier).star;
			rep.existCharacter = u.characters.ToArray();
			rep.friendDatas = Friends(u);
			rep.stageFriendDatas = StageFriends(u);
			rep.maxFP = Catalogue.maxFP;
			rep.socialFlag = u.socialFlag;
			// Coupon entry is offered to every player (Settings shows its button for coupon users).
			rep.options = new Dictionary<string, string> { { "COUPON_USER", "1" } };
			rep.C_Characters = Characters(u);
			rep.C_PriceData = Catalogue.price;
			rep.C_TextDatas = Catalogue.texts;
			rep.C_Episode = u.episodes.Values.ToArray();
			rep.C_Popups = Notices(u);
			return rep;
		}

		P_Popup[] Notices(UserRecord u)
		{
			if (Catalogue.notices == null) return null;
			return Catalogue.notices.Where(n => string.IsNullOrEmpty(n.eventId) || !u.events.Contains(n.eventId)).Select(n => new P_Popup
			{
				type = n.type, subType = n.subType, text = n.text, image = n.image,
				delay = n.delay, buttonType = n.buttonType, actionType = n.actionType, actionData = n.actionData,
				eventId = n.eventId, eventVal = n.eventVal, options = n.options,
			}).ToArray();
		}

		ToC_PLAY_GAME PlayGame(UserRecord u, ToS_PLAY_GAME req, DateTime now)
		{
			if (req.stageNumber < 1 || req.stageNumber > u.frontier) throw new Refusal(700);
			if (u.life == 0) throw new Refusal(720);
			string[] items = req.items ?? new string[0];
			foreach (string code in items)
			{
				int have;
				if (!u.items.TryGetValue(code, out have) || have < items.Count(x => x == code)) throw new Refusal(725);
			}
			u.SpendLife(Catalogue, now);
			foreach (string code in items) u.items[code]--;
			u.session = new PlaySession { sKey = rng.Next().ToString("x8"), stage = req.stageNumber };
			return new ToC_PLAY_GAME { items = items, sKey = u.session.sKey, continueItems = Catalogue.continueItems };
		}

		// Score -1 gives up, 0 loses; a win keeps the best score and stars and moves the frontier on,
		// except past an episode gate still locked.
		ToC_FINISH_GAME FinishGame(UserRecord u, ToS_FINISH_GAME req)
		{
			if (u.session == null || u.session.sKey != req.sCode) throw new Refusal(700);
			int stage = u.session.stage;
			u.session = null;
			P_Stage st = Stage(u, stage);
			ToC_FINISH_GAME rep = new ToC_FINISH_GAME();
			rep.playScore = req.playScore;
			if (req.playScore > 0)
			{
				string s = null;
				int star = 1;
				if (req.options != null && req.options.TryGetValue("STAR", out s)) int.TryParse(s, out star);
				star = Math.Max(1, Math.Min(3, star));
				rep.playStar = star;
				st.score = Math.Max(st.score, req.playScore);
				st.star = Math.Max(st.star, star);
				u.stages[stage] = st;
				int blocks = 0, fever = 0;
				if (req.playReward != null)
				{
					req.playReward.TryGetValue("GOLD", out blocks);
					req.playReward.TryGetValue("FEVER", out fever);
				}
				rep.playReward = new Dictionary<string, int> { { "LIFE", 1 }, { "RUBY", 1 }, { "GOLD", 100 + 10 * blocks } };
				if (fever > 0) rep.playReward.Add("FEVER", fever);
				if (u.life != -1) u.life++;
				u.freeRuby++;
				u.freeGold += 100 + 10 * blocks;
				P_Episode ep;
				bool locked = u.episodes.TryGetValue(stage, out ep) && ep.unlockType == Locked;
				if (stage == u.frontier && stage < Catalogue.maxStage && !locked) u.frontier++;
			}
			rep.bestScore = st.score;
			rep.bestStar = st.star;
			rep.stageNumber = u.frontier;
			rep.stageStar = Stage(u, u.frontier).star;
			rep.updatedFriendDatas = new P_Friend[0];
			rep.updatedStageFriendDatas = new P_StageFriend[0];
			Ranking(u, stage, out rep.topScore, out rep.nearScore);
			rep.C_Episode = u.episodes.Values.ToArray();
			return rep;
		}

		ToC_USE_GAME_ITEM UseGameItem(UserRecord u, ToS_USE_GAME_ITEM req)
		{
			int have;
			int amount = Math.Max(1, req.amount);
			if (!u.items.TryGetValue(req.itemCode ?? string.Empty, out have) || have < amount) return new ToC_USE_GAME_ITEM { useFlag = 0 };
			u.items[req.itemCode] = have - amount;
			return new ToC_USE_GAME_ITEM { useFlag = 1 };
		}

		// The price and bundle must be the catalogue's; the cost is taken before the item is granted.
		// Ruby packs are paid with real money through the store and never granted here.
		ToC_BUY_ITEM BuyItem(UserRecord u, ToS_BUY_ITEM req, DateTime now)
		{
			string section;
			P_BasePrice p = Catalogue.Find(req.itemCode, req.amount, out section);
			if (section == "ruby") throw new Refusal(5003);
			if (p == null || p.priceType != req.priceType || p.price != req.price) throw new Refusal(721);
			string code = p.itemCode;
			P_Episode gateEpisode = null;
			// An episode unlock is bought for the gate the user waits at, E_Unlock<n> with n tickets still missing.
			if (section == "episodeUnlockItem" && (!u.episodes.TryGetValue(u.frontier, out gateEpisode) || gateEpisode.unlockType != Locked
				|| code != "E_Unlock" + (3 - gateEpisode.friends.Length))) throw new Refusal(721);
			if (section == "continueData" && u.session == null) throw new Refusal(700);
			if (code == ItemCode.H_Slot_01 && u.items.ContainsKey(code) && u.items[code] > 0) throw new Refusal(721);
			if (u.Balance(p.priceType) < p.price)
			{
				throw new Refusal(p.priceType == "RUBY" ? 731 : p.priceType == "GOLD" ? 732 : 723);
			}
			u.Pay(p.priceType, p.price);

			ToC_BUY_ITEM rep = new ToC_BUY_ITEM();
			rep.itemCode = code;
			if (section == "item")
			{
				u.AddItem(code, p.amount);
				if (u.session != null && code.StartsWith("I_")) rep.buyFlag = 1;
			}
			else if (section == "gold")
			{
				u.freeGold += p.amount;
			}
			else if (code == ItemCode.H_Full)
			{
				if (u.life != -1) u.life = Math.Max(u.life, u.MaxLife(Catalogue));
				u.lifeAnchor = now;
			}
			else if (code == ItemCode.H_Slot_01)
			{
				u.items[code] = 1;
			}
			else if (Catalogue.freePlaySeconds.ContainsKey(code))
			{
				DateTime from = u.life == -1 && u.freePlayUntil > now ? u.freePlayUntil : now;
				u.life = -1;
				u.freePlayUntil = from.AddSeconds(Catalogue.freePlaySeconds[code]);
			}
			else if (section == "randomBox")
			{
				rep.reward = Roll(u, code);
				rep.C_Characters = Characters(u);
			}
			else if (section == "episodeUnlockItem")
			{
				Unlock(u, gateEpisode, 2);
				rep.openStage = gateEpisode.episodeIndex + 1;
				rep.C_Episode = u.episodes.Values.ToArray();
			}
			else if (section == "continueData")
			{
				rep.buyFlag = 1;
			}
			return rep;
		}

		P_RandomReward Roll(UserRecord u, string box)
		{
			BoxReward[] rewards = Catalogue.boxRewards[box];
			int roll = rng.Next(rewards.Sum(r => r.percent));
			BoxReward pick = rewards[rewards.Length - 1];
			foreach (BoxReward r in rewards)
			{
				if (roll < r.percent) { pick = r; break; }
				roll -= r.percent;
			}
			P_RandomReward reward = new P_RandomReward();
			reward.amount = Math.Max(1, pick.amount);
			if (pick.type == "Char")
			{
				reward.type = "CHAR";
				reward.rewardCode = CharacterDefine.GetCharacterStringID(pick.chara, pick.costume);
				if (!u.characters.Contains(reward.rewardCode)) u.characters.Add(reward.rewardCode);
			}
			else if (pick.type == "Gold")
			{
				reward.type = "GOLD";
				reward.rewardCode = "GOLD";
				u.freeGold += reward.amount;
			}
			else if (pick.type == "Badge")
			{
				// A character's badges, counted up to maxBadge, turn into its badge costume (BADGE_CHAR).
				reward.rewardCode = CharacterDefine.GetCharacterStringID(pick.chara, Catalogue.price.badgeStore.badgeLevel);
				string key = pick.chara.ToString();
				int have;
				u.badges.TryGetValue(key, out have);
				u.badges[key] = Math.Min(Catalogue.maxBadge, have + 1);
				reward.type = "BADGE";
				if (u.badges[key] >= Catalogue.maxBadge && !u.characters.Contains(reward.rewardCode))
				{
					reward.type = "BADGE_CHAR";
					u.badges[key] = 0;
					u.characters.Add(reward.rewardCode);
				}
			}
			else if (pick.type == "Heart")
			{
				// A heart prize is a heart item (H_Full: hearts refilled, as the shop's), named by its code.
				reward.type = "LIFE";
				reward.rewardCode = pick.code;
				if (u.life != -1) u.life = Math.Max(u.life, u.MaxLife(Catalogue));
			}
			else
			{
				reward.type = "ITEM";
				reward.rewardCode = pick.code;
				u.AddItem(pick.code, reward.amount);
			}
			return reward;
		}

		void Unlock(UserRecord u, P_Episode ep, int unlockType)
		{
			ep.unlockType = unlockType;
			ep.unlockAnimation = 1;
			if (u.frontier == ep.episodeIndex && u.frontier < Catalogue.maxStage && Stage(u, ep.episodeIndex).score > 0) u.frontier++;
		}

		ToC_ACCEPT_MAIL AcceptMail(UserRecord u, ToS_ACCEPT_MAIL req)
		{
			List<string> codes = new List<string>();
			if (string.IsNullOrEmpty(req.mailCode)) codes.AddRange(u.mail.Keys);
			else if (u.mail.ContainsKey(req.mailCode)) codes.Add(req.mailCode);
			else throw new Refusal(760);

			ToC_ACCEPT_MAIL rep = new ToC_ACCEPT_MAIL();
			rep.mailCode = req.mailCode;
			List<string> rewards = new List<string>();
			foreach (string code in codes)
			{
				P_Mail m = u.mail[code];
				u.mail.Remove(code);
				string sender = null;
				if (m.options != null) m.options.TryGetValue("SENDER", out sender);
				UserRecord from = sender != null && Users.ContainsKey(sender) ? Users[sender] : null;
				if (m.type == HeartRequest && from != null) Deliver(from, HeartReceive, u.userId, null);
				else if (m.type == TicketRequest && from != null) Deliver(from, TicketReceive, u.userId, null);
				if (string.IsNullOrEmpty(m.reward) || m.amount <= 0) continue;
				rewards.Add(m.reward + ":" + m.amount);
				if (m.reward == "LIFE") { if (u.life != -1) u.life += m.amount; }
				else if (m.reward == "GOLD") u.freeGold += m.amount;
				else if (m.reward == "RUBY") u.freeRuby += m.amount;
				else if (m.reward == "FP") u.fp = Math.Min(Catalogue.maxFP, u.fp + m.amount);
				else if (m.reward == ItemCode.T_Global) rep.openStage = Math.Max(rep.openStage, AddTicket(u, sender ?? ItemCode.T_Global));
				else u.AddItem(m.reward, m.amount);
			}
			rep.reward = rewards.ToArray();
			rep.mailList = new Dictionary<string, P_Mail>(u.mail);
			rep.C_Episode = u.episodes.Values.ToArray();
			return rep;
		}

		// A friend's ticket counts towards the gate the user waits at; three open it.
		int AddTicket(UserRecord u, string friend)
		{
			P_Episode ep;
			if (!u.episodes.TryGetValue(u.frontier, out ep) || ep.unlockType != Locked) return 0;
			if (friend == ItemCode.T_Global || !ep.friends.Contains(friend)) ep.friends = ep.friends.Concat(new[] { friend }).ToArray();
			if (ep.friends.Length < 3) return 0;
			Unlock(u, ep, 1);
			return ep.episodeIndex + 1;
		}

		void Deliver(UserRecord to, int type, string sender, Dictionary<string, string> options)
		{
			P_Mail m = new P_Mail();
			m.type = type;
			m.text = MailTexts[type.ToString()];
			m.expiredTime = 7 * 24 * 3600;
			m.amount = 1;
			m.reward = type == HeartReceive ? "LIFE" : type == TicketReceive ? ItemCode.T_Global : string.Empty;
			m.options = options != null ? new Dictionary<string, string>(options) : new Dictionary<string, string>();
			m.options["SENDER"] = sender;
			to.mail["M" + (++mailSeq).ToString("d6")] = m;
		}

		// Hearts and requests to one friend wait out a cooldown per mail type.
		ToC_SEND_MAIL SendMail(UserRecord u, ToS_SEND_MAIL req, DateTime now)
		{
			if (string.IsNullOrEmpty(req.friendId)) throw new Refusal(752);
			bool timed = req.mailType == HeartReceive || req.mailType == HeartRequest || req.mailType == TicketRequest;
			string key = req.friendId + ":" + req.mailType;
			DateTime until;
			if (timed && u.mailCooldowns.TryGetValue(key, out until) && until > now) throw new Refusal(750);
			if (timed) u.mailCooldowns[key] = now.AddSeconds(Catalogue.mailCooldownSeconds);
			UserRecord friend;
			if (Users.TryGetValue(req.friendId, out friend)) Deliver(friend, req.mailType, u.userId, req.options);
			if (req.mailType == HeartReceive) u.fp = Math.Min(Catalogue.maxFP, u.fp + 10);

			ToC_SEND_MAIL rep = new ToC_SEND_MAIL();
			rep.friendId = req.friendId;
			rep.mailType = req.mailType;
			rep.options = req.options;
			rep.resetTime = ResetTimes(u, req.friendId, now);
			if (req.mailType == ScoreBoast) rep.C_Popups = Notice("Sent to your friend.", "LINEMESSAGE_RESULT_SCOREBOAST");
			return rep;
		}

		// A message popup whose closing runs the client's action (PopupManager's action names).
		static P_Popup[] Notice(string text, string action)
		{
			return new[] { new P_Popup { type = "Normal", buttonType = "OK", text = text, actionType = action, options = new Dictionary<string, string>() } };
		}

		Dictionary<string, int> ResetTimes(UserRecord u, string friendId, DateTime now)
		{
			Dictionary<string, int> times = new Dictionary<string, int>();
			foreach (int type in new[] { HeartReceive, HeartRequest, TicketRequest })
			{
				DateTime until;
				times[type.ToString()] = u.mailCooldowns.TryGetValue(friendId + ":" + type, out until) && until > now ? (int)Math.Ceiling((until - now).TotalSeconds) : 0;
			}
			return times;
		}

		ToC_INVITED_LIST InvitedList(UserRecord u)
		{
			ToC_INVITED_LIST rep = new ToC_INVITED_LIST();
			rep.friendIds = u.invited.ToArray();
			rep.inviteCount = u.invited.Count;
			rep.inviteReward = new[] { "GOLD:" + Catalogue.inviteRewardGold };
			rep.inviteRewardProgress = Catalogue.inviteRewardProgress;
			rep.inviteRewardFlag = u.invited.Count >= Catalogue.inviteRewardProgress[0] ? 1 : 0;
			return rep;
		}

		ToC_INVITE_FRIEND InviteFriend(UserRecord u, ToS_INVITE_FRIEND req)
		{
			if (string.IsNullOrEmpty(req.friendId) || u.invited.Contains(req.friendId)) throw new Refusal(780);
			u.invited.Add(req.friendId);
			u.freeGold += Catalogue.inviteRewardGold;
			return new ToC_INVITE_FRIEND { inviteCount = u.invited.Count, reward = new[] { "GOLD:" + Catalogue.inviteRewardGold } };
		}

		ToC_EQUIP_CHARACTER EquipCharacter(UserRecord u, ToS_EQUIP_CHARACTER req)
		{
			if (req.equipCharacter == null || req.equipCharacter.Length != u.equipped.Length || req.equipCharacter.Any(c => !u.characters.Contains(c))) throw new Refusal(721);
			u.equipped = req.equipCharacter;
			return new ToC_EQUIP_CHARACTER();
		}

		ToC_COUPON Coupon(UserRecord u, ToS_COUPON req)
		{
			Coupon c;
			// The client shows the outcome only through a server popup.
			if (req.couponCode == null || !Catalogue.coupons.TryGetValue(req.couponCode, out c) || u.usedCoupons.Contains(req.couponCode))
				return new ToC_COUPON { couponFlag = 0, C_Popups = new[] { new P_Popup { type = "Normal", buttonType = "OK", text = "This coupon code is not valid or has already been used." } } };
			u.usedCoupons.Add(req.couponCode);
			P_Mail m = new P_Mail { type = 20, text = MailTexts["20"], expiredTime = 7 * 24 * 3600, reward = c.reward, amount = c.amount, options = new Dictionary<string, string>() };
			u.mail["C" + (++mailSeq).ToString("d6")] = m;
			return new ToC_COUPON { couponFlag = 1, C_Popups = new[] { new P_Popup { type = "Normal", buttonType = "OK", text = "Coupon accepted: the reward is in your mailbox." } } };
		}

		P_Stage Stage(UserRecord u, int n)
		{
			P_Stage st;
			return u.stages.TryGetValue(n, out st) ? st : new P_Stage();
		}

		// Ranks the user and friends on a stage: the top three, and the user with the ones just above and below.
		void Ranking(UserRecord u, int stage, out P_StageScore[] top, out P_StageScore[] near)
		{
			List<P_StageScore> all = new List<P_StageScore>();
			foreach (UserRecord r in Known(u).Concat(new[] { u }))
			{
				P_Stage st = Stage(r, stage);
				if (r == u || st.score > 0) all.Add(new P_StageScore { userId = r.userId, score = st.score, star = st.star });
			}
			all = all.OrderByDescending(s => s.score).ToList();
			for (int i = 0; i < all.Count; i++) all[i].rank = i + 1;
			top = all.Take(3).ToArray();
			int me = all.FindIndex(s => s.userId == u.userId);
			int from = Math.Max(0, Math.Min(me - 1, all.Count - 3));
			near = all.Skip(from).Take(3).ToArray();
		}

		IEnumerable<UserRecord> Known(UserRecord u)
		{
			return u.friendIds.Where(id => id != u.userId && Users.ContainsKey(id)).Select(id => Users[id]);
		}

		P_Friend[] Friends(UserRecord u)
		{
			DateTime now = Clock();
			return Known(u).Select(f => new P_Friend
			{
				userId = f.userId,
				stageNumber = f.frontier,
				stageStar = f.stages.Values.Sum(st => st.star),
				equipCharacter = f.equipped,
				socialFlag = f.socialFlag,
				mailResetTime = ResetTimes(u, f.userId, now),
			}).ToArray();
		}

		P_StageFriend[] StageFriends(UserRecord u)
		{
			return Known(u).GroupBy(f => f.frontier).Select(g => new P_StageFriend { stageNumber = g.Key, friendId = g.Select(f => f.userId).ToArray() }).ToArray();
		}

		P_Character[] Characters(UserRecord u)
		{
			return u.characters.Select(c => new P_Character { cType = c, slot = Array.IndexOf(u.equipped, c) }).ToArray();
		}

		// The store's box contents are shown from the same table the rolls use.
		void FillBoxItems()
		{
			foreach (P_RandomBox box in Catalogue.price.randomBox)
			{
				BoxReward[] rewards;
				if (!Catalogue.boxRewards.TryGetValue(box.itemCode, out rewards)) continue;
				box.items = rewards.Select(r => new P_RandomBoxItem
				{
					itemType = r.type,
					itemName = r.type == "Char" ? CharacterDefine.GetCharacterStringID(r.chara, r.costume) : r.type == "Item" || r.type == "Heart" ? r.code : r.type == "Gold" ? "COIN" : "LIFE",
				}).ToArray();
			}
		}
	}
}
