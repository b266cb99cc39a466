// Stand-in for Unity's engine (UnityEngine): the engine's components (renderer, mesh, collider, camera, particles, audio), assets, Resources and Physics.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material shared;

		public bool castShadows { get; set; } = true;

		// Unity would copy the material here; the stand-in hands out the shared one.
		public Material material
		{
			get
			{
				if (shared == null)
					shared = new Material();
				return shared;
			}
			set { shared = value; }
		}

		public Material sharedMaterial { get { return shared; } set { shared = value; } }

		// The mesh's box (or a unit box) scaled by lossyScale, around the position.
		public Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				Vector3 position = transform.position;
				MeshFilter filter = GetComponent<MeshFilter>();
				Vector3[] vertices = filter != null && filter.sharedMesh != null ? filter.sharedMesh.vertexData : null;
				if (vertices == null || vertices.Length == 0)
					return new Bounds(position, Collider.Abs(scale));
				Vector3 low = vertices[0], high = vertices[0];
				foreach (Vector3 v in vertices)
				{
					low = new Vector3(Math.Min(low.x, v.x), Math.Min(low.y, v.y), Math.Min(low.z, v.z));
					high = new Vector3(Math.Max(high.x, v.x), Math.Max(high.y, v.y), Math.Max(high.z, v.z));
				}
				// Rotation is ignored, since only lossyScale and position apply, unlike Unity,
				// whose bounds cover the rotated mesh.
				Vector3 a = Vector3.Scale(low, scale), b = Vector3.Scale(high, scale);
				Vector3 min = new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
				Vector3 max = new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
				return new Bounds(position + (min + max) * 0.5f, max - min);
			}
		}

		internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
		{
			Renderer from = (Renderer)original;
			shared = from.shared;
			castShadows = from.castShadows;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		Mesh current;

		public Mesh mesh
		{
			get
			{
				if (current == null)
					current = new Mesh();
				return current;
			}
			set { current = value; }
		}

		public Mesh sharedMesh { get { return current; } set { current = value; } }

		internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
		{
			current = ((MeshFilter)original).current;
		}
	}

	// Keeps vertices and uv (copied in and out, as Unity does); the rest has nothing to do without rendering.
	public class Mesh : Object
	{
		internal Vector3[] vertexData = new Vector3[0];
		Vector2[] uvData = new Vector2[0];

		public Vector3[] vertices
		{
			get { return (Vector3[])vertexData.Clone(); }
			set { vertexData = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])uvData.Clone(); }
			set { uvData = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		public void Clear()
		{
			vertexData = new Vector3[0];
			uvData = new Vector2[0];
		}

		/// <summary>
		/// All four do nothing: triangles are dropped and no bounds or normals are computed, unlike
		/// Unity.
		/// </summary>
		public void SetTriangleStrip(int[] triangles, int submesh) { }
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
		public void Optimize() { }
	}

	public class Collider : Component
	{
		// A unit box scaled by |lossyScale| around the position.
		public Bounds bounds
		{
			// A unit box whatever the collider's size or centre, with rotation ignored, unlike
			// Unity, which uses the collider's real shape.
			get { return new Bounds(transform.position, Abs(transform.lossyScale)); }
		}

		internal static Vector3 Abs(Vector3 v)
		{
			return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
		}
	}

	public class BoxCollider : Collider
	{
	}

	// Orthographic, looking along +z.
	public class Camera : Behaviour
	{
		float aspectValue;
		bool aspectSet;

		public static Camera mainCamera { get; internal set; }

		public float orthographicSize { get; set; } = 0.5f;

		public float aspect
		{
			get { return aspectSet ? aspectValue : Screen.width / (float)Screen.height; }
			set { aspectValue = value; aspectSet = true; }
		}

		/// <summary>
		/// The camera's rotation is never read, unlike Unity, where it turns the view.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 eye = transform.position;
			return new Vector3(
				((p.x - eye.x) / (orthographicSize * aspect) * 0.5f + 0.5f) * Screen.width,
				((p.y - eye.y) / orthographicSize * 0.5f + 0.5f) * Screen.height,
				p.z - eye.z);
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 eye = transform.position;
			Vector3 origin = new Vector3(
				eye.x + (s.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
				eye.y + (s.y / Screen.height - 0.5f) * 2 * orthographicSize,
				eye.z);
			return new Ray(origin, Vector3.forward);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 eye = transform.position;
			return new Vector3(
				eye.x + (v.x - 0.5f) * 2 * orthographicSize * aspect,
				eye.y + (v.y - 0.5f) * 2 * orthographicSize,
				eye.z + v.z);
		}

		internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
		{
			base.CopyFrom(original, map);
			Camera from = (Camera)original;
			orthographicSize = from.orthographicSize;
			aspectValue = from.aspectValue;
			aspectSet = from.aspectSet;
		}
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission { get; set; } = true;

		/// <summary>
		/// Emits nothing, unlike Unity, which spawns count particles.
		/// </summary>
		public void Emit(int count) { }

		internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
		{
			enableEmission = ((ParticleSystem)original).enableEmission;
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; private set; }
	}

	// Plays nothing; keeps the play head, which the frame loop advances.
	public class AudioSource : Behaviour
	{
		AudioClip currentClip;
		bool playing, paused;

		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float time { get; set; }
		public bool isPlaying { get { return playing; } }

		// A new clip stops the source.
		public AudioClip clip
		{
			get { return currentClip; }
			set
			{
				if (currentClip == value)
					return;
				currentClip = value;
				playing = paused = false;
				time = 0;
			}
		}

		// Resumes after Pause, else plays from the start.
		public void Play()
		{
			if (!paused)
				time = 0;
			paused = false;
			playing = currentClip != null;
		}

		public void Pause()
		{
			if (!playing)
				return;
			playing = false;
			paused = true;
		}

		internal void Advance(float seconds)
		{
			if (!playing)
				return;
			time += seconds;
			float length = currentClip.length;
			if (time < length)
				return;
			if (loop && length > 0)
				time = Mathf.Repeat(time, length);
			else
			{
				playing = false;
				time = 0;
			}
		}

		internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
		{
			base.CopyFrom(original, map);
			AudioSource from = (AudioSource)original;
			currentClip = from.currentClip;
			volume = from.volume;
			pitch = from.pitch;
			loop = from.loop;
			mute = from.mute;
		}
	}

	// Keeps the values set by name.
	public class Material : Object
	{
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Material()
		{
		}

		public Material(string name)
		{
			this.name = name;
		}

		public Texture mainTexture { get; set; }
		public int renderQueue { get; set; } = 2000;

		public void SetFloat(string property, float value) { floats[property] = value; }
		public void SetColor(string property, Color value) { colors[property] = value; }
		public void SetTextureScale(string property, Vector2 value) { scales[property] = value; }
		public void SetTextureOffset(string property, Vector2 value) { offsets[property] = value; }

		public float GetFloat(string property)
		{
			float value;
			return floats.TryGetValue(property, out value) ? value : 0;
		}

		public Vector2 GetTextureOffset(string property)
		{
			Vector2 value;
			return offsets.TryGetValue(property, out value) ? value : Vector2.zero;
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		/// <summary>
		/// Width and height are dropped; Unity would create a texture of that size.
		/// </summary>
		public Texture2D(int width, int height)
		{
		}
	}

	public class Font : Object
	{
		public Font()
		{
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		// A TextAsset from <program dir>/Resources/<path>.txt, or null.
		public static Object Load(string path)
		{
			// Only .txt files on disk are read, and only as TextAsset; Unity's Resources.Load can
			// return any asset type from Resources folders.
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (!File.Exists(file))
				return null;
			TextAsset asset = new TextAsset();
			asset.name = Path.GetFileName(path);
			asset.text = File.ReadAllText(file);
			return asset;
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit
	{
		public Transform transform;
		public Collider collider;
		public Vector3 point;
	}

	public static class Physics
	{
		// Rays go along +z: the hit is the collider in the scene under the origin's x,y whose box starts nearest.
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 o = ray.origin;
			float nearest = float.PositiveInfinity;
			foreach (Component component in PlayerLoop.components)
			{
				Collider collider = component as Collider;
				if (collider == null || !collider.IsLive())
					continue;
				Bounds box = collider.bounds;
				Vector3 min = box.min, max = box.max;
				// The ray's direction is never read, unlike Unity, which casts along it; boxes
				// lying wholly behind the origin's z are skipped.
				if (o.x < min.x || o.x > max.x || o.y < min.y || o.y > max.y || max.z < o.z || min.z >= nearest)
					continue;
				nearest = min.z;
				hit.collider = collider;
				hit.transform = collider.transform;
				hit.point = new Vector3(o.x, o.y, Math.Max(min.z, o.z));
			}
			return hit.collider != null;
		}
	}
}
