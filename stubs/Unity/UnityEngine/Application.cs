// Stand-in for UnityEngine.Application: level loading through the host's scene table, paths, Quit and OpenURL.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		static string pendingLevel;
		static AsyncOperation pendingOperation;

		public static int loadedLevel { get; private set; } = -1;
		public static string loadedLevelName { get; private set; } = "";
		/// <summary>
		/// A fixed value that code may set here, unlike Unity, where it is read-only and reports
		/// the device's current network.
		/// </summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("SLOTS_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "slotgame");
				Directory.CreateDirectory(path);
				return path;
			}
		}
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

		public static void Quit() { EngineHost.QuitRequested = true; }
		/// <summary>
		/// Does nothing here, where Unity opens the URL in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { }

		static string NameOf(int index)
		{
			return index >= 0 && index < EngineHost.SceneNames.Length ? EngineHost.SceneNames[index] : index.ToString();
		}
		public static void LoadLevel(int index) { LoadLevel(NameOf(index)); }
		public static void LoadLevel(string name) { pendingLevel = name; pendingOperation = null; }
		public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(NameOf(index)); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			pendingLevel = name;
			pendingOperation = new AsyncOperation();
			return pendingOperation;
		}

		/// <summary>At the frame's load point: drops the scene's objects and has the host build the pending one.</summary>
		internal static void RunPendingLoad()
		{
			if (pendingLevel == null) return;
			if (pendingOperation != null && !pendingOperation.allowSceneActivation) { pendingOperation.progress = 0.9f; return; }
			string name = pendingLevel;
			AsyncOperation op = pendingOperation;
			pendingLevel = null; pendingOperation = null;
			Engine.DestroyScene(false);
			loadedLevel = Array.IndexOf(EngineHost.SceneNames, name);
			loadedLevelName = name;
			Time.levelLoadTime = Time.time;
			EngineHost.SceneBuilder?.Invoke(name);
			if (op != null) { op.progress = 1f; op.isDone = true; }
			Engine.Broadcast("OnLevelWasLoaded", loadedLevel);
		}

		internal static void ResetState()
		{
			pendingLevel = null; pendingOperation = null;
			loadedLevel = -1; loadedLevelName = "";
		}
	}
}
