// Stand-in for Unity 4's engine core (UnityEngine): objects, game objects, components, transforms,
// the script lifecycle, coroutines, time, input, player prefs, scenes and the frame loop. No
// rendering. The class Engine at the end is the engine's part that the example drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";
		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }
		public static void Destroy(Object obj) { if (obj) Engine.destroyQueue.Add(obj); }
		public static void DontDestroyOnLoad(Object target) { if (target) Engine.GameObjectOf(target).keep = true; }
		public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
		public static Object[] FindObjectsOfType(Type type) { return Engine.FindAll(type, false); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true, keep, template;
		public int layer;
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = (Transform)Attach(typeof(Transform));
			Engine.objects.Add(this);
		}

		internal bool IsTemplate { get { return template || (transform.parent != null && transform.parent.gameObject.IsTemplate); } }
		public bool activeInHierarchy { get { return activeSelf && !destroyed && !IsTemplate && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value) { if (activeSelf != value) Engine.ChangeActivity(this, () => activeSelf = value); }

		internal Component Attach(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!req.m_Type0.IsAbstract && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			Component c = Attach(type);
			if (activeInHierarchy && Engine.suspend == 0) Engine.Wake(c);
			return c;
		}

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		/// <summary>
		/// Inactive children are searched too, while Unity's version returns only components on
		/// active game objects.
		/// </summary>
		public T GetComponentInChildren<T>() where T : class
		{
			T own = GetComponent<T>();
			if (own != null) return own;
			foreach (Transform child in transform.children)
			{
				T found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return null;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		/// <summary>
		/// A method that no script on the object has is silently skipped, where Unity's default
		/// logs an error that the message has no receiver.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			object[] args = value == null ? new object[0] : new[] { value };
			foreach (Component c in components.ToArray()) if (c is MonoBehaviour) Engine.Call(c, methodName, args);
		}

		public static GameObject Find(string name)
		{
			string[] path = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.objects)
			{
				if (!go.activeInHierarchy || go.name != path[path.Length - 1]) continue;
				Transform t = go.transform.parent;
				int i = path.Length - 2;
				while (i >= 0 && t != null && t.name == path[i]) { t = t.parent; i--; }
				if (i < 0) return go;
			}
			return null;
		}
	}

	/// <summary>Thrown when a script reaches through a destroyed component.</summary>
	public class MissingReferenceException : Exception { public MissingReferenceException(string type) : base("The " + type + " has been destroyed.") { } }

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { Live(); return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
		public T GetComponent<T>() where T : class { return go.GetComponent<T>(); }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		internal void Live() { if (destroyed) throw new MissingReferenceException(GetType().Name); }
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>
		/// Setting the parent keeps the local position, rotation and scale, so the world pose moves
		/// with the new parent. Unity's setter keeps the world pose instead.
		/// </summary>
		public Transform parent
		{
			get { return parentTransform; }
			set { Engine.ChangeActivity(gameObject, () => SetParent(value)); }
		}
		internal void SetParent(Transform value)
		{
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = value;
			if (value != null) value.children.Add(this);
		}
		/// <summary>
		/// World position is just the parents' positions plus the local offset, ignoring their
		/// rotation and scale, which Unity applies. A parent at (1,0,0) turned 90 degrees with
		/// local (0,0,2) gives (1,0,2) here.
		/// </summary>
		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}
		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform FindChild(string name) { return children.FirstOrDefault(c => c.name == name); }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		public void Rotate(Vector3 eulerAngles) { localRotation = localRotation * Quaternion.Euler(eulerAngles); }
		public void RotateAround(Vector3 axis, float angle) { rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation; }
	}

	public class Behaviour : Component
	{
		internal bool awoken, started, enabledFlag = true;
		public bool enabled
		{
			get { Live(); return enabledFlag; }
			set
			{
				Live();
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (awoken && gameObject.activeInHierarchy) Engine.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.Start(new Coroutine { owner = this, routine = routine }); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object[] args = value == null ? new object[0] : new[] { value };
			IEnumerator routine = (IEnumerator)Engine.Call(this, methodName, args);
			return routine == null ? null : Engine.Start(new Coroutine { owner = this, routine = routine, name = methodName });
		}
		public void StopCoroutine(string methodName) { Engine.coroutines.RemoveAll(c => c.owner == this && c.name == methodName); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal bool done;
		internal int frame;
		internal float resumeAt;
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	[AttributeUsage(AttributeTargets.Method)] public sealed class RPC : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	/// <summary>
	/// Plain fields that Engine sets each frame, whereas in Unity only timeScale among these can be
	/// written.
	/// </summary>
	public static class Time
	{
		public static float time, deltaTime, timeScale = 1;
		public static int frameCount;
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Engine.Print("Warning: " + message); }
		public static void LogError(object message) { Engine.Print("Error: " + message); }
	}

	public static class Application
	{
		public static string loadedLevelName = "";
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
		/// <summary>
		/// Prints the address instead of opening it.
		/// </summary>
		public static void OpenURL(string url) { Engine.Print("[url] " + url); }
		/// <summary>
		/// Unlike Unity, this does not end the program. It only sends OnApplicationQuit and sets
		/// Engine.quit, which the example's read loop checks.
		/// </summary>
		public static void Quit()
		{
			foreach (GameObject go in Engine.objects.ToArray()) go.SendMessage("OnApplicationQuit");
			Engine.quit = true;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed size; Unity reports the real screen or window.
		/// </summary>
		public static int width = 960, height = 640;
	}

	public static class Resources
	{
		/// <summary>
		/// Templates are skipped, so only scene objects, active or not, come back. Unity's version
		/// also returns prefabs and other assets.
		/// </summary>
		public static Object[] FindObjectsOfTypeAll(Type type) { return Engine.FindAll(type, true); }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static Vector3 acceleration;
		public static readonly HashSet<string> keysUp = new HashSet<string>();
		public static bool GetKeyUp(string name) { return keysUp.Contains(name); }
	}

	/// <summary>
	/// Kept in a text file of key=value lines, read on first use and written only by Save, where
	/// Unity keeps prefs in platform storage.
	/// </summary>
	public static class PlayerPrefs
	{
		/// <summary>The file the prefs are kept in (engine's part: the example may point it elsewhere).</summary>
		public static string path = "playerprefs.txt";
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(path))
						foreach (string line in File.ReadAllLines(path))
						{
							int eq = line.IndexOf('=');
							if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
						}
				}
				return values;
			}
		}
		internal static void Reload() { values = null; }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
		public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", System.Globalization.CultureInfo.InvariantCulture); }
		public static int GetInt(string key, int defaultValue) { string v; return Values.TryGetValue(key, out v) ? int.Parse(v) : defaultValue; }
		public static float GetFloat(string key, float defaultValue)
		{
			string v;
			return Values.TryGetValue(key, out v) ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
		}
		public static void Save() { File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value)); }
	}

	/// <summary>
	/// The engine's part: the object list, the frame loop, message dispatch, scenes. The example and
	/// the tests drive it; the scripts never call it.
	/// </summary>
	public static class Engine
	{
		public const float FrameTime = 0.02f;
		public static TextWriter Out = Console.Out;
		public static int Errors;
		public static bool quit;
		public static double realTime;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static int suspend;
		internal static string pendingLevel;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

		public static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.destroyed); } }
		public static void Print(string line) { Out.WriteLine(line); }
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static GameObject Prefab(GameObject go) { go.template = true; return go; }

		public static void Reset()
		{
			foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			objects.Clear(); destroyQueue.Clear(); coroutines.Clear();
			Time.time = Time.deltaTime = 0; Time.timeScale = 1; Time.frameCount = 0; realTime = 0;
			Input.touches = new Touch[0]; Input.acceleration = Vector3.zero; Input.keysUp.Clear();
			pendingLevel = null; quit = false; Errors = 0; Application.loadedLevelName = "";
			PlayerPrefs.Reload();
		}

		/// <summary>Destroys every object not kept by DontDestroyOnLoad, builds the scene and wakes it.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keep).ToArray()) DestroyNow(go);
			Application.loadedLevelName = name;
			Action build;
			if (!scenes.TryGetValue(name, out build)) { Print("Error: no scene " + name); return; }
			int first = objects.Count;
			suspend++;
			try { build(); } finally { suspend--; }
			foreach (GameObject go in objects.Skip(first).ToArray()) if (go.activeInHierarchy) WakeObject(go);
			RunStarts();
		}

		/// <summary>One frame: starts, one FixedUpdate (unless time is stopped), Update, coroutines, end of frame.</summary>
		public static void Step()
		{
			// Each frame is exactly 0.02 s with exactly one FixedUpdate, while Unity's frames vary
			// and run as many FixedUpdates as the fixed timestep needs. LateUpdate is never sent.
			realTime += FrameTime;
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			RunStarts();
			if (Time.timeScale > 0) Broadcast("FixedUpdate");
			RunStarts();
			Broadcast("Update");
			Resume(y => !(y is WaitForEndOfFrame));
			Resume(y => y is WaitForEndOfFrame);
			Input.keysUp.Clear();
			Input.touches = Input.touches.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
				.Select(t => { t.phase = TouchPhase.Stationary; return t; }).ToArray();
			foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
			destroyQueue.Clear();
			if (pendingLevel != null) { string level = pendingLevel; pendingLevel = null; LoadScene(level); }
		}

		public static void Run(float seconds) { for (int i = 0; i < Mathf.RoundToInt(seconds / FrameTime) && !quit; i++) Step(); }

		static IEnumerable<Behaviour> Live()
		{
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components.ToArray())
					if (c is Behaviour && !c.destroyed && ((Behaviour)c).enabled && ((Behaviour)c).awoken && go.activeInHierarchy) yield return (Behaviour)c;
		}
		/// <summary>Start to each shown script that has not had it.</summary>
		public static void RunStarts() { foreach (Behaviour b in Live()) if (!b.started) { b.started = true; Call(b, "Start"); } }
		static void Broadcast(string message) { foreach (Behaviour b in Live()) if (b.started) Call(b, message); }

		internal static Coroutine Start(Coroutine co)
		{
			Advance(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}
		static void Advance(Coroutine co)
		{
			try
			{
				co.frame = Time.frameCount;
				if (!co.routine.MoveNext()) { co.done = true; return; }
				WaitForSeconds w = co.routine.Current as WaitForSeconds;
				if (w != null) co.resumeAt = Time.time + w.seconds;
			}
			catch (Exception e) { co.done = true; Report(e); }
		}
		static void Resume(Func<object, bool> ready)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!coroutines.Contains(co)) continue;
				if (!co.owner || !co.owner.gameObject.activeInHierarchy) { coroutines.Remove(co); continue; }
				object y = co.routine.Current;
				bool go;
				if (y is WaitForSeconds) go = co.resumeAt <= Time.time;
				else if (y is Coroutine) go = ((Coroutine)y).done;
				else go = ready(y) && (y != null || co.frame < Time.frameCount);
				if (!go) continue;
				Advance(co);
				if (co.done) coroutines.Remove(co);
			}
		}

		internal static GameObject GameObjectOf(Object o) { return o is GameObject ? (GameObject)o : ((Component)o).gameObject; }

		internal static Object[] FindAll(Type type, bool inactiveToo)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in objects)
			{
				if (go.destroyed || go.IsTemplate || !(inactiveToo || go.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				found.AddRange(go.components.Where(c => !c.destroyed && type.IsInstanceOfType(c)));
			}
			Array typed = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) typed.SetValue(found[i], i);
			return (Object[])typed;
		}

		internal static List<GameObject> Subtree(GameObject root)
		{
			List<GameObject> all = new List<GameObject> { root };
			for (int i = 0; i < all.Count; i++) all.AddRange(all[i].transform.children.Select(t => t.gameObject));
			return all;
		}

		internal static void ChangeActivity(GameObject root, Action change)
		{
			List<GameObject> sub = Subtree(root);
			bool[] was = sub.Select(g => g.activeInHierarchy).ToArray();
			change();
			for (int i = 0; i < sub.Count; i++)
				if (was[i] && !sub[i].activeInHierarchy)
					foreach (Component c in sub[i].components.ToArray())
						if (c is Behaviour && ((Behaviour)c).awoken && ((Behaviour)c).enabled) Call(c, "OnDisable");
			if (suspend > 0) return;
			for (int i = 0; i < sub.Count; i++) if (!was[i] && sub[i].activeInHierarchy) WakeObject(sub[i]);
		}

		static void WakeObject(GameObject go) { foreach (Component c in go.components.ToArray()) if (!c.destroyed && go.activeInHierarchy) Wake(c); }

		/// <summary>Awake the first time, then OnEnable when enabled.</summary>
		internal static void Wake(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null) return;
			if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			if (!b.destroyed && b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			if (go == null)
			{
				Component c = (Component)o;
				Behaviour b = c as Behaviour;
				if (b != null && b.awoken && b.enabled && c.gameObject.activeInHierarchy) Call(c, "OnDisable");
				if (b != null && b.awoken) Call(c, "OnDestroy");
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			List<GameObject> sub = Subtree(go);
			foreach (GameObject g in sub)
				foreach (Component c in g.components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b != null && b.awoken && b.enabled && g.activeInHierarchy) Call(c, "OnDisable");
				}
			foreach (GameObject g in sub)
				foreach (Component c in g.components.ToArray())
					if (c is Behaviour && ((Behaviour)c).awoken) Call(c, "OnDestroy");
			go.transform.SetParent(null);
			foreach (GameObject g in sub)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
				objects.Remove(g);
			}
		}

		/// <summary>Copies a hierarchy with its components' fields, pointing references inside it at the copies, then wakes it.</summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = GameObjectOf(original);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy;
			suspend++;
			try
			{
				copy = CopyTree(source, null, map);
				foreach (KeyValuePair<Object, Object> pair in map.ToArray())
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			}
			finally { suspend--; }
			copy.name = source.name + "(Clone)";
			if (position.HasValue) copy.transform.localPosition = position.Value;
			if (rotation.HasValue) copy.transform.localRotation = rotation.Value;
			if (suspend == 0) foreach (GameObject go in Subtree(copy)) if (go.activeInHierarchy) WakeObject(go);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name) { layer = source.layer, activeSelf = source.activeSelf };
			copy.transform.localPosition = source.transform.position;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			if (parent != null) { copy.transform.localPosition = source.transform.localPosition; copy.transform.SetParent(parent); }
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
				if (!(c is Transform) && !c.destroyed) map[c] = copy.Attach(c.GetType());
			foreach (Transform child in source.transform.children) CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
		{
			if (source is Behaviour) ((Behaviour)copy).enabledFlag = ((Behaviour)source).enabledFlag;
			for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || t.Namespace == "UnityEngine") && !f.IsInitOnly) f.SetValue(copy, Remap(f.GetValue(source), map));
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Array array = value as Array;
			if (array != null)
			{
				Array a = (Array)array.Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
				return a;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType)
			{
				IList l = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) l.Add(Remap(item, map));
				return l;
			}
			return value;
		}

		static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();

		/// <summary>Finds a method by name at any access level, most derived declaration first.</summary>
		public static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			string key = type.FullName + ":" + name;
			MethodInfo[] found;
			if (!methodCache.TryGetValue(key, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null; t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name));
				methodCache[key] = found = list.ToArray();
			}
			return found.FirstOrDefault(m => m.GetParameters().Length == argCount) ??
				(argCount == 1 ? found.FirstOrDefault(m => m.GetParameters().Length == 0) : null);
		}

		/// <summary>Sends a message to one component; an exception in the script, or an argument it cannot take, is printed, as the engine logs it.</summary>
		public static object Call(Object target, string name, params object[] args)
		{
			MethodInfo m = FindMethod(target.GetType(), name, args.Length);
			if (m == null) return null;
			try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
			catch (Exception e) { Report(e is TargetInvocationException ? e.InnerException : e); return null; }
		}

		static void Report(Exception e)
		{
			Errors++;
			Print(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}
	}
}
