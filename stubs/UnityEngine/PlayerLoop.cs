// Stand-in for Unity's engine (UnityEngine): the scene and frame loop (PlayerLoop, driven by the host), Time, Application, Screen, SystemInfo.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		public static float frameTime = 1 / 30f;
		public static int frameCount { get; private set; }
		public static string currentScene { get; private set; }
		public static bool quitRequested;
		public static List<string> openedUrls = new List<string>();

		// Every GameObject and Component of the scene (prefabs included), in creation order.
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> components = new List<Component>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static string requestedScene;
		internal static double time, levelTime;
		internal static float deltaTime;
		internal const BindingFlags DeclaredFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		class DelayedDestroy
		{
			public Object target;
			public double due;
		}

		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static List<Object> doomed = new List<Object>();
		static List<DelayedDestroy> delayed = new List<DelayedDestroy>();
		static Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static bool building;

		public static IEnumerable<GameObject> sceneObjects
		{
			get
			{
				List<GameObject> live = new List<GameObject>();
				foreach (GameObject go in objects)
					if (!go.isPrefab && !go.destroyed)
						live.Add(go);
				return live;
			}
		}

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		public static void LoadScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
				throw new ArgumentException("PlayerLoop.LoadScene: no scene named " + name);
			foreach (GameObject go in objects)
				go.destroyed = true;
			foreach (Component component in components)
				component.destroyed = true;
			objects.Clear();
			components.Clear();
			coroutines.Clear();
			doomed.Clear();
			delayed.Clear();
			requestedScene = null;
			levelTime = 0;
			Camera.mainCamera = null;
			currentScene = name;

			// Awake is held back until the builder has filled the fields.
			building = true;
			try
			{
				build();
			}
			finally
			{
				building = false;
			}
			foreach (Component component in components.ToArray())
				Awaken(component);
		}

		public static void MakePrefab(GameObject go)
		{
			go.isPrefab = true;
			foreach (Transform child in go.transform.children)
				MakePrefab(child.gameObject);
		}

		public static void Frame()
		{
			frameCount++;
			deltaTime = frameTime;
			time += frameTime;
			levelTime += frameTime;
			Input.BeginFrame();

			// The list may grow while it runs: what Start creates starts too, before its first Update.
			for (int i = 0; i < components.Count; i++)
			{
				MonoBehaviour script = components[i] as MonoBehaviour;
				if (script != null && script.awoken && !script.started && script.enabled && script.IsLive())
				{
					script.started = true;
					SendMessage(script, "Start");
				}
			}
			// Only Start, Update and OnGUI are sent each frame; Unity also sends FixedUpdate and
			// LateUpdate, and calls OnGUI several times a frame for layout and events, where here
			// it comes once.
			SendToStarted(components.ToArray(), "Update");

			foreach (Coroutine coroutine in coroutines.ToArray())
				coroutine.Resume();
			coroutines.RemoveAll(IsFinished);

			foreach (Component component in components.ToArray())
			{
				AudioSource source = component as AudioSource;
				if (source != null && source.IsLive())
					source.Advance(deltaTime);
			}

			SendToStarted(components.ToArray(), "OnGUI");

			foreach (DelayedDestroy entry in delayed.ToArray())
			{
				if (entry.due <= time)
				{
					doomed.Add(entry.target);
					delayed.Remove(entry);
				}
			}
			DestroyDoomed();

			if (requestedScene != null)
				LoadScene(requestedScene);
		}

		static bool IsFinished(Coroutine coroutine)
		{
			return coroutine.finished;
		}

		// Only scripts running when the pass begins: one enabled or activated during it runs from the next frame.
		static void SendToStarted(Component[] snapshot, string message)
		{
			List<MonoBehaviour> running = new List<MonoBehaviour>();
			foreach (Component component in snapshot)
			{
				MonoBehaviour script = component as MonoBehaviour;
				if (script != null && script.started && script.enabled && script.IsLive())
					running.Add(script);
			}
			foreach (MonoBehaviour script in running)
			{
				if (script.enabled && script.IsLive())
					SendMessage(script, message);
			}
		}

		// Awake then OnEnable, once the object runs in the scene (not while a scene is built, not on prefabs).
		internal static void Awaken(Component component)
		{
			MonoBehaviour script = component as MonoBehaviour;
			if (building || script == null || script.awoken || !script.IsLive())
				return;
			script.awoken = true;
			SendMessage(script, "Awake");
			if (script.enabled && script.IsLive())
				SendMessage(script, "OnEnable");
		}

		internal static void Activated(GameObject go)
		{
			if (building || !go.IsLive())
				return;
			foreach (Component component in go.components.ToArray())
			{
				MonoBehaviour script = component as MonoBehaviour;
				if (script == null)
					continue;
				if (!script.awoken)
					Awaken(script);
				else if (script.enabled)
					SendMessage(script, "OnEnable");
			}
		}

		// Messages are found by name, any visibility, also inherited; a script's exception is reported and the loop goes on, as in Unity.
		internal static void SendMessage(MonoBehaviour script, string message)
		{
			MethodInfo method = FindMessage(script.GetType(), message);
			if (method == null)
				return;
			try
			{
				// For a message that is an iterator returning IEnumerator, such as a coroutine
				// Start, the returned enumerator is dropped and its body never runs; Unity runs
				// such a Start as a coroutine.
				method.Invoke(script, null);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException, script, message);
			}
		}

		static MethodInfo FindMessage(Type type, string message)
		{
			Dictionary<string, MethodInfo> found;
			if (!messages.TryGetValue(type, out found))
			{
				found = new Dictionary<string, MethodInfo>();
				messages[type] = found;
			}
			MethodInfo method;
			if (found.TryGetValue(message, out method))
				return method;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
				method = t.GetMethod(message, DeclaredFields, null, Type.EmptyTypes, null);
			found[message] = method;
			return method;
		}

		internal static void Report(Exception e, Object context, string where)
		{
			Console.Error.WriteLine("Exception in " + context.GetType().Name + "." + where + ": " + e);
		}

		internal static void RequestDestroy(Object target, float delay)
		{
			if (ReferenceEquals(target, null))
				return;
			if (delay > 0)
			{
				DelayedDestroy entry = new DelayedDestroy();
				entry.target = target;
				entry.due = time + delay;
				delayed.Add(entry);
			}
			else
				doomed.Add(target);
		}

		static void DestroyDoomed()
		{
			if (doomed.Count == 0)
				return;
			foreach (Object target in doomed.ToArray())
				DestroyNow(target);
			doomed.Clear();
			objects.RemoveAll(IsDestroyed);
			components.RemoveAll(IsDestroyed);
		}

		static bool IsDestroyed(Object target)
		{
			return target.destroyed;
		}

		/// <summary>
		/// No OnDestroy or OnDisable is sent, unlike Unity; a Transform on its own is skipped
		/// silently, where Unity refuses to destroy it and logs an error.
		/// </summary>
		static void DestroyNow(Object target)
		{
			if (target.destroyed)
				return;
			GameObject go = target as GameObject;
			Component component = target as Component;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray())
					DestroyNow(child.gameObject);
				foreach (Component part in go.components)
					part.destroyed = true;
				go.transform.SetParent(null);
			}
			else if (component is Transform)
				return;
			else if (component != null)
				component.gameObject.components.Remove(component);
			target.destroyed = true;
		}

		// Instantiate: clones a GameObject tree (or a Component's), remapping references into the tree.
		internal static Object Clone(Object original)
		{
			Component part = original as Component;
			GameObject source = part != null ? part.gameObject : original as GameObject;
			if (source == null)
				throw new ArgumentException("Instantiate: only GameObjects and Components can be cloned, not " + original);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> originals = new List<Component>();
			GameObject copy = CloneTree(source, null, map, originals);
			foreach (Component from in originals)
				((Component)map[from]).CopyFrom(from, map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = source.transform.position;
			foreach (Component from in originals)
				Awaken((Component)map[from]);
			return part != null ? map[part] : copy;
		}

		static GameObject CloneTree(GameObject from, Transform parent, Dictionary<Object, Object> map, List<Component> originals)
		{
			GameObject to = new GameObject(from.name);
			to.activeFlag = from.activeFlag;
			to.transform.SetParent(parent);
			map[from] = to;
			map[from.transform] = to.transform;
			originals.Add(from.transform);
			foreach (Component component in from.components)
			{
				if (component is Transform || component.destroyed)
					continue;
				Component made = (Component)Activator.CreateInstance(component.GetType(), true);
				to.Attach(made);
				map[component] = made;
				originals.Add(component);
			}
			foreach (Transform child in from.transform.children)
				CloneTree(child.gameObject, to.transform, map, originals);
			return to;
		}

		// Objects of the cloned tree map to their copies; arrays and List<T> are copied into new ones.
		internal static object CloneValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null)
				return null;
			Object unityObject = value as Object;
			if (unityObject != null)
			{
				Object mapped;
				return map.TryGetValue(unityObject, out mapped) ? mapped : unityObject;
			}
			Array array = value as Array;
			if (array != null && array.Rank == 1)
			{
				Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					arrayCopy.SetValue(CloneValue(array.GetValue(i), map), i);
				return arrayCopy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList listCopy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					listCopy.Add(CloneValue(item, map));
				return listCopy;
			}
			// Any other reference, such as an instance of a plain class, is shared with the
			// original here, whereas Unity gives the clone its own copy of a Serializable class.
			return value;
		}
	}

	// Simulated clock: advances by PlayerLoop.frameTime each frame, so runs are repeatable.
	public static class Time
	{
		public static float deltaTime { get { return PlayerLoop.deltaTime; } }
		public static float time { get { return (float)PlayerLoop.time; } }
		/// <summary>
		/// Simulated time as well, not wall-clock time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)PlayerLoop.time; } }
		public static float timeSinceLevelLoad { get { return (float)PlayerLoop.levelTime; } }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WiiPlayer = 6, WindowsEditor = 7, IPhonePlayer = 8, PS3 = 9, XBOX360 = 10, Android = 11, NaCl = 12, LinuxPlayer = 13, FlashPlayer = 15
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, Unknown
	}

	public static class Application
	{
		/// <summary>
		/// Settable and fixed until the host sets it; Unity reports the platform and system
		/// language actually running, read-only.
		/// </summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsEditor;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

		// The scene is replaced at the end of the frame.
		public static void LoadLevel(string name)
		{
			PlayerLoop.requestedScene = name;
		}

		public static void Quit()
		{
			// Only sets a flag for the host to read; Unity's player quits.
			PlayerLoop.quitRequested = true;
		}

		public static void OpenURL(string url)
		{
			// Recorded for the host instead of being opened in a browser as Unity does.
			PlayerLoop.openedUrls.Add(url);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed, settable sizes; in Unity these report the actual screen and cannot be set.
		/// </summary>
		public static int width { get; set; } = 320;
		public static int height { get; set; } = 480;
		public static float dpi { get; set; } = 160;
		public static int sleepTimeout { get; set; }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Fixed unless the host sets it, where Unity reports the device's own name.
		/// </summary>
		public static string deviceName { get; set; } = "PC";
	}
}
