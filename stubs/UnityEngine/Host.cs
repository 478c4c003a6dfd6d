// Stands in for the Unity engine: the player's frame loop (Start, Update, coroutines, LateUpdate, end of
// frame, destroys), Time, coroutine yields, Debug, Application, Screen and the other player settings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>What Unity's player does each frame, called by a host program or a test.</summary>
	public static class Host
	{
		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<AudioSource> audioSources = new List<AudioSource>();
		internal static readonly List<UnityEngine.Video.VideoPlayer> videoPlayers = new List<UnityEngine.Video.VideoPlayer>();
		internal static bool sceneLoadPending;
		internal static bool inEndOfFrame;
		static double lastFrameReal = -1;

		/// <summary>Set by tests: frames run back to back. realtimeSinceStartup skips 0.1 s ahead at each frame, so a
		/// game that paces its frames by that clock finds each deadline passed and never waits.</summary>
		public static bool unpaced;

		/// <summary>Where Debug.Log goes; default Console.WriteLine.</summary>
		public static Action<string> log = Console.WriteLine;

		/// <summary>Runs one frame: pending Starts, Updates, coroutines, LateUpdates, end of frame, destroys; then advances Time.
		/// Behaviours run by their DefaultExecutionOrder, those of one order in the order they were made.</summary>
		public static void Frame()
		{
			Input.BeginFrame();
			MonoBehaviour[] list = behaviours.OrderBy(b => b.methods.order).ToArray();
			foreach (MonoBehaviour b in list)
				if (!b.started && b.isActiveAndEnabled)
				{
					b.started = true;
					b.Call(b.methods.start);
				}
			foreach (MonoBehaviour b in list)
				if (b.started && b.isActiveAndEnabled) b.Call(b.methods.update);
			RunCoroutines(false);
			foreach (MonoBehaviour b in list)
				if (b.started && b.isActiveAndEnabled) b.Call(b.methods.lateUpdate);
			foreach (UnityEngine.Video.VideoPlayer v in videoPlayers.ToArray()) { try { v.Advance(); } catch (Exception e) { Report(e); } }
			inEndOfFrame = true;
			RunCoroutines(true);
			inEndOfFrame = false;
			ProcessDestroys();
			if (sceneLoadPending) LoadScene();
			foreach (AudioSource s in audioSources.ToArray()) s.Advance(Time.deltaTime);
			double now = Time.clock.Elapsed.TotalSeconds;
			Time.unscaledDeltaTime = lastFrameReal < 0 ? Time.deltaTime : (float)(now - lastFrameReal);
			lastFrameReal = now;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			if (unpaced) Time.skipped += 0.1;
		}

		/// <summary>Destroys all objects and clears Time, Input, scene and preference state, as a fresh start of the program.</summary>
		public static void Reset()
		{
			foreach (GameObject go in gameObjects.ToArray())
				if (go.transform.parent == null) go.DestroyNow();
			foreach (GameObject go in gameObjects.ToArray()) go.DestroyNow();
			gameObjects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			audioSources.Clear();
			AssetBundle.loaded.Clear();
			Resources.Clear();
			videoPlayers.Clear();
			sceneLoadPending = false;
			inEndOfFrame = false;
			lastFrameReal = -1;
			Time.time = 0f;
			Time.unscaledDeltaTime = 0f;
			Time.frameCount = 0;
			Input.Reset();
			Screen.Reset();
			QualitySettings.vSyncCount = 1;
			Application.hostQuitRequested = false;
			Application.targetFrameRate = -1;
			Application.backgroundLoadingPriority = ThreadPriority.BelowNormal;
			PlayerPrefs.Unload();
		}

		/// <summary>Calls OnApplicationFocus(hasFocus) on every behaviour, as the player does when the window gains or loses focus.</summary>
		public static void Focus(bool hasFocus)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.isActiveAndEnabled) b.Call(b.methods.onApplicationFocus, hasFocus);
		}

		/// <summary>What the player would draw: each active sprite renderer, by sorting layer and order.</summary>
		public static List<string> ScreenListing()
		{
			var shown = new List<(int layer, int order, int index, string line)>();
			int index = 0;
			foreach (GameObject go in gameObjects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					if (!(c is SpriteRenderer r) || c.destroyed || !r.enabled || r.sprite == null) continue;
					Vector3 p = go.transform.position;
					Color k = r.color;
					string line = string.Format(System.Globalization.CultureInfo.InvariantCulture,
						"{0}/{1} {2} sprite={3} pos=({4:0.##},{5:0.##}) color=({6:0.##},{7:0.##},{8:0.##},{9:0.##}){10}",
						r.sortingLayerName, r.sortingOrder, Path(go.transform), r.sprite.name, p.x, p.y, k.r, k.g, k.b, k.a,
						r.flipX ? " flipX" : "");
					shown.Add((SortingLayer.NameToID(r.sortingLayerName), r.sortingOrder, index++, line));
				}
			}
			return shown.OrderBy(s => s.layer).ThenBy(s => s.order).ThenBy(s => s.index).Select(s => s.line).ToList();
		}

		static string Path(Transform t) { return t.parent == null ? t.gameObject.name : Path(t.parent) + "/" + t.gameObject.name; }

		internal static void Report(Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || c.owner.go == null || c.owner.go.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
				if (c.Ready(endOfFrame)) c.Step();
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void ProcessDestroys()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] queue = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in queue) o.DestroyNow();
			}
		}

		static void LoadScene()
		{
			sceneLoadPending = false;
			foreach (GameObject go in gameObjects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) go.DestroyNow();
			ProcessDestroys();
			SceneManager.hostSceneBuilder?.Invoke();
		}
	}

	public static class Time
	{
		internal static readonly Stopwatch clock = Stopwatch.StartNew();

		/// <summary>Game time in seconds; advances by deltaTime (1/60) each frame.</summary>
		public static float time { get; internal set; }

		/// <summary>
		/// Fixed at 1/60 s, where Unity gives the measured, timeScale-scaled length of the last
		/// frame; so Time.time gains exactly one second per 60 frames, while unscaledDeltaTime
		/// follows the wall clock.
		/// </summary>
		public static float deltaTime { get { return 1f / 60f; } }

		public static float unscaledDeltaTime { get; internal set; }

		internal static double skipped;

		public static float realtimeSinceStartup { get { return (float)(clock.Elapsed.TotalSeconds + skipped); } }

		public static int frameCount { get; internal set; }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;

		public bool isDone { get { return done || Poll(); } }

		internal virtual bool Poll() { return false; }
	}

	/// <summary>A running coroutine: a stack of enumerators (nested ones on top) and what it waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		object wait;
		int waitFrame;
		bool waitInEndPhase;
		float waitUntil;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal void Step()
		{
			while (!done)
			{
				if (stack.Count == 0) { done = true; return; }
				IEnumerator top = stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Host.Report(e); done = true; return; }
				if (!moved) { stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				wait = y;
				waitFrame = Time.frameCount;
				waitInEndPhase = Host.inEndOfFrame;
				if (y is WaitForSeconds ws) waitUntil = Time.time + ws.seconds;
				return;
			}
		}

		internal bool Ready(bool endOfFrame)
		{
			switch (wait)
			{
				case WaitForEndOfFrame _:
					return endOfFrame && (Time.frameCount > waitFrame || !waitInEndPhase);
				case WaitForSeconds _:
					return !endOfFrame && Time.frameCount > waitFrame && Time.time >= waitUntil;
				case AsyncOperation op:
					return !endOfFrame && Time.frameCount > waitFrame && op.isDone;
				case WWW w:
					return !endOfFrame && Time.frameCount > waitFrame && w.isDone;
				case Coroutine c:
					return !endOfFrame && c.done;
				default:
					return !endOfFrame && Time.frameCount > waitFrame;
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Host.log?.Invoke(message?.ToString() ?? "Null"); }

		public static void LogWarning(object message) { Host.log?.Invoke("Warning: " + (message?.ToString() ?? "Null")); }

		public static void LogError(object message) { Host.log?.Invoke("Error: " + (message?.ToString() ?? "Null")); }

		/// <summary>
		/// Does nothing, where Unity clears the development build's console.
		/// </summary>
		public static void ClearDeveloperConsole() { }
	}

	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

	public static class Application
	{
		static string persistentPath, streamingPath;

		/// <summary>Set by Quit; the host stops running frames.</summary>
		public static bool hostQuitRequested;

		/// <summary>Folder for saves: settable; default $GAME_SAVE_DIR, else ./saves. Created on demand.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (persistentPath == null)
					persistentPath = System.IO.Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? "saves");
				Directory.CreateDirectory(persistentPath);
				return persistentPath;
			}
			set { persistentPath = value == null ? null : System.IO.Path.GetFullPath(value); }
		}

		/// <summary>The project's StreamingAssets/ folder (found next to src/ upward from the program or current folder); settable.</summary>
		public static string streamingAssetsPath
		{
			get { return streamingPath ?? (streamingPath = FindStreamingAssets()); }
			set { streamingPath = value; }
		}

		static string FindStreamingAssets()
		{
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (Directory.Exists(System.IO.Path.Combine(d.FullName, "StreamingAssets")) && Directory.Exists(System.IO.Path.Combine(d.FullName, "src")))
						return System.IO.Path.Combine(d.FullName, "StreamingAssets");
			return System.IO.Path.GetFullPath("StreamingAssets");
		}

		/// <summary>
		/// Only kept: Host.Frame never reads it, so the caller paces the frames, where Unity's
		/// player limits its frame rate to it.
		/// </summary>
		public static int targetFrameRate { get; set; } = -1;

		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

		public static void Quit()
		{
			PlayerPrefs.Save();
			hostQuitRequested = true;
		}

		/// <summary>Opens nothing: the address is logged.</summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }

		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen
	{
		static int w = 1920, h = 1080;

		public static int width { get { return w; } }

		public static int height { get { return h; } }

		public static bool fullScreen { get; set; } = true;

		public static Resolution currentResolution { get { return new Resolution { width = w, height = h, refreshRate = 60 }; } }

		/// <summary>The display's modes: one, 1920 x 1080 at 60 Hz.</summary>
		public static Resolution[] resolutions { get { return new[] { new Resolution { width = 1920, height = 1080, refreshRate = 60 } }; } }

		/// <summary>No display is measured here: 96 dots per inch.</summary>
		public static float dpi { get { return 96f; } }

		public static Rect safeArea { get { return new Rect(0f, 0f, w, h); } }

		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		/// <summary>
		/// preferredRefreshRate is ignored and currentResolution always reports 60 Hz, where Unity
		/// uses the requested rate in full screen.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			w = width;
			h = height;
			fullScreen = fullscreen;
		}

		internal static void Reset()
		{
			w = 1920;
			h = 1080;
			fullScreen = true;
			sleepTimeout = SleepTimeout.SystemSetting;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class QualitySettings
	{
		/// <summary>
		/// Only kept: nothing here waits for the display, where Unity syncs frames to it when the
		/// count is 1 or more.
		/// </summary>
		public static int vSyncCount { get; set; } = 1;
	}

	public static class Cursor
	{
		/// <summary>
		/// Only kept: no cursor is shown or hidden, where Unity hides the system cursor when this
		/// is false.
		/// </summary>
		public static bool visible { get; set; } = true;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// A SHA-1 of the machine and user names, so two users on one machine get different values,
		/// where Unity gives one identifier per device.
		/// </summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}

		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }

		public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }

		/// <summary>
		/// Always 0 here, where Unity reports the processor's frequency in MHz.
		/// </summary>
		public static int processorFrequency { get { return 0; } }

		public static int processorCount { get { return Environment.ProcessorCount; } }

		/// <summary>
		/// The memory the .NET garbage collector may use, in MB, which a container or memory limit
		/// can make smaller than the installed memory Unity reports.
		/// </summary>
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }

		/// <summary>
		/// Always 0 here, where Unity reports the graphics memory in MB.
		/// </summary>
		public static int graphicsMemorySize { get { return 0; } }

		public static string graphicsDeviceName { get { return "Null Device"; } }

		public static string graphicsDeviceVersion { get { return "NULL 1.0 [1.0]"; } }
	}

	/// <summary>Preferences kept in persistentDataPath/playerprefs.txt (one "kind key value" line each); Save writes the file.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;
		static bool dirty;

		static string File { get { return System.IO.Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				string file = File;
				if (values != null && loadedFrom == file) return values;
				values = new Dictionary<string, object>();
				loadedFrom = file;
				dirty = false;
				if (System.IO.File.Exists(file))
					foreach (string line in System.IO.File.ReadAllLines(file))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string key = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
						var inv = System.Globalization.CultureInfo.InvariantCulture;
						if (p[0] == "int" && int.TryParse(v, System.Globalization.NumberStyles.Integer, inv, out int i)) values[key] = i;
						else if (p[0] == "float" && float.TryParse(v, System.Globalization.NumberStyles.Float, inv, out float f)) values[key] = f;
						else if (p[0] == "string") values[key] = v;
					}
				if (!hooked)
				{
					hooked = true;
					AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (dirty) Save(); };
				}
				return values;
			}
		}

		static bool hooked;

		internal static void Unload()
		{
			if (values != null && dirty) Save();
			values = null;
			loadedFrom = null;
		}

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }

		public static float GetFloat(string key) { return Values.TryGetValue(key, out object v) && v is float f ? f : 0f; }

		public static string GetString(string key) { return Values.TryGetValue(key, out object v) && v is string s ? s : ""; }

		public static void SetInt(string key, int value) { Values[key] = value; dirty = true; }

		public static void SetFloat(string key, float value) { Values[key] = value; dirty = true; }

		public static void SetString(string key, string value) { Values[key] = value ?? ""; dirty = true; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key) { if (Values.Remove(key)) dirty = true; }

		public static void Save()
		{
			if (values == null) return;
			var inv = System.Globalization.CultureInfo.InvariantCulture;
			var lines = values.Select(kv => (kv.Value is int ? "int" : kv.Value is float ? "float" : "string") + "\t"
				+ Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(Convert.ToString(kv.Value, inv)));
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(loadedFrom));
			System.IO.File.WriteAllLines(loadedFrom, lines);
			dirty = false;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Set by the host: builds the first scene again after LoadScene.</summary>
		public static Action hostSceneBuilder;

		/// <summary>At the end of the frame destroys every object not kept by DontDestroyOnLoad and rebuilds the first scene.</summary>
		public static void LoadScene(int sceneBuildIndex) { Host.sceneLoadPending = true; }
	}
}
