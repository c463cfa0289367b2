// Stands in for the game server: HTTP on 127.0.0.1 with LormevexServerConnecter's protocol
// (form fields seq/hash/cmd/data, DES both ways, "hash|data" replies, "ERROR|data" refusals).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace GameServer
{
	// A refusal of the rules: the code's text from the game's own error table reaches the client's popup.
	public class Refusal : Exception
	{
		public int code;
		public int action;

		public Refusal(int code, int action = 1) : base(lormevex.ErrorMsgString.getErrStr(code).msg)
		{
			this.code = code;
			this.action = action;
		}
	}

	public partial class Server
	{
		public readonly int Port;
		public Catalogue Catalogue;
		// The text of each mail the server writes, by mail type, from mailtexts.json beside the catalogue.
		public Dictionary<string, string> MailTexts;
		public Dictionary<string, UserRecord> Users = new Dictionary<string, UserRecord>();
		// The server's clock; tests may replace it.
		public Func<DateTime> Clock = () => DateTime.UtcNow;

		private HttpListener listener;
		private Thread thread;
		private Random rng;
		private readonly object gate = new object();
		private int mailSeq;

		static readonly JsonSerializerSettings writeSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

		public Server(int port) : this(port, System.IO.Path.Combine(AppContext.BaseDirectory, "catalogue.json"))
		{
		}

		public Server(int port, string cataloguePath)
		{
			Port = port;
			Catalogue = Catalogue.Load(cataloguePath);
			MailTexts = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(cataloguePath), "mailtexts.json")));
			FillBoxItems();
			int seed;
			int.TryParse(Environment.GetEnvironmentVariable("GAME_RANDOM_SEED"), out seed);
			rng = new Random(seed);
		}

		public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }

		public void Start()
		{
			listener = new HttpListener();
			listener.Prefixes.Add(BaseUrl);
			listener.Start();
			thread = new Thread(Loop);
			thread.IsBackground = true;
			thread.Start();
		}

		public void Stop()
		{
			listener.Stop();
			listener.Close();
		}

		void Loop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception) { return; }
				byte[] body = Encoding.UTF8.GetBytes(Answer(new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd()));
				ctx.Response.ContentType = "text/plain; charset=utf-8";
				ctx.Response.ContentLength64 = body.Length;
				ctx.Response.OutputStream.Write(body, 0, body.Length);
				ctx.Response.Close();
			}
		}

		// One POST body in, one reply text out.
		public string Answer(string body)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (string pair in body.Split('&'))
			{
				int eq = pair.IndexOf('=');
				if (eq > 0) form[Uri.UnescapeDataString(pair.Substring(0, eq))] = Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
			}
			string cmd;
			form.TryGetValue("cmd", out cmd);
			lock (gate)
			{
				try
				{
					string data, hash;
					if (!form.TryGetValue("data", out data) || !form.TryGetValue("hash", out hash)) throw new Refusal(101, 3);
					string json = Des(false, "REQKEY00", "REQIV000", Convert.FromBase64String(data.Replace(' ', '+'))).TrimEnd('\0');
					if (SecurityData.SHAstring("HASH_SALT_TO_SERVER" + json) != hash) throw new Refusal(10002, 3);
					object reply = Dispatch(cmd, json);
					string j = Pad(JsonConvert.SerializeObject(reply, writeSettings));
					return SecurityData.SHAstring("HASH_SALT_TO_CLIENT" + j) + "|" + Encrypt(j);
				}
				catch (Exception e)
				{
					Refusal r = e as Refusal ?? new Refusal(108, 3);
					if (!(e is Refusal)) Console.Error.WriteLine("GameServer: " + e);
					ToC_ERROR err = new ToC_ERROR();
					err.cmd = cmd;
					err.action = r.action;
					err.message = r.Message;
					return "ERROR|" + Encrypt(Pad(JsonConvert.SerializeObject(err)));
				}
			}
		}

		// Spaces up to whole DES blocks, so the client's zero-padded decryption gives back exactly this text.
		static string Pad(string json)
		{
			int n = Encoding.UTF8.GetByteCount(json);
			return n % 8 == 0 ? json : json + new string(' ', 8 - n % 8);
		}

		static string Encrypt(string json)
		{
			return Convert.ToBase64String(DesBytes(true, "RESKEY00", "RESIV000", Encoding.UTF8.GetBytes(json)));
		}

		static string Des(bool encrypt, string key, string iv, byte[] input)
		{
			return Encoding.UTF8.GetString(DesBytes(encrypt, key, iv, input));
		}

		// The DES scheme of LormevexServerConnecter, from the peer's side.
		public static byte[] DesBytes(bool encrypt, string key, string iv, byte[] input)
		{
			DES des = DES.Create();
			des.Key = Encoding.UTF8.GetBytes(key);
			des.IV = Encoding.UTF8.GetBytes(iv);
			des.Padding = PaddingMode.Zeros;
			des.Mode = CipherMode.CBC;
			ICryptoTransform t = encrypt ? des.CreateEncryptor() : des.CreateDecryptor();
			return t.TransformFinalBlock(input, 0, input.Length);
		}

		static T Read<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json);
		}
	}
}
