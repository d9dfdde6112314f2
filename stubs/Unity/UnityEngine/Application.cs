// Stand-in for UnityEngine.Application: level loading through the host's scene table, paths, Quit and OpenURL.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		static string pendingLevel;
		static AsyncOperation pendingOperation;

		/// <summary>Every URL the code asked to open, in order.</summary>
		public static readonly List<string> OpenedURLs = new List<string>();

		public static int loadedLevel { get; private set; } = -1;
		public static string loadedLevelName { get; private set; } = "";
		public static bool isLoadingLevel { get { return pendingLevel != null; } }
		public static int levelCount { get { return EngineHost.SceneNames.Length; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static string version { get; set; } = "1.0";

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
		public static string temporaryCachePath { get { return Path.GetTempPath().TrimEnd('/', '\\'); } }

		public static void Quit() { EngineHost.QuitRequested = true; }
		public static void OpenURL(string url) { OpenedURLs.Add(url); }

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
			OpenedURLs.Clear();
		}
	}
}
