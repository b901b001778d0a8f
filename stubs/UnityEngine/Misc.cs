// Stand-in for Unity's engine: time, input, screen, logging, PlayerPrefs, Resources and Application.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public enum KeyCode { None, Return, Escape, LeftArrow, RightArrow, A, D }
	public enum CursorMode { Auto, ForceSoftware }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public static class Debug {
		public static void Log(object message) { Console.WriteLine("log: " + message); }
	}

	public static class Screen {
		/// <summary>
		/// These stay at 1280 by 720 unless code assigns them, unlike Unity, where these read-only
		/// values report the real screen or window size.
		/// </summary>
		public static int width = 1280, height = 720;
	}

	public static class Time {
		public static float deltaTime, time;
		public static float timeScale = 1;
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class QualitySettings {
		public static string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
	}

	// The host sets what is pressed for the next frame; the scripts read it during that frame.
	public static class Input {
		public static GameObject pointer;
		public static Vector3 mousePosition;
		public static string keyPending;
		public static bool[] buttonPending = new bool[2], releasePending = new bool[2], held = new bool[2];
		static string key;
		static bool[] down = new bool[2], up = new bool[2];

		internal static void BeginFrame() {
			key = keyPending;
			keyPending = null;
			for (int b = 0; b < 2; b++) {
				down[b] = buttonPending[b];
				up[b] = releasePending[b];
				if (down[b]) held[b] = true;
				if (up[b]) held[b] = false;
				buttonPending[b] = releasePending[b] = false;
			}
			Event.current = new Event();
			Event.current.keyCode = key == "return" ? KeyCode.Return : key == "escape" ? KeyCode.Escape : KeyCode.None;
			Event.current.button = down[1] || up[1] ? 1 : 0;
		}

		public static bool GetKeyDown(string name) { return key == name; }
		/// <summary>
		/// This is true only in the frame whose pending key was "return" or "escape" and matches
		/// code, so it covers those two keys for one frame, unlike Unity, where GetKey stays true
		/// for every frame any key is held.
		/// </summary>
		public static bool GetKey(KeyCode code) { return code != KeyCode.None && Event.current.keyCode == code; }
		public static bool GetMouseButtonDown(int button) { return down[button]; }
		public static bool GetMouseButtonUp(int button) { return up[button]; }
		public static bool GetMouseButton(int button) { return held[button]; }
	}

	// A plain key=value text file; its path is the setting WOLFWARS_PREFS (default: playerprefs.txt here).
	public static class PlayerPrefs {
		static Dictionary<string, string> values;

		static string Path { get { return Environment.GetEnvironmentVariable("WOLFWARS_PREFS") ?? "playerprefs.txt"; } }

		static Dictionary<string, string> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, string>();
					if (File.Exists(Path)) {
						foreach (string line in File.ReadAllLines(Path)) {
							int eq = line.IndexOf('=');
							if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
						}
					}
				}
				return values;
			}
		}

		public static void Reload() { values = null; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue) { return HasKey(key) ? Values[key] : defaultValue; }
		public static int GetInt(string key) {
			int value;
			return HasKey(key) && int.TryParse(Values[key], out value) ? value : 0;
		}
		public static void SetString(string key, string value) { Values[key] = value; }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
		public static void Save() {
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in Values) lines.Add(pair.Key + "=" + pair.Value);
			File.WriteAllLines(Path, lines);
		}
	}

	public static class Resources {
		internal static Dictionary<string, Object> registry = new Dictionary<string, Object>();
		public static void Register(string path, Object obj) { registry[path] = obj; }
		public static Object Load(string path) { return registry.ContainsKey(path) ? registry[path] : null; }
	}

	public static class Application {
		public static int loadedLevel;
		public static void LoadLevel(int level) { Engine.pendingLevel = level; }
		public static void Quit() { Engine.quit = true; }
	}
}
