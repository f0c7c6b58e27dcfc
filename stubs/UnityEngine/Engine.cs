// Stand-in for the Unity player loop, which is not available here: the host program registers the
// scenes and drives the game one frame at a time (Awake, Start, Update, coroutines, LateUpdate,
// OnGUI, destruction at the end of the frame, scene loads), and delivers the player's input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> toAwake = new List<MonoBehaviour>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Action> tickers = new List<Action>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static bool building;
		static string sceneToLoad;
		static AsyncOperation loadOperation;

		/// <summary>Game time added by each frame (times Time.timeScale).</summary>
		public static float frameStep = 1f / 30f;
		/// <summary>Set by Application.Quit: the host stops.</summary>
		public static bool quitRequested;
		/// <summary>Where Debug.Log, the sounds and the engine's messages go.</summary>
		public static Action<string> log = Console.WriteLine;

		/// <summary>The objects of the loaded scenes, prefabs left out.</summary>
		public static IEnumerable<GameObject> Live() => objects.Where(g => !g.prefab && !g.destroyed).ToList();

		// ===== Scenes =====
		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		/// <summary>Loads a scene at once: every object not kept with DontDestroyOnLoad goes, the scene's builder makes the new ones.</summary>
		public static void LoadScene(string name)
		{
			if (!scenes.TryGetValue(name, out var build)) { log("Level '" + name + "' (-1) couldn't be loaded"); return; }
			foreach (var go in Live().Where(g => g.transform.parent == null && !g.keepOnLoad)) Destroy(go);
			DestroyPending();
			building = true;
			try { build(); }
			finally { building = false; }
			foreach (var s in toAwake.ToList()) Awake(s);
			toAwake.Clear();
		}

		internal static AsyncOperation RequestLoad(string name)
		{
			sceneToLoad = name;
			return loadOperation = new AsyncOperation();
		}

		/// <summary>Turns an object made by a scene builder into a prefab: out of the scene until instantiated.</summary>
		public static GameObject MakePrefab(GameObject go)
		{
			foreach (var t in go.transform.SelfAndDescendants())
			{
				t.gameObject.prefab = true;
				toAwake.RemoveAll(s => s.gameObject == t.gameObject);
			}
			return go;
		}

		/// <summary>Forgets every object, script, coroutine and scene: a new start.</summary>
		public static void Reset()
		{
			foreach (var go in objects) go.destroyed = true;
			objects.Clear(); scripts.Clear(); toAwake.Clear(); toDestroy.Clear(); coroutines.Clear();
			scenes.Clear(); sceneToLoad = null; loadOperation = null; quitRequested = false;
			Time.time = 0; Time.timeScale = 1;
			Input.Clear(); Input.mousePosition = Vector3.zero;
			GUI.Reset(); GUI.drawn.Clear();
		}

		internal static void AddTicker(Action tick) => tickers.Add(tick);

		// ===== Life cycle =====
		internal static void Added(Component c)
		{
			if (!(c is MonoBehaviour s)) return;
			scripts.Add(s);
			if (c.gameObject.prefab) return;
			if (building) toAwake.Add(s); else Awake(s);
		}

		static void Awake(MonoBehaviour s)
		{
			if (s.awoken || s.destroyed) return;
			s.awoken = true;
			Call(s, "Awake");
		}

		/// <summary>Runs one frame.</summary>
		public static void Frame()
		{
			Time.deltaTime = frameStep * Time.timeScale;
			Time.time += Time.deltaTime;

			if (Input.GetMouseButtonDown(0)) MouseDownOnObject();

			// Start runs here even for a disabled script, while Unity calls Start only once the
			// script is enabled.
			foreach (var s in Running().Where(s => !s.started).ToList())
			{
				s.started = true;
				Call(s, "Start");
			}
			foreach (var s in Running().Where(s => s.started).ToList()) if (s.enabled) Call(s, "Update");
			foreach (var c in coroutines.ToList()) c.Step();
			coroutines.RemoveAll(c => c.finished);
			foreach (var t in tickers) t();
			foreach (var s in Running().Where(s => s.started).ToList()) if (s.enabled) Call(s, "LateUpdate");

			GUI.BeginFrame();
			foreach (var go in Live()) if (go.guiTexture != null && go.guiTexture.enabled) GUI.RecordGuiTexture(go);
			// OnGUI runs once per script each frame here, whereas Unity calls it several times a
			// frame, once for each GUI event such as layout and repaint.
			foreach (var s in Running().Where(s => s.started && s.enabled).ToList())
			{
				GUI.Reset();
				Call(s, "OnGUI");
			}

			DestroyPending();
			if (sceneToLoad != null)
			{
				var name = sceneToLoad; var op = loadOperation;
				sceneToLoad = null;
				LoadScene(name);
				op.progress = 1; op.isDone = true;
			}
			Input.EndFrame();
			GUI.EndFrame();
		}

		static IEnumerable<MonoBehaviour> Running() => scripts.Where(s => s.awoken && !s.destroyed && !s.gameObject.prefab && !s.gameObject.destroyed);

		static void MouseDownOnObject()
		{
			var cam = Camera.main;
			if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out var hit)) hit.transform.gameObject.SendMessage("OnMouseDown");
		}

		// Calls a script's message method, whatever its visibility; an exception is logged and the frame goes on.
		static void Call(MonoBehaviour s, string method)
		{
			var m = FindMethod(s.GetType(), method, 0);
			if (m != null) Invoke(s, m, new object[0]);
		}

		static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters);
				if (m != null) return m;
			}
			return null;
		}

		static object Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
		}

		internal static void LogException(Exception e) => log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);

		internal static void Send(GameObject go, string method, object value, bool withValue)
		{
			bool found = false;
			foreach (var s in go.components.OfType<MonoBehaviour>().ToList())
			{
				var m = withValue ? FindMethod(s.GetType(), method, 1) : null;
				if (m != null) { found = true; Invoke(s, m, new[] { Coerce(value, m.GetParameters()[0].ParameterType) }); continue; }
				m = FindMethod(s.GetType(), method, 0);
				if (m != null) { found = true; Invoke(s, m, new object[0]); }
			}
			if (!found) log("SendMessage " + method + " has no receiver!");
		}

		static object Coerce(object value, Type type) =>
			value == null || type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type);

		// ===== Destroy and Instantiate =====
		internal static void Destroy(Object o)
		{
			if (o is null || o.destroyed) return;
			toDestroy.Add(o);
		}

		static void DestroyPending()
		{
			while (toDestroy.Count > 0)
			{
				var list = toDestroy.ToList();
				toDestroy.Clear();
				foreach (var o in list)
				{
					if (o is GameObject go)
						foreach (var t in go.transform.SelfAndDescendants().ToList()) Remove(t.gameObject);
					else if (o is Component c) { c.destroyed = true; c.gameObject?.components.Remove(c); }
					else o.destroyed = true;
				}
			}
		}

		static void Remove(GameObject go)
		{
			go.destroyed = true;
			foreach (var c in go.components) c.destroyed = true;
			go.transform.parent = null;
			objects.Remove(go);
			scripts.RemoveAll(s => s.gameObject == go);
		}

		/// <summary>
		/// The rotation argument is ignored in this stub, so a clone keeps the original's angles;
		/// Unity gives the clone this rotation.
		/// </summary>
		internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var root = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>();
			var copy = CloneTree(root, map);
			copy.name = root.name + "(Clone)";
			var offset = position - root.transform.position;
			foreach (var t in copy.transform.SelfAndDescendants()) t.position += offset;
			foreach (var pair in map.ToList())
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, from.GetType(), map);
			foreach (var t in copy.transform.SelfAndDescendants())
				foreach (var s in t.gameObject.components.OfType<MonoBehaviour>().ToList()) Awake(s);
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject CloneTree(GameObject from, Dictionary<object, object> map)
		{
			var go = new GameObject(from.name) { tag = from.tag };
			map[from] = go;
			map[from.transform] = go.transform;
			go.transform.position = from.transform.position;
			go.transform.localScale = from.transform.localScale;
			go.transform.eulerAngles = from.transform.eulerAngles;
			foreach (var c in from.components.Where(c => !(c is Transform)))
			{
				var nc = (Component)Activator.CreateInstance(c.GetType());
				go.Attach(nc);
				if (nc is MonoBehaviour s) scripts.Add(s);
				map[c] = nc;
			}
			foreach (var child in from.transform.children) CloneTree(child.gameObject, map).transform.parent = go.transform;
			return go;
		}

		// Copies what Unity serializes: public fields (not [NonSerialized]); objects of the copied tree are remapped,
		// arrays and [Serializable] classes copied by value, other objects shared.
		static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
		{
			// Only public fields are copied here, while Unity also serializes private fields
			// marked [SerializeField].
			for (var t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && !f.IsInitOnly) f.SetValue(to, CopyValue(f.GetValue(from), map));
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (v is Array a)
			{
				var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			var type = v.GetType();
			// A List<T> or other collection that is not an array skips this branch and is returned
			// as it is, so the original and the copy share it, whereas Unity serializes List<T>
			// fields by value.
			if (type.IsClass && type != typeof(string) && type.IsSerializable && !(v is IEnumerable))
			{
				var copy = Activator.CreateInstance(type);
				CopyFields(v, copy, type, map);
				return copy;
			}
			return v;
		}

		// ===== Coroutines =====
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine(owner, routine);
			c.Step();
			if (!c.finished) coroutines.Add(c);
			return c;
		}
	}

	public sealed class Coroutine
	{
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingFor;
		internal bool finished;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal void Step()
		{
			if (finished) return;
			if (owner.destroyed || owner.gameObject == null || owner.gameObject.destroyed) { finished = true; return; }
			if (!Ready()) return;
			waitingFor = null;
			while (stack.Count > 0)
			{
				bool more;
				try { more = stack.Peek().MoveNext(); }
				catch (Exception e) { Engine.LogException(e); finished = true; return; }
				if (!more) { stack.Pop(); continue; }
				var current = stack.Peek().Current;
				if (current is IEnumerator nested) { stack.Push(nested); continue; }
				waitingFor = current is WaitForSeconds w ? (object)(Time.time + w.seconds) : current;
				return;
			}
			finished = true;
		}

		bool Ready()
		{
			switch (waitingFor)
			{
				case float until: return Time.time >= until;
				case AsyncOperation op: return op.isDone;
				case Coroutine c: return c.finished;
				default: return true;
			}
		}
	}
}
