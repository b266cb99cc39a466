// Stand-in for Unity's engine (UnityEngine): Input and touches (fed by the host), GUI text field, PlayerPrefs file and Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began, Moved, Stationary, Ended, Canceled
	}

	/// <summary>
	/// Only position, phase and fingerId exist here; Unity's Touch also carries deltaPosition,
	/// tapCount and more.
	/// </summary>
	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
		public int fingerId;
	}

	// The host sets the state between frames; each frame reads what was set before it, down/up against the frame before.
	public static class Input
	{
		static HashSet<string> heldButtons = new HashSet<string>();
		static HashSet<string> buttons = new HashSet<string>(), lastButtons = new HashSet<string>();
		static HashSet<int> heldMouse = new HashSet<int>();
		static HashSet<int> mouse = new HashSet<int>(), lastMouse = new HashSet<int>();
		static Dictionary<string, float> setAxes = new Dictionary<string, float>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static List<Touch> setTouches = new List<Touch>();
		static Touch[] frameTouches = new Touch[0];
		static bool reset;

		internal static void BeginFrame()
		{
			lastButtons = buttons;
			buttons = new HashSet<string>(heldButtons);
			lastMouse = mouse;
			mouse = new HashSet<int>(heldMouse);
			axes = new Dictionary<string, float>(setAxes);
			frameTouches = setTouches.ToArray();
			reset = false;
		}

		// Host side.
		public static void SetButton(string name, bool pressed)
		{
			if (pressed)
				heldButtons.Add(name);
			else
				heldButtons.Remove(name);
		}

		public static void SetMouseButton(int button, bool pressed)
		{
			if (pressed)
				heldMouse.Add(button);
			else
				heldMouse.Remove(button);
		}

		public static void SetAxis(string name, float value)
		{
			setAxes[name] = value;
		}

		public static void SetTouch(Vector2 position, TouchPhase phase)
		{
			Touch touch = new Touch();
			touch.position = position;
			touch.phase = phase;
			setTouches.Clear();
			setTouches.Add(touch);
		}

		public static void ClearTouch()
		{
			setTouches.Clear();
		}

		// Game side.
		public static int touchCount { get { return frameTouches.Length; } }
		public static Touch[] touches { get { return (Touch[])frameTouches.Clone(); } }

		public static Touch GetTouch(int index)
		{
			return frameTouches[index];
		}

		/// <summary>
		/// A name never set reads as released here, as in the down/up checks, whereas Unity throws
		/// an ArgumentException for a button not set up.
		/// </summary>
		public static bool GetButton(string name)
		{
			return !reset && buttons.Contains(name);
		}

		public static bool GetButtonDown(string name)
		{
			return !reset && buttons.Contains(name) && !lastButtons.Contains(name);
		}

		public static bool GetButtonUp(string name)
		{
			return !reset && lastButtons.Contains(name) && !buttons.Contains(name);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return !reset && mouse.Contains(button) && !lastMouse.Contains(button);
		}

		/// <summary>
		/// Returns the host's value unchanged, or 0 for an unknown name; Unity smooths keyboard and
		/// joystick axes and throws for a name not set up.
		/// </summary>
		public static float GetAxis(string name)
		{
			float value;
			return !reset && axes.TryGetValue(name, out value) ? value : 0;
		}

		public static bool anyKeyDown
		{
			get
			{
				if (reset)
					return false;
				foreach (string name in buttons)
					if (!lastButtons.Contains(name))
						return true;
				foreach (int button in mouse)
					if (!lastMouse.Contains(button))
						return true;
				return false;
			}
		}

		// Axes and buttons read as released, without down/up, for the rest of this frame.
		public static void ResetInputAxes()
		{
			reset = true;
		}
	}

	public enum TextAnchor
	{
		UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
	}

	public class GUIStyle
	{
		public int fontSize;
		public Font font;
		public TextAnchor alignment;
	}

	public class GUISkin
	{
		public GUIStyle label = new GUIStyle();
		public GUIStyle button = new GUIStyle();
		public GUIStyle box = new GUIStyle();
		public GUIStyle textField = new GUIStyle();
	}

	public static class GUI
	{
		static string typed;

		public static GUISkin skin { get; set; } = new GUISkin();
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		// What the last TextField showed, and in which frame, for the host's screen print.
		public static string lastTextField { get; private set; }
		public static int lastTextFieldFrame { get; private set; } = -1;

		// Host side: the next TextField returns this text once.
		public static void Type(string text)
		{
			typed = text;
		}

		/// <summary>
		/// Nothing is drawn and the text changes only through Type, unlike Unity, which renders the
		/// field and edits it from keyboard input.
		/// </summary>
		public static string TextField(Rect position, string text, int maxLength)
		{
			if (typed != null)
			{
				text = typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
				typed = null;
			}
			lastTextField = text;
			lastTextFieldFrame = PlayerLoop.frameCount;
			return text;
		}
	}

	// Kept in the file named by JELLY_PREFS (default playerprefs.txt), one "type<TAB>key<TAB>value" a line; written at every Set.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> entries = new Dictionary<string, object>();
		static string loadedPath;

		static string CurrentPath()
		{
			string path = Environment.GetEnvironmentVariable("JELLY_PREFS");
			if (string.IsNullOrEmpty(path))
				path = "playerprefs.txt";
			if (path != loadedPath)
			{
				loadedPath = path;
				entries.Clear();
				if (File.Exists(path))
				{
					foreach (string line in File.ReadAllLines(path))
					{
						string[] parts = line.Split('\t');
						int number;
						if (parts.Length != 3)
							continue;
						if (parts[0] == "S")
							entries[Unescape(parts[1])] = Unescape(parts[2]);
						else if (parts[0] == "I" && int.TryParse(parts[2], out number))
							entries[Unescape(parts[1])] = number;
					}
				}
			}
			return path;
		}

		static void Save()
		{
			string path = CurrentPath();
			List<string> keys = new List<string>(entries.Keys);
			keys.Sort(StringComparer.Ordinal);
			List<string> lines = new List<string>();
			foreach (string key in keys)
			{
				object value = entries[key];
				string kind = value is int ? "I" : "S";
				lines.Add(kind + "\t" + Escape(key) + "\t" + Escape(value.ToString()));
			}
			File.WriteAllLines(path, lines);
		}

		static string Escape(string text)
		{
			return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string text)
		{
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c == '\\' && i + 1 < text.Length)
				{
					char next = text[++i];
					c = next == 't' ? '\t' : next == 'n' ? '\n' : next == 'r' ? '\r' : next;
				}
				result.Append(c);
			}
			return result.ToString();
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			CurrentPath();
			object value;
			return entries.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			CurrentPath();
			object value;
			return entries.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		/// <summary>
		/// Each Set rewrites the whole file; Unity holds changes in memory and writes them on quit
		/// or on PlayerPrefs.Save, which has no public form here.
		/// </summary>
		public static void SetString(string key, string value)
		{
			CurrentPath();
			entries[key] = value ?? "";
			Save();
		}

		public static void SetInt(string key, int value)
		{
			CurrentPath();
			entries[key] = value;
			Save();
		}
	}

	public static class Debug
	{
		// To stderr, so that it stays out of what the host prints.
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}
	}
}
