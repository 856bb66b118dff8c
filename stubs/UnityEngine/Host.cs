// The driver of the engine stand-in: the host's part, not engine API. It builds scenes through the
// builder that the host registers, steps frames (Awake, Start, FixedUpdate every 0.02 s of scaled
// time, Update, coroutines, OnGUI, end-of-frame destroys and level loads), puts touches and keys in
// for a frame, delivers contacts between two objects, and pauses and quits.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> doomed = new List<Object>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static string pendingLevel;
		internal static bool building;
		static Action<string> sceneBuilder;
		static float fixedTime;

		/// <summary>Every event line in order: load, url, flurry, java, quit.</summary>
		public static readonly List<string> events = new List<string>();
		public static event Action<string> onEvent;
		/// <summary>Exceptions that scripts threw; the engine logs them and goes on.</summary>
		public static readonly List<Exception> errors = new List<Exception>();

		public static void Record(string line)
		{
			events.Add(line);
			onEvent?.Invoke(line);
		}

		public static void RegisterSceneBuilder(Action<string> builder) => sceneBuilder = builder;

		/// <summary>Ends the scene and builds the named one; its behaviours wake once it is built.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.ToList()) Remove(go);
			objects.Clear();
			routines.Clear();
			doomed.Clear();
			pendingLevel = null;
			Application.loadedLevelName = name;
			building = true;
			try { sceneBuilder(name); }
			finally { building = false; }
			foreach (GameObject go in objects.ToList()) AwakeTree(go);
		}

		/// <summary>Runs frames of 1/60 s until that much unscaled time has passed.</summary>
		public static void Run(float seconds)
		{
			for (int i = 0, n = (int)Math.Round(seconds * 60); i < n; i++) Step();
		}

		/// <summary>Puts the touches in for the next frame only.</summary>
		public static void SetTouches(params Touch[] touches) => Input.touches = touches;
		public static void PressKey(KeyCode key) => Input.keyDown = key;
		public static void Click(Vector3 screenPosition)
		{
			Input.mousePosition = screenPosition;
			Input.mouseDown = true;
		}

		static IEnumerable<MonoBehaviour> Live() =>
			objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components)
				.OfType<MonoBehaviour>().Where(m => !m.destroyed && m.enabled && m.awoken).ToList();

		/// <summary>One frame of 1/60 s of unscaled time.</summary>
		public static void Step()
		{
			Time.frameCount++;
			foreach (MonoBehaviour mb in Live().Where(m => !m.started))
			{
				mb.started = true;
				if (Call(mb, "Start", null) is IEnumerator e) StartCoroutine(mb, e, null);
			}
			float end = Time.time + Time.timeScale / 60f;
			while (fixedTime + Time.fixedDeltaTime <= end + 1e-5f)
			{
				fixedTime += Time.fixedDeltaTime;
				Time.time = fixedTime;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in Live().Where(m => m.started)) Message(mb, "FixedUpdate", null);
				foreach (Rigidbody rb in Object.FindObjectsOfType(typeof(Rigidbody))) rb.Step(Time.fixedDeltaTime);
			}
			Time.time = end;
			Time.deltaTime = Time.timeScale / 60f;
			foreach (MonoBehaviour mb in Live().Where(m => m.started)) Message(mb, "Update", null);
			foreach (Coroutine co in routines.ToList())
			{
				if (co.done || !co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				if (Time.frameCount >= co.resumeFrame && Time.time + 1e-4f >= co.resumeAt && (co.waitingFor == null || co.waitingFor.done)) Advance(co);
			}
			routines.RemoveAll(c => c.done);
			GUI.drawn.Clear();
			GUI.color = Color.white;
			foreach (MonoBehaviour mb in Live().Where(m => m.started)) Message(mb, "OnGUI", null);
			Input.touches = new Touch[0];
			Input.keyDown = KeyCode.None;
			Input.mouseDown = false;
			foreach (Object o in doomed.ToList()) Remove(o);
			doomed.Clear();
			if (pendingLevel != null) LoadScene(pendingLevel);
		}

		/// <summary>The contact between a and b: triggers when either box is a trigger, else
		/// collisions; phase is Enter, Stay or Exit. Both objects get the message.</summary>
		public static void Contact(GameObject a, GameObject b, string phase)
		{
			Collider ca = a.collider, cb = b.collider;
			if (!ca || !cb || !a.activeInHierarchy || !b.activeInHierarchy) return;
			if (ca.isTrigger || cb.isTrigger)
			{
				a.SendMessage("OnTrigger" + phase, cb);
				b.SendMessage("OnTrigger" + phase, ca);
			}
			else
			{
				a.SendMessage("OnCollision" + phase, new Collision { collider = cb });
				b.SendMessage("OnCollision" + phase, new Collision { collider = ca });
			}
		}

		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in Live()) Message(mb, "OnApplicationPause", paused);
		}

		public static bool hasQuit { get; private set; }

		/// <summary>The application ends: OnApplicationQuit, then the event "quit".</summary>
		public static void Quit()
		{
			foreach (MonoBehaviour mb in Live()) Message(mb, "OnApplicationQuit", null);
			Record("quit");
			hasQuit = true;
		}

		internal static void Awake(MonoBehaviour mb)
		{
			mb.awoken = true;
			Call(mb, "Awake", null);
		}

		internal static void AwakeTree(GameObject go)
		{
			if (building || !go.activeInHierarchy) return;
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
				if (!mb.awoken && !mb.destroyed) Awake(mb);
			foreach (Transform child in go.transform.children.ToList()) AwakeTree(child.gameObject);
		}

		static void Remove(Object o)
		{
			if (o is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToList()) Remove(child.gameObject);
				foreach (Component c in go.components) c.destroyed = true;
				go.transform.SetParentLocal(null);
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (o is Component c)
			{
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
		}

		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

		/// <summary>Calls the behaviour's method of that name, private ones too; with one parameter it
		/// gets the value. Returns what the method returns; an exception is logged, as the engine does.</summary>
		internal static object Call(MonoBehaviour mb, string name, object value)
		{
			Type type = mb.GetType();
			if (!methods.TryGetValue((type, name), out MethodInfo[] found))
			{
				var list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1));
				methods[(type, name)] = found = list.ToArray();
			}
			MethodInfo method = found.FirstOrDefault(m => m.GetParameters().Length == (value == null ? 0 : 1)) ?? found.FirstOrDefault();
			if (method == null) return null;
			try
			{
				return method.Invoke(mb, method.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException e)
			{
				errors.Add(e.InnerException);
				Console.Error.WriteLine("error in " + type.Name + "." + name + ": " + e.InnerException);
				return null;
			}
		}

		internal static void Message(MonoBehaviour mb, string name, object value)
		{
			if (Call(mb, name, value) is IEnumerator e) StartCoroutine(mb, e, null);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			if (routine == null) { co.done = true; return co; }
			routines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine co in routines.Where(c => c.owner == owner && c.methodName == methodName)) co.done = true;
		}

		/// <summary>Runs the coroutine to its next yield: null waits a frame, WaitForSeconds scaled
		/// time, a Coroutine or an IEnumerator until that one ends.</summary>
		static void Advance(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e)
			{
				errors.Add(e);
				Console.Error.WriteLine("error in coroutine of " + co.owner.GetType().Name + ": " + e);
				more = false;
			}
			if (!more) { co.done = true; return; }
			co.waitingFor = null;
			co.resumeAt = Time.time;
			co.resumeFrame = Time.frameCount + 1;
			switch (co.routine.Current)
			{
				case WaitForSeconds w: co.resumeAt = Time.time + w.seconds; break;
				case Coroutine c: co.waitingFor = c; break;
				case IEnumerator e: co.waitingFor = StartCoroutine(co.owner, e, null); break;
			}
		}
	}
}
