// Stands in for the Unity player loop: objects, scenes, the frame, messages, coroutines and deferred destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static List<GameObject> objects = new List<GameObject>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static List<MonoBehaviour> awakeQueue;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static bool prefabMode;
		static float fixedAccumulator;
		static GameObject mouseTarget;
		internal static string pendingLevel;
		internal static bool quitRequested;

		public static List<Exception> Exceptions = new List<Exception>();

		public static IEnumerable<GameObject> AllObjects
		{
			get { foreach (GameObject go in objects.ToArray()) if (!go.destroyed) yield return go; }
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static GameObject Prefab(Func<GameObject> build)
		{
			bool was = prefabMode;
			prefabMode = true;
			try { return build(); }
			finally { prefabMode = was; }
		}

		internal static void Register(GameObject go)
		{
			if (prefabMode) go.isPrefab = true;
			else objects.Add(go);
		}

		static Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		internal static Type FindType(string name)
		{
			Type cached;
			if (typeCache.TryGetValue(name, out cached)) return cached;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) return typeCache[name] = t;
			}
			throw new ArgumentException("AddComponent: no component class named " + name);
		}

		// ---- messages

		static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type k = type; found == null && k != null && k != typeof(MonoBehaviour); k = k.BaseType)
				foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { found = m; break; }
			methods[key] = found;
			return found;
		}

		internal static bool Call(MonoBehaviour b, string name, object arg)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m == null) return false;
			try
			{
				object r = m.Invoke(b, m.GetParameters().Length == 1 ? new object[] { arg } : null);
				if (r is IEnumerator) StartCoroutine(b, (IEnumerator)r);
			}
			catch (TargetInvocationException e) { Report(e.InnerException); }
			catch (ArgumentException e) { Report(e); }
			return true;
		}

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Console.Error.WriteLine(e);
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour && !c.destroyed) list.Add((MonoBehaviour)c);
			return list;
		}

		// before: run ahead of each call (OnGUI starts each script with the GUI state reset, as Unity does)
		static void Broadcast(string name, Action before = null)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy && !DestroyDue(b.gameObject))
				{
					if (before != null) before();
					Call(b, name, null);
				}
		}

		// An object whose Destroy is due this frame gets no further messages before it goes.
		static bool DestroyDue(GameObject go)
		{
			foreach (KeyValuePair<Object, float> d in destroys)
				if (d.Value <= Time.time && d.Key is GameObject && IsUnder(go.transform, ((GameObject)d.Key).transform)) return true;
			return false;
		}

		static bool IsUnder(Transform t, Transform root)
		{
			for (; t != null; t = t.parentT) if (t == root) return true;
			return false;
		}

		// ---- Awake / Start

		internal static void AwakeLater(MonoBehaviour b)
		{
			if (b.gameObject.isPrefab) return;
			if (awakeQueue != null) awakeQueue.Add(b);
			else if (b.gameObject.activeInHierarchy) Awake(b);
		}

		static void Awake(MonoBehaviour b)
		{
			if (b.awoken || b.destroyed) return;
			b.awoken = true;
			Call(b, "Awake", null);
		}

		internal static void AwakeTree(GameObject go)
		{
			if (go.isPrefab || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour)
				{
					if (awakeQueue != null) awakeQueue.Add((MonoBehaviour)c);
					else Awake((MonoBehaviour)c);
				}
			foreach (Transform t in go.transform.children.ToArray()) AwakeTree(t.gameObject);
		}

		static void StartNew()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour b in Behaviours())
				{
					if (!b.awoken) Awake(b);
					if (b.started || !b.enabled || b.destroyed || !b.gameObject.activeInHierarchy) continue;
					b.started = true;
					any = true;
					if (!Call(b, "Start", null)) Call(b, "Main", null);
				}
				if (!any) break;
			}
		}

		// ---- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (Object.Dead(owner) || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.stack.Push(routine);
			Advance(c);
			if (!c.done) coroutines.Add(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			while (true)
			{
				IEnumerator top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Report(e); c.done = true; return; }
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) { Finish(c); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				c.wait = y;
				c.waitFrame = Time.frameCount;
				if (y is WaitForSeconds) c.until = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			foreach (Coroutine w in coroutines.ToArray())
				if (w.wait == c && !w.done) Advance(w);
		}

		static bool Ready(Coroutine c)
		{
			if (c.wait is WWW) return ((WWW)c.wait).WaitDone();
			if (c.wait is Coroutine) return ((Coroutine)c.wait).done;
			if (Time.frameCount <= c.waitFrame) return false;
			if (c.wait is WaitForSeconds) return Time.time >= c.until;
			return true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (Object.Dead(c.owner) || Object.Dead(c.owner.gameObject) || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (Ready(c)) Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- mouse events on colliders (OnMouseDown / OnMouseDrag / OnMouseUp)

		static void MouseEvents()
		{
			if (Input.GetMouseButtonDown(0))
			{
				mouseTarget = null;
				Camera cam = Camera.main;
				RaycastHit hit;
				if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity) && hit.collider != null)
				{
					mouseTarget = hit.collider.gameObject;
					mouseTarget.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
				}
			}
			else if (Input.GetMouseButton(0) && mouseTarget != null)
				mouseTarget.SendMessage("OnMouseDrag", null, SendMessageOptions.DontRequireReceiver);
			if (Input.GetMouseButtonUp(0) && mouseTarget != null)
			{
				GameObject t = mouseTarget;
				mouseTarget = null;
				t.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
			}
		}

		// ---- destroying

		internal static void QueueDestroy(Object o, float delay)
		{
			destroys.Add(new KeyValuePair<Object, float>(o, Time.time + delay));
		}

		internal static void DestroyNow(Object o)
		{
			if (Object.Dead(o)) return;
			if (o is GameObject)
			{
				GameObject go = (GameObject)o;
				Transform t = go.transform;
				if (t.parentT != null) t.parentT.children.Remove(t);
				t.parentT = null;
				DestroyTree(go);
			}
			else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
			else if (o is Component)
			{
				Component c = (Component)o;
				if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Call((MonoBehaviour)c, "OnDestroy", null);
				c.destroyed = true;
				if (c.go != null) c.go.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Call((MonoBehaviour)c, "OnDestroy", null);
				c.destroyed = true;
			}
			go.destroyed = true;
			objects.Remove(go);
			if (mouseTarget == go) mouseTarget = null;
		}

		static void ProcessDestroys()
		{
			List<KeyValuePair<Object, float>> due = destroys.FindAll(d => d.Value <= Time.time);
			destroys.RemoveAll(d => d.Value <= Time.time);
			foreach (KeyValuePair<Object, float> d in due) DestroyNow(d.Key);
		}

		// ---- scenes

		internal static void LoadNow(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build)) { Debug.LogError("Level '" + name + "' couldn't be loaded: no scene of that name."); return; }
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parentT == null && !go.dontDestroy) DestroyNow(go);
			Application.levelName = name;
			awakeQueue = new List<MonoBehaviour>();
			try { build(); }
			finally
			{
				List<MonoBehaviour> queued = awakeQueue;
				awakeQueue = null;
				foreach (MonoBehaviour b in queued)
					if (!b.destroyed && b.gameObject.activeInHierarchy) Awake(b);
			}
		}

		// ---- the frame

		public static void Frame()
		{
			Time.frameCount++;
			// Each frame advances game time by a fixed 1/60 s times timeScale rather than by
			// measured real time as in Unity. With the 0.02 s fixed step, FixedUpdate runs zero or
			// one time per frame: the accumulator reaches 0.0167 after frame one (no step), then
			// 0.0333 after frame two (one step, leaving 0.0133), then 0.03 after frame three (one
			// step, leaving 0.01). At timeScale 0.5 each frame adds 1/120 s.
			Time.deltaTime = 1f / 60f * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.NewFrame();
			InputManager.NewFrame();
			StartNew();
			fixedAccumulator += Time.deltaTime;
			float frameDelta = Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
			}
			Time.deltaTime = frameDelta;
			Broadcast("Update");
			MouseEvents();
			RunCoroutines();
			Broadcast("LateUpdate");
			GUI.BeginFrame();
			// OnGUI is called once per behaviour per frame here, whereas Unity calls it several
			// times a frame, once for each GUI event such as layout, repaint and input.
			try { Broadcast("OnGUI", GUI.ResetState); }
			finally { GUI.EndFrame(); }
			ProcessDestroys();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadNow(level);
			}
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n && !quitRequested; i++) Frame();
		}

		public static void Wait(float seconds)
		{
			float passed = 0f;
			while (passed < seconds - 1e-5f && !quitRequested)
			{
				Frame();
				// When timeScale is 0, game time stands still, so the loop counts 1/60 s per frame
				// instead. This way a wait still ends after about seconds × 60 frames.
				passed += Time.timeScale > 0f ? Time.deltaTime : 1f / 60f;
			}
		}

		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				foreach (Component c in go.components) c.destroyed = true;
				go.destroyed = true;
			}
			objects.Clear();
			coroutines.Clear();
			destroys.Clear();
			awakeQueue = null;
			pendingLevel = null;
			quitRequested = false;
			Random.seed = 0;
			mouseTarget = null;
			fixedAccumulator = 0f;
			Application.levelName = "";
			Time.time = 0f;
			Time.deltaTime = 0f;
			Time.timeScale = 1f;
			Time.frameCount = 0;
			Exceptions.Clear();
			Input.Reset();
			GUI.Reset();
			Physics.Reset();
			InputManager.Reset();
			PlayerPrefs.Reload();
		}
	}
}
