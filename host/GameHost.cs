// The start: does Unity's part for the game's scripts. It starts the game server stand-in (unless the settings name a
// running one), points the game's settings at it, hands the scene and prefab tables to the stand-in engine, loads
// scene 0 and plays the commands a player types.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using SlotGameServer;
using UnityEngine;

namespace SlotHost
{
	public static class GameHost
	{
		public static SlotServer Server;
		static bool ownServer;

		/// <summary>Starts the server stand-in on loopback when no gate is set, then loads scene 0.</summary>
		public static void Start(SlotServer server = null)
		{
			ownServer = server == null && Environment.GetEnvironmentVariable("SLOTS_GATE_HOST") == null;
			if (ownServer)
			{
				server = new SlotServer();
				server.Start();
			}
			PointAt(server);
			LoadSplash();
		}

		/// <summary>Points the game's server settings at the stand-in (none: the settings stay as they are).</summary>
		public static void PointAt(SlotServer server)
		{
			Server = server;
			if (server == null)
				return;
			string http = SlotServer.Loopback + ":" + server.HttpPort;
			Environment.SetEnvironmentVariable("SLOTS_API_HOST", http);
			Environment.SetEnvironmentVariable("SLOTS_API_SCHEME", "http");
			Environment.SetEnvironmentVariable("SLOTS_MAINTENANCE_HOST", http);
			Environment.SetEnvironmentVariable("SLOTS_GATE_HOST", SlotServer.Loopback);
			Environment.SetEnvironmentVariable("SLOTS_GATE_PORT", server.GatePort.ToString(CultureInfo.InvariantCulture));
			Constants.IsProduction = true;
		}

		/// <summary>Hands the scene and prefab tables to the engine and loads scene 0.</summary>
		public static void LoadSplash()
		{
			EngineHost.Reset();
			EngineHost.SceneNames = SceneTable.Names;
			EngineHost.SceneBuilder = SceneTable.Build;
			EngineHost.PrefabProvider = PrefabTable.Load;
			EngineHost.PrefabList = PrefabTable.List;
			Application.LoadLevel(0);
			EngineHost.Run(0.5f);
		}

		/// <summary>What quitting the program does: the scenes go, and with the process its connection.</summary>
		public static void Stop()
		{
			EngineHost.Reset();
			if (Game.SlotGame.Server.API.POMELO_CLIENT != null)
				Game.SlotGame.Server.API.POMELO_CLIENT.disconnect();
			if (ownServer)
				Server.Stop();
			Server = null;
		}

		/// <summary>Plays one typed command and answers what it printed (empty for none).</summary>
		public static string Command(string line)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return "";
			switch (words[0])
			{
			case "click":
				return words.Length == 2 && Click(words[1]) ? "" : "no active object " + string.Join(" ", words.Skip(1));
			case "press":
				return words.Length == 3 && Press(words[1], Seconds(words[2])) ? "" : "no active object " + words[1];
			case "wait":
				EngineHost.Run(words.Length > 1 ? Seconds(words[1]) : 1f);
				return "";
			case "show":
				return Show();
			default:
				return "unknown command: " + words[0];
			}
		}

		static float Seconds(string text)
		{
			float seconds;
			return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) ? seconds : 0f;
		}

		/// <summary>How long a tap waits for its object to show, as a player waits for a button.</summary>
		public static float WaitForObject = 10f;

		/// <summary>What NGUI does on a tap of the active object NAME (a name or a path).</summary>
		public static bool Click(string name)
		{
			return Press(name, 0f);
		}

		/// <summary>Holds the active object NAME down for that long, then lets go: OnPress(true), OnPress(false), OnClick.</summary>
		public static bool Press(string name, float seconds)
		{
			EngineHost.RunUntil(() => Shown(name) != null, WaitForObject);
			GameObject target = Shown(name);
			Collider collider = target != null ? target.GetComponent<Collider>() : null;
			if (target == null || (collider != null && !collider.enabled))
				return false;
			UICamera.currentTouch = new UICamera.MouseOrTouch { current = target, pressed = target };
			UICamera.hoveredObject = target;
			Input.mousePosition = Camera.main != null ? Camera.main.WorldToScreenPoint(target.transform.position) : Vector3.zero;
			Input.mouseButtonsDown.Add(0);
			target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			EngineHost.Frame();
			Input.mouseButtonsDown.Clear();
			EngineHost.Run(seconds);
			target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			UICamera.currentTouch = null;
			EngineHost.Run(0.2f);
			return true;
		}

		/// <summary>The active object NAME, unless it is scaled down to nothing, as a closed popup is.</summary>
		static GameObject Shown(string name)
		{
			GameObject target = GameObject.Find(name);
			for (Transform t = target != null ? target.transform : null; t != null; t = t.parent)
				if (t.localScale.x == 0f || t.localScale.y == 0f)
					return null;
			return target;
		}

		/// <summary>The screen: the active objects, indented by depth, with their labels' text and sprites' names.</summary>
		public static string Show()
		{
			var text = new StringBuilder();
			text.Append("scene ").Append(Application.loadedLevelName);
			foreach (GameObject root in Roots())
				Show(root.transform, 0, text);
			return text.ToString();
		}

		static void Show(Transform t, int depth, StringBuilder text)
		{
			if (!t.gameObject.activeSelf || t.localScale.x == 0f || t.localScale.y == 0f)
				return;
			text.Append('\n').Append(' ', depth * 2).Append(t.name);
			UILabel label = t.GetComponent<UILabel>();
			if (label != null && label.text.Length > 0)
				text.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
			UnityEngine.UI.Text uiText = t.GetComponent<UnityEngine.UI.Text>();
			if (uiText != null && !string.IsNullOrEmpty(uiText.text))
				text.Append(" \"").Append(uiText.text.Replace("\n", "\\n")).Append('"');
			UISprite sprite = t.GetComponent<UISprite>();
			if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName))
				text.Append(" [").Append(sprite.spriteName).Append(']');
			for (int i = 0; i < t.childCount; i++)
				Show(t.GetChild(i), depth + 1, text);
		}

		static GameObject[] Roots()
		{
			return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject).ToArray();
		}
	}
}
