// Unity's part for the game (shared/DESIGN.md §4): the data folder, the game server stand-in when no
// address is set, scene Init, the frame loop, the player's taps, swipes and keys, and the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Host
{
	public static class Launcher
	{
		// The screen: the UI and the world map; the board is printed as a grid.
		static readonly string[] screenRoots = { "UI Root", "tk2dScene" };
		static GameServer.Server server;

		public static bool Quitting { get { return Engine.QuitRequested; } }

		/// <summary>The game server stand-in the start runs (null when GAME_SERVER_URL names another).</summary>
		public static GameServer.Server Server { get { return server; } }

		/// <summary>Starts the game in scene Init, or in another scene as a developer would (Game: a test login played offline).</summary>
		public static void Start(string dataPath, string scene = "Init")
		{
			Directory.CreateDirectory(dataPath);
			Engine.DataPath = dataPath;
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL")))
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				server = new GameServer.Server(port);
				server.Start();
				Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.BaseUrl);
			}
			// Unity keeps the stage list inside the StagesData asset; here it is the XML file beside it.
			GameObject stages = (GameObject)Resources.Load("AssetFiles/StagesData", typeof(GameObject));
			stages.GetComponent<StagesData>().LoadStage(Resources.Load<TextAsset>("AssetFiles/StagesData").text);
			Engine.LoadScene(scene);
		}

		public static void Stop()
		{
			Engine.Quit();
			if (server == null) return;
			server.Stop();
			server = null;
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
		}

		/// <summary>Runs one input line: wait S, click NAME[#N], type NAME TEXT, swipe X Y DIR, drag DX DY [NAME[#N]], key escape, pause, resume, dump, quit.</summary>
		public static void Execute(string line, TextWriter output)
		{
			string[] w = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#")) return;
			string arg = w.Length > 1 ? w[1].Trim() : string.Empty;
			switch (w[0])
			{
				case "wait":
					float seconds;
					if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) { output.WriteLine("wait SECONDS"); return; }
					Engine.Run(seconds);
					break;
				case "click":
					GameObject go = FindActive(arg);
					if (go == null) { output.WriteLine("no active object " + arg); return; }
					if (go.GetComponent<Collider>() != null && !AnswersClick(go)) { Tap(go, output); break; }
					UICamera.Click(go);
					Engine.Frame();
					break;
				case "swipe": Swipe(arg.Split(' '), output); break;
				case "drag": Drag(arg.Split(' '), output); break;
				case "type":
					// type NAME TEXT: the text typed into that input field.
					string[] t = arg.Split(new[] { ' ' }, 2);
					GameObject field = FindActive(t[0]);
					UIInput input = field == null ? null : field.GetComponent<UIInput>();
					if (input == null) { output.WriteLine("no active input " + t[0]); return; }
					input.value = t.Length > 1 ? t[1] : string.Empty;
					break;
				case "key":
					if (arg != "escape") { output.WriteLine("unknown key " + arg); return; }
					Engine.PressKey(KeyCode.Escape);
					Engine.Frame();
					break;
				case "pause": Engine.Pause(true); Engine.Frame(); break;
				case "resume": Engine.Pause(false); Engine.Frame(); break;
				case "dump": output.Write(Dump()); break;
				case "quit": Engine.Quit(); break;
				default: output.WriteLine("unknown command " + w[0]); break;
			}
		}

		/// <summary>The active objects under the screen roots, one a line, with label texts, sprite names and toggle states.</summary>
		public static string Dump()
		{
			StringBuilder sb = new StringBuilder("scene " + Application.loadedLevelName + "\n");
			foreach (string name in screenRoots)
				foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
				{
					Transform t = (Transform)o;
					if (t.parent == null && t.name == name) DumpObject(t, 0, sb);
				}
			DumpBoard(sb);
			return sb.ToString();
		}

		// One line a row, top row first: a plain block's colour 1-6, o ring, + cross, * rainbow, ? another kind, . none.
		static void DumpBoard(StringBuilder sb)
		{
			GameObject go = GameObject.Find("GameMgr");
			GameMgr gm = go == null ? null : go.GetComponent<GameMgr>();
			if (gm == null || gm.GetBoard() == null) return;
			sb.Append("board ").Append(gm.boardWidth).Append('x').Append(gm.boardHeight).Append('\n');
			for (int y = gm.boardHeight - 1; y >= 0; y--)
			{
				sb.Append("  ");
				for (int x = 0; x < gm.boardWidth; x++)
				{
					Block b = gm.GetCell(x, y).block;
					BLOCK_TYPE type = b == null ? BLOCK_TYPE.NULL : b.blockType;
					sb.Append(type == BLOCK_TYPE.NULL ? '.' : type == BLOCK_TYPE.NORMAL ? (char)('1' + (int)b.blockColor)
						: type == BLOCK_TYPE.CIRCLE ? 'o' : type == BLOCK_TYPE.CROSS ? '+' : type == BLOCK_TYPE.RAINBOW ? '*' : '?');
				}
				sb.Append('\n');
			}
		}

		static void DumpObject(Transform t, int depth, StringBuilder sb)
		{
			if (!t.gameObject.activeSelf) return;
			sb.Append(' ', depth * 2).Append(t.name);
			UILabel label = t.GetComponent<UILabel>();
			if (label != null) sb.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
			UISprite sprite = t.GetComponent<UISprite>();
			if (sprite != null) sb.Append(" [").Append(sprite.spriteName).Append(']');
			UIToggle toggle = t.GetComponent<UIToggle>();
			if (toggle != null) sb.Append(toggle.value ? " (on)" : " (off)");
			tk2dBaseSprite tk = t.GetComponent<tk2dBaseSprite>();
			if (tk != null && tk.Collection != null) sb.Append(" <").Append(tk.Collection.name).Append(':').Append(SpriteName(tk)).Append('>');
			sb.Append('\n');
			for (int i = 0; i < t.childCount; i++) DumpObject(t.GetChild(i), depth + 1, sb);
		}

		// A collection keeps its sprites' names in the order their ids were given.
		static string SpriteName(tk2dBaseSprite sprite)
		{
			FieldInfo names = typeof(tk2dSpriteCollectionData).GetField("spriteNames", BindingFlags.NonPublic | BindingFlags.Instance);
			List<string> list = names == null ? null : names.GetValue(sprite.Collection) as List<string>;
			return list != null && sprite.spriteId >= 0 && sprite.spriteId < list.Count ? list[sprite.spriteId] : sprite.spriteId.ToString();
		}

		// The last made active object of that name or path, the one on top; NAME#N: the Nth made (rows of a list).
		static GameObject FindActive(string name)
		{
			int n = 0, hash = name.LastIndexOf('#');
			if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) name = name.Substring(0, hash);
			GameObject found = null;
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
			{
				Transform t = (Transform)o;
				if (!t.gameObject.activeInHierarchy) continue;
				string path = t.name;
				for (Transform p = t.parent; p != null && path.Length <= name.Length; p = p.parent) path = p.name + "/" + path;
				if (t.name != name && path != name && !path.EndsWith("/" + name)) continue;
				found = t.gameObject;
				if (--n == 0) break;
			}
			return found;
		}

		// Whether a script on the object takes NGUI's OnPress or OnClick (UIButton, UIEventListener, a game script).
		static bool AnswersClick(GameObject go)
		{
			const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
				for (Type t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
					if (t.GetMember("OnClick", MemberTypes.Method, any).Length + t.GetMember("OnPress", MemberTypes.Method, any).Length > 0) return true;
			return false;
		}

		// A world object with a collider and no NGUI handler: a finger down on its screen point, as the camera that draws
		// its layer shows it, for a frame, then up (the game's own raycast finds it).
		static void Tap(GameObject go, TextWriter output)
		{
			Camera cam = NGUITools.FindCameraForLayer(go.layer);
			if (cam == null) { output.WriteLine("no camera shows " + go.name); return; }
			Vector3 p = cam.WorldToScreenPoint(go.transform.position);
			Engine.SetMouse(new Vector3(p.x, p.y, 0f), true);
			Engine.Frame();
			Engine.SetMouse(new Vector3(p.x, p.y, 0f), false);
			Engine.Frame();
		}

		// Drags a finger from the middle of the screen by DX,DY pixels over a few frames, then lifts it (the world map scrolls so).
		// Named, the finger goes down on that object, which gets NGUI's OnPress, an OnDrag a step and OnPress(false) (a list row, a gacha box).
		static void Drag(string[] a, TextWriter output)
		{
			float dx, dy;
			if (a.Length < 2 || a.Length > 3 || !float.TryParse(a[0], NumberStyles.Float, CultureInfo.InvariantCulture, out dx)
				|| !float.TryParse(a[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dy)) { output.WriteLine("drag DX DY [NAME]"); return; }
			GameObject go = a.Length == 3 ? FindActive(a[2]) : null;
			if (a.Length == 3 && go == null) { output.WriteLine("no active object " + a[2]); return; }
			Vector3 start = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
			Engine.SetMouse(start, true);
			if (go != null) UICamera.Notify(go, "OnPress", true);
			Engine.Frame();
			for (int i = 1; i <= 5; i++)
			{
				Engine.SetMouse(start + new Vector3(dx * i / 5f, dy * i / 5f, 0f), true);
				if (go != null) UICamera.Notify(go, "OnDrag", new Vector2(dx / 5f, dy / 5f));
				Engine.Frame();
			}
			Engine.SetMouse(start + new Vector3(dx, dy, 0f), false);
			if (go != null) UICamera.Notify(go, "OnPress", false);
			Engine.Frame();
		}

		// Drags the block at cell X,Y one cell the way of DIR as a finger would: down, move, release.
		static void Swipe(string[] a, TextWriter output)
		{
			int x, y;
			if (a.Length != 3 || !int.TryParse(a[0], out x) || !int.TryParse(a[1], out y)) { output.WriteLine("swipe X Y LEFT|RIGHT|UP|DOWN"); return; }
			Vector3 step;
			switch (a[2].ToUpperInvariant())
			{
				case "LEFT": step = new Vector3(-60f, 0f, 0f); break;
				case "RIGHT": step = new Vector3(60f, 0f, 0f); break;
				case "UP": step = new Vector3(0f, 60f, 0f); break;
				case "DOWN": step = new Vector3(0f, -60f, 0f); break;
				default: output.WriteLine("unknown direction " + a[2]); return;
			}
			tk2dUIItem item = null;
			foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(BlockTouch)))
			{
				BlockTouch b = (BlockTouch)o;
				if (b.boardPosX == x && b.boardPosY == y) item = b.GetComponent<tk2dUIItem>();
			}
			if (item == null) { output.WriteLine("no block at " + x + "," + y); return; }
			Vector3 start = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
			Engine.SetMouse(start, true);
			Engine.Frame();
			item.SimulateDown();
			Engine.SetMouse(start + step, true);
			Engine.Frame();
			item.SimulateRelease();
			Engine.SetMouse(start + step, false);
			Engine.Frame();
		}
	}
}
