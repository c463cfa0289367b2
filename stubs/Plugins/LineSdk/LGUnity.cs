// Stand-in for the LINE game SDK's Unity bridge (namespace LGUnity): a sign-in stand-in, no LINE service.
// callNative answers each request on a later frame with {"status","command","transactionId","serviceId",
// "RstMsg"}. "login" is followed by the onGameStart event (command 100) naming the player and the game server,
// from settings (environment variables): LINE_USER set signs in as that LINE user (loginType 0), unset as a
// guest (loginType 1); GAME_SERVER_URL is the game server's address; LINE_FRIENDS_FILE, if set, is a JSON list
// of friends [{"mid","displayName","pictureUrl","playsGame":true|false}] (getMyFriends answers all of them,
// getMyGameFriends those that play), else both lists are empty. Purchases always answer not paid.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace LGUnity
{
	public class LGUnityRequestDataModel
	{
		public string serviceId { get; set; }
		public string transactionId { get; set; }
		public string request { get; set; }
	}

	public class LGUnityResponseModel
	{
		public int status { get; set; }
		public int command { get; set; }
		public string transactionId { get; set; }
		public string serviceId { get; set; }
		public LGUnityJsonNode RstMsg { get; set; }
	}

	/// <summary>A value in an SDK answer. ToString is its JSON text (a string value: the string itself; none: "").</summary>
	public class LGUnityJsonNode
	{
		readonly JToken token;

		public LGUnityJsonNode(JToken token) { this.token = token; }

		public LGUnityJsonNode this[string key] { get { return new LGUnityJsonNode(token is JObject o ? o[key] : null); } }

		public override string ToString()
		{
			if (token == null || token.Type == JTokenType.Null) return string.Empty;
			return token is JValue v ? Convert.ToString(v.Value, System.Globalization.CultureInfo.InvariantCulture) : token.ToString(Formatting.None);
		}

		public static explicit operator string(LGUnityJsonNode node) { return node == null ? null : node.ToString(); }

		public override bool Equals(object o) { return o is string s ? ToString() == s : ReferenceEquals(this, o); }

		public override int GetHashCode() { return ToString().GetHashCode(); }
	}

	/// <summary>Reads the top-level values of an SDK answer.</summary>
	public class LGUnityJSONUtil
	{
		JObject root;

		public string jsonString { get; set; }

		public void makeReader() { root = LGUnityBehavior.Parse(jsonString) as JObject; }

		/// <summary>The value as text; null when the key is missing.</summary>
		public string GetVal(string key)
		{
			JToken t = root == null ? null : root[key];
			return t == null || t.Type == JTokenType.Null ? null : new LGUnityJsonNode(t).ToString();
		}

		public LGUnityJsonNode GetValJsonNode(string key) { return new LGUnityJsonNode(root == null ? null : root[key]); }
	}

	public class LGUnityController
	{
		public static LGUnityController Instance { get; } = new LGUnityController();

		/// <summary>The SDK's native objects; there are none here.</summary>
		public void cleanObject() { }
	}

	public class LGUnityBehavior : MonoBehaviour
	{
		public const string gGameObjectName = "LGUnityBehavior";

		// Events the SDK raises on its own, each with an answer's JSON text.
		public Action<string> onGameStart;
		public Action<string> onGamePause;
		public Action<string> onGameResume;
		public Action<string> onGameRestart;
		public Action<string> onGameExit;
		public Action<string> onNoticeResult;
		public Action<string> onInAppBillingResult;
		public Action<string> reverseCallbackFromCore;

		void Awake()
		{
			// The bridge object outlives scene loads, as the SDK's does.
			DontDestroyOnLoad(gameObject);
		}

		public void callNative(Action<string> callback, LGUnityRequestDataModel model)
		{
			StartCoroutine(Answer(callback, model));
		}

		IEnumerator Answer(Action<string> callback, LGUnityRequestDataModel model)
		{
			yield return null;
			string id = model.serviceId, tx = model.transactionId;
			switch (id)
			{
				case "init":
					callback(Json(0, 0, tx, id, new JObject { { "countryCode", "JP" }, { "languageCode", "en" } }));
					break;
				case "login":
					callback(Json(0, 0, tx, id, new JObject()));
					yield return null;
					if (onGameStart != null) onGameStart(Json(0, 100, tx, id, Launch()));
					break;
				case "getMyGameFriends":
				case "getMyFriends":
					callback(Json(0, 0, tx, id, new JObject { { "userList", Friends(id == "getMyGameFriends") } }));
					break;
				case "doInAppPurchase":
					JObject unpaid = new JObject { { "msg", "cancelled" } };
					callback(Json(1, 0, tx, id, unpaid));
					yield return null;
					if (onInAppBillingResult != null) onInAppBillingResult(Json(1, 0, tx, id, unpaid));
					break;
				default:
					callback(Json(0, 0, tx, id, new JObject()));
					break;
			}
		}

		static string Json(int status, int command, string transactionId, string serviceId, JObject rstMsg)
		{
			return new JObject
			{
				{ "status", status }, { "command", command }, { "transactionId", transactionId },
				{ "serviceId", serviceId }, { "RstMsg", rstMsg },
			}.ToString(Formatting.None);
		}

		/// <summary>The launch data of onGameStart: who signed in and where the game server is.</summary>
		static JObject Launch()
		{
			string user = Environment.GetEnvironmentVariable("LINE_USER");
			bool guest = string.IsNullOrEmpty(user);
			return new JObject
			{
				{ "loginType", guest ? 1 : 0 },
				{ "profile", new JObject { { "mid", guest ? "guest" : user }, { "displayName", guest ? "Guest" : user }, { "pictureUrl", "" } } },
				{ "serverAddress", new JObject { { "GAMESERVER_ADDRESS", Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "" } } },
			};
		}

		static JArray Friends(bool playersOnly)
		{
			string file = Environment.GetEnvironmentVariable("LINE_FRIENDS_FILE");
			if (string.IsNullOrEmpty(file)) return new JArray();
			JArray all = (JArray)Parse(File.ReadAllText(file));
			return new JArray(all.Where(f => !playersOnly || (bool?)f["playsGame"] == true));
		}

		internal static JToken Parse(string json)
		{
			using (JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
				return JToken.ReadFrom(reader);
		}
	}
}
