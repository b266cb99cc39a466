// Stand-in for Unity's engine (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, Coroutine and attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// False for null and for objects already destroyed (Unity's "fake null").
		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static Object Instantiate(Object original)
		{
			return PlayerLoop.Clone(original);
		}

		// Deferred: the object goes at the end of the frame.
		public static void Destroy(Object obj)
		{
			PlayerLoop.RequestDestroy(obj, 0);
		}

		public static void Destroy(Object obj, float t)
		{
			PlayerLoop.RequestDestroy(obj, t);
		}

		/// <summary>
		/// Only components are searched, so asking for GameObject returns an empty array here,
		/// whereas Unity returns the active GameObjects.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (Component component in PlayerLoop.components)
				if (type.IsInstanceOfType(component) && component.IsLive())
					found.Add(component);
			return found.ToArray();
		}

		public override string ToString()
		{
			return name;
		}
	}

	public sealed class GameObject : Object
	{
		internal bool activeFlag = true;
		internal bool isPrefab;
		internal List<Component> components = new List<Component>();
		Transform ownTransform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			PlayerLoop.objects.Add(this);
			ownTransform = new Transform();
			Attach(ownTransform);
		}

		// Unity 3: the object's own flag; a child of an inactive parent still runs.
		public bool active
		{
			get { return activeFlag; }
			set
			{
				if (activeFlag == value)
					return;
				activeFlag = value;
				if (value)
					PlayerLoop.Activated(this);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in ownTransform.children.ToArray())
				child.gameObject.SetActiveRecursively(state);
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			Attach(component);
			PlayerLoop.Awaken(component);
			return component;
		}

		internal void Attach(Component component)
		{
			component.owner = this;
			components.Add(component);
			PlayerLoop.components.Add(component);
			Camera camera = component as Camera;
			// Unity picks its main camera by the MainCamera tag; here the first camera attached
			// outside a prefab while none is set takes that place.
			if (camera != null && !isPrefab && !Camera.mainCamera)
				Camera.mainCamera = camera;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in components)
				if (type.IsInstanceOfType(component) && !component.destroyed)
					return component;
			return null;
		}

		// Running in the scene: not a prefab, not destroyed, own flag set.
		internal bool IsLive()
		{
			return activeFlag && !isPrefab && !destroyed;
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public Renderer renderer { get { return owner.renderer; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public T GetComponent<T>() where T : Component
		{
			return owner.GetComponent<T>();
		}

		internal bool IsLive()
		{
			return !destroyed && owner.IsLive();
		}

		// Instantiate: take over the original's state; references into the cloned tree go through map.
		internal virtual void CopyFrom(Component original, Dictionary<Object, Object> map)
		{
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				// Turning a script off sends nothing here, while Unity sends OnDisable.
				isEnabled = value;
				MonoBehaviour script = this as MonoBehaviour;
				if (value && script != null && script.awoken && owner.IsLive())
					PlayerLoop.SendMessage(script, "OnEnable");
			}
		}

		internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
		{
			isEnabled = ((Behaviour)original).isEnabled;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(this, routine);
			PlayerLoop.coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		// Copies the fields Unity serialises: public and not [NonSerialized], or [SerializeField].
		internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
		{
			base.CopyFrom(original, map);
			for (Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (System.Reflection.FieldInfo field in type.GetFields(PlayerLoop.DeclaredFields))
				{
					bool serialized = (field.IsPublic && !field.IsDefined(typeof(NonSerializedAttribute), false)) || field.IsDefined(typeof(SerializeField), false);
					if (serialized && !field.IsInitOnly && !field.IsLiteral)
						field.SetValue(this, PlayerLoop.CloneValue(field.GetValue(original), map));
				}
			}
		}
	}

	public class Coroutine
	{
		MonoBehaviour owner;
		IEnumerator routine;
		Coroutine waitingFor;
		internal bool finished;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		// Once a frame: stops with its object, waits for a yielded Coroutine, else runs to the next yield.
		internal void Resume()
		{
			if (finished)
				return;
			// Only destroying the owner stops a coroutine here; Unity also stops it when the
			// GameObject is deactivated.
			if (!owner)
				finished = true;
			else if (waitingFor == null || waitingFor.finished)
				Step();
		}

		internal void Step()
		{
			waitingFor = null;
			try
			{
				if (routine.MoveNext())
					waitingFor = routine.Current as Coroutine;
				else
					finished = true;
			}
			catch (Exception e)
			{
				finished = true;
				PlayerLoop.Report(e, owner, "coroutine");
			}
		}
	}

	// Position maths ignores rotation: world = parent.position + parent.lossyScale * localPosition.
	public class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		/// <summary>
		/// Stored as given and never combined with the parent's, unlike Unity's world rotation.
		/// </summary>
		public Quaternion rotation { get; set; } = Quaternion.identity;

		public Vector3 position
		{
			get
			{
				if (parentTransform == null)
					return localPosition;
				return parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition);
			}
			set
			{
				if (parentTransform == null)
					localPosition = value;
				else
					localPosition = Divide(value - parentTransform.position, parentTransform.lossyScale);
			}
		}

		public Vector3 lossyScale
		{
			get
			{
				if (parentTransform == null)
					return localScale;
				return Vector3.Scale(parentTransform.lossyScale, localScale);
			}
		}

		// Setting keeps the world position and scale, as Unity does.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 worldPosition = position;
				Vector3 worldScale = lossyScale;
				SetParent(value);
				position = worldPosition;
				localScale = parentTransform == null ? worldScale : Divide(worldScale, parentTransform.lossyScale);
			}
		}

		internal void SetParent(Transform newParent)
		{
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null)
				newParent.children.Add(this);
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
		{
			Transform from = (Transform)original;
			localPosition = from.localPosition;
			localScale = from.localScale;
			rotation = from.rotation;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}
}
