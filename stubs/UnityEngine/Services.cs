// Stand-in for the Unity engine: time, screen, input, application, logging and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time, deltaTime, timeScale = 1;
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
		public static float dpi = 160;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { E, G, H, J, K, M, Q, R, Space, Escape }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>Input as the host sets it for a frame.</summary>
	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition;
		public static bool mouseHeld, mouseDown;
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0; }
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		internal static void afterFrame() { keys.Clear(); mouseDown = false; }
		internal static void clear() { touches = new Touch[0]; keys.Clear(); axes.Clear(); mouseHeld = mouseDown = false; }
	}

	public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, Android }

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		/// <summary>Ends the host's run: OnApplicationQuit to every behaviour, then PlayerPrefs saved.</summary>
		public static void Quit()
		{
			foreach (GameObject g in Host.objects.ToArray())
				if (g.activeInHierarchy) Host.sendAll(g, "OnApplicationQuit", null);
			PlayerPrefs.Save();
			Host.quit = true;
		}
	}

	public static class Handheld
	{
		public static void StopActivityIndicator() { }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	/// <summary>A plain text file of key=value lines, read at first use and written by Save.</summary>
	public static class PlayerPrefs
	{
		static string _path = "playerprefs.txt";
		static Dictionary<string, string> _data;
		public static string path { get { return _path; } set { _path = value; _data = null; } }
		static Dictionary<string, string> data
		{
			get
			{
				if (_data != null) return _data;
				_data = new Dictionary<string, string>();
				if (File.Exists(_path))
					foreach (string line in File.ReadAllLines(_path))
					{
						int i = line.IndexOf('=');
						if (i > 0) _data[line.Substring(0, i)] = line.Substring(i + 1);
					}
				return _data;
			}
		}
		public static void SetInt(string key, int value) { data[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { data[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) { data[key] = value; }
		public static int GetInt(string key, int defaultValue = 0)
		{
			int v;
			return HasKey(key) && int.TryParse(data[key], NumberStyles.Any, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}
		public static float GetFloat(string key, float defaultValue = 0)
		{
			float v;
			return HasKey(key) && float.TryParse(data[key], NumberStyles.Any, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}
		public static string GetString(string key, string defaultValue = "") { return HasKey(key) ? data[key] : defaultValue; }
		public static bool HasKey(string key) { return data.ContainsKey(key); }
		public static void DeleteAll() { data.Clear(); }
		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> p in data) lines.Add(p.Key + "=" + p.Value);
			File.WriteAllLines(_path, lines);
		}
	}
}
