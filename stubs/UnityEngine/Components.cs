// Stand-in for the game engine (not the engine itself): physics bodies and boxes, camera, audio,
// rendering, animation, particles, immediate GUI and the Android bridge. Nothing is drawn or
// played; each keeps the values that the scripts set so that the host can show them. Rigidbodies
// move by their velocity each fixed step; there is no gravity and no collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public bool isKinematic;

		Vector3 Change(Vector3 v, ForceMode mode) => mode == ForceMode.Impulse ? v / mass : v / mass * Time.fixedDeltaTime;

		public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
		public void AddForce(Vector3 force, ForceMode mode) => velocity += Change(force, mode);
		public void AddTorque(Vector3 torque) => AddTorque(torque, ForceMode.Force);
		public void AddTorque(Vector3 torque, ForceMode mode) => angularVelocity += Change(torque, mode);

		/// <summary>Pushes away from the point, with the force falling off linearly to nothing at the
		/// radius; bodies beyond the radius get nothing.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 away = transform.position - explosionPosition;
			float distance = away.magnitude;
			if (explosionRadius > 0 && distance > explosionRadius) return;
			float falloff = explosionRadius > 0 ? 1 - distance / explosionRadius : 1;
			AddForce((distance > 0 ? away / distance : Vector3.up) * explosionForce * falloff);
		}

		public void WakeUp() { }

		internal void Step(float dt)
		{
			if (isKinematic) return;
			transform.position += velocity * dt;
			if (angularVelocity.magnitude > 0)
				transform.rotation = Quaternion.Euler(angularVelocity * (180f / Mathf.PI) * dt) * transform.rotation;
		}
	}

	/// <summary>An axis-aligned box of the given size around the object's position.</summary>
	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;
		public Vector3 size = Vector3.one;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t; t = t.parent)
					if (t.rigidbody) return t.rigidbody;
				return null;
			}
		}
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
	}

	public struct RaycastHit
	{
		public float distance;
		public Vector3 point;
		public Vector3 normal;
		public Collider collider;
	}

	public static class Physics
	{
		/// <summary>The nearest box that the ray meets within maxDistance, as RaycastAll finds them.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
		{
			hitInfo = RaycastAll(origin, direction).Where(h => h.distance <= maxDistance).OrderBy(h => h.distance).FirstOrDefault();
			return hitInfo.collider != null;
		}

		/// <summary>Every enabled box of an active object that the ray meets, in no set order; boxes
		/// that hold the origin are left out.</summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction)
		{
			var hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
			{
				if (!c.enabled) continue;
				Vector3 min = c.transform.position - c.size / 2, max = c.transform.position + c.size / 2;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				int axis = -1;
				bool missed = false;
				for (int i = 0; i < 3 && !missed; i++)
				{
					float o = i == 0 ? origin.x : i == 1 ? origin.y : origin.z;
					float v = i == 0 ? d.x : i == 1 ? d.y : d.z;
					float lo = i == 0 ? min.x : i == 1 ? min.y : min.z;
					float hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
					if (Math.Abs(v) < 1e-8f) { missed = o < lo || o > hi; continue; }
					float t1 = (lo - o) / v, t2 = (hi - o) / v;
					if (t1 > t2) (t1, t2) = (t2, t1);
					if (t1 > near) { near = t1; axis = i; }
					far = Math.Min(far, t2);
					missed = near > far;
				}
				if (missed || near < 0) continue;
				float s = axis == 0 ? -Math.Sign(d.x) : axis == 1 ? -Math.Sign(d.y) : -Math.Sign(d.z);
				hits.Add(new RaycastHit
				{
					distance = near, point = origin + d * near, collider = c,
					normal = new Vector3(axis == 0 ? s : 0, axis == 1 ? s : 0, axis == 2 ? s : 0)
				});
			}
			return hits.ToArray();
		}
	}

	public class Camera : Component
	{
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;

		/// <summary>The first camera tagged MainCamera.</summary>
		public static Camera main => Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

		/// <summary>Orthographic: pixels from the bottom-left to world units; z is the distance in front.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float aspect = (float)Screen.width / Screen.height;
			return transform.position + transform.rotation * new Vector3(
				(p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
				(p.y / Screen.height - 0.5f) * 2 * orthographicSize, p.z);
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Component
	{
		public float volume = 1f;
		public bool isPlaying { get; private set; }
		/// <summary>Each one-shot played, with its volume.</summary>
		public readonly List<(AudioClip clip, float volume)> oneShots = new List<(AudioClip, float)>();

		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
		public void PlayOneShot(AudioClip clip, float volumeScale) => oneShots.Add((clip, volumeScale));
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class Texture : Object { }

	public class Material
	{
		public Color color = Color.white;
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public void SetColor(string propertyName, Color value) { values[propertyName] = value; if (propertyName == "_Color") color = value; }
		public void SetTextureOffset(string propertyName, Vector2 offset) => values[propertyName + " offset"] = offset;
		public void SetTextureScale(string propertyName, Vector2 scale) => values[propertyName + " scale"] = scale;
		public Vector2 GetTextureOffset(string propertyName) => values.TryGetValue(propertyName + " offset", out object v) ? (Vector2)v : default;
		internal Material Copy() { var m = new Material { color = color }; foreach (var kv in values) m.values[kv.Key] = kv.Value; return m; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		internal override Object CloneShallow() { var r = (Renderer)base.CloneShallow(); r.material = material.Copy(); return r; }
	}

	public class GUIText : Component
	{
		public string text = "";
		public Material material = new Material();
	}

	public class AnimationState
	{
		public float speed = 1f;
		public WrapMode wrapMode;
	}

	/// <summary>Keeps its states by name and which clip plays.</summary>
	public class Animation : Component
	{
		public WrapMode wrapMode;
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public string playing;

		public AnimationState this[string name] => states.TryGetValue(name, out var s) ? s : states[name] = new AnimationState();
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer) { playing = animation; return true; }
		public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue)
		{
			if (queue == QueueMode.PlayNow || playing == null) playing = animation;
			return this[animation];
		}
		internal override Object CloneShallow()
		{
			var a = (Animation)base.CloneShallow();
			a.states = states.ToDictionary(kv => kv.Key, kv => new AnimationState { speed = kv.Value.speed, wrapMode = kv.Value.wrapMode });
			return a;
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
		/// <summary>How many bursts Emit has made.</summary>
		public int bursts;
		public void Emit() => bursts++;
	}

	/// <summary>Keeps what is drawn this frame, with the colour it was drawn in.</summary>
	public static class GUI
	{
		public static Color color = Color.white;
		public static readonly List<(Rect rect, Texture texture, Color color)> drawn = new List<(Rect, Texture, Color)>();
		public static void DrawTexture(Rect position, Texture image) => drawn.Add((position, image, color));
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) => DrawTexture(position, image);
	}

	/// <summary>Records the class and each call; no Java runs.</summary>
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		public void Call(string methodName, params object[] args) => Host.Record("java: " + className + "." + methodName);
		public T GetStatic<T>(string fieldName)
		{
			Host.Record("java: " + className + "." + fieldName);
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + fieldName) : default;
		}
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
