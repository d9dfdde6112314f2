// Not part of Unity: the seam through which the host program and the tests drive the stand-in engine.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>Resources.Load(path) asks this for prefabs (null if none). GameObjects it creates are prefabs: outside the
		/// scene, no Awake/Start, not found by Find; Instantiate makes live copies. Each path is asked once (cached).</summary>
		public static Func<string, Object> PrefabProvider;
		/// <summary>Resources.LoadAll(folder) asks this for the prefab paths under a folder (each then goes to PrefabProvider).</summary>
		public static Func<string, string[]> PrefabList;
		/// <summary>Builds the objects of a scene, by scene name.</summary>
		public static Action<string> SceneBuilder;
		/// <summary>Build index -> scene name (LoadLevel(int)).</summary>
		public static string[] SceneNames = new string[0];
		/// <summary>Folder of data files that Resources.Load reads.</summary>
		public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
		/// <summary>Set by Application.Quit().</summary>
		public static bool QuitRequested;

		static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
		static double lastFrameReal = -1;

		/// <summary>Thread-safe; the action runs on the main loop at the next frame.</summary>
		public static void Post(Action a) { if (a != null) posted.Enqueue(a); }

		/// <summary>One frame: posted actions, pending level load, Start, FixedUpdate (and trigger contacts), Update, coroutines and Invoke
		/// timers, LateUpdate, destroy queue.</summary>
		public static void Frame()
		{
			double now = Time.realtimeSinceStartup;
			float real = lastFrameReal < 0 ? 0f : (float)(now - lastFrameReal);
			lastFrameReal = now;
			Time.frameCount++;
			Time.unscaledDeltaTime = real;
			Time.unscaledTime += real;
			Time.frameDelta = real * Time.timeScale;
			Time.time += Time.frameDelta;

			while (posted.TryDequeue(out Action a))
			{
				try { a(); } catch (Exception e) { Debug.LogException(e); }
			}
			Application.RunPendingLoad();
			Engine.RunStarts();
			RunFixedSteps();
			Engine.RunUpdate();
			Engine.RunTimers();
			Engine.RunLateUpdate();
			Engine.RunPreRender();
			Engine.RunDestroyQueue();
		}

		static void RunFixedSteps()
		{
			float step = Time.fixedDeltaTime;
			if (step <= 0) return;
			int steps = 0;
			Time.inFixedUpdate = true;
			try
			{
				while (Time.fixedTime + step <= Time.time && steps < 20)
				{
					Time.fixedTime += step;
					steps++;
					Engine.RunFixedUpdate();
					TriggerContacts.Step();
				}
				if (Time.fixedTime + step <= Time.time) Time.fixedTime = Time.time;
			}
			finally { Time.inFixedUpdate = false; }
		}

		/// <summary>Runs frames (about 60 a second, on the real clock) for that long.</summary>
		public static void Run(float seconds) { RunUntil(() => false, seconds); }

		/// <summary>Runs frames until done() is true or the timeout passes; returns done().</summary>
		public static bool RunUntil(Func<bool> done, float timeoutSeconds)
		{
			double end = Time.realtimeSinceStartup + timeoutSeconds;
			while (true)
			{
				if (done()) return true;
				if (Time.realtimeSinceStartup >= end) return false;
				double frameStart = Time.realtimeSinceStartup;
				Frame();
				int wait = (int)((1.0 / 60.0 - (Time.realtimeSinceStartup - frameStart)) * 1000);
				if (wait > 0) Thread.Sleep(wait);
			}
		}

		/// <summary>Destroys every object (DontDestroyOnLoad ones too) and clears the queues; PlayerPrefs are re-read.</summary>
		public static void Reset()
		{
			PlayerPrefs.Pin();
			Engine.Clear();
			while (posted.TryDequeue(out _)) { }
			Application.ResetState();
			PlayerPrefs.Reload();
			Resources.ClearCache();
			QuitRequested = false;
			Time.timeScale = 1f;
		}
	}
}
