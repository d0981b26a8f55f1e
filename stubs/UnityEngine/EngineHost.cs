// Stand-in for the Unity player loop (not Unity API): frames, messages, coroutines, Invoke, scenes, deferred Destroy.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static float FixedStep = 1f / 30f;
		public static Func<string, IEnumerable<GameObject>> SceneLoader;
		public static bool QuitRequested;

		static string s_ResourcesRoot, s_PersistentDataPath;

		public static string ResourcesRoot
		{
			get { return s_ResourcesRoot ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
			set { s_ResourcesRoot = value; Resources.s_Cache.Clear(); }
		}

		public static string PersistentDataPath
		{
			get
			{
				string path = s_PersistentDataPath ?? Path.Combine(AppContext.BaseDirectory, "PersistentData");
				Directory.CreateDirectory(path);
				return path;
			}
			set { s_PersistentDataPath = value; PlayerPrefs.s_Prefs = null; }
		}

		internal static List<GameObject> s_Roots = new List<GameObject>();
		internal static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static int s_AssetMode, s_Suspend;

		static List<Coroutine> s_Coroutines = new List<Coroutine>();
		static List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static List<(string name, bool additive, AsyncOperation op)> s_Loads = new List<(string, bool, AsyncOperation)>();
		static ConcurrentQueue<(string obj, string method, string message)> s_Messages = new ConcurrentQueue<(string, string, string)>();

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float time, rate;
		}

		// Runs one frame.
		public static void Step()
		{
			// Each frame advances time by exactly FixedStep, whatever real time has passed, and
			// sends only Update and LateUpdate; Unity also sends FixedUpdate, which this loop
			// never calls.
			RunLoads();
			Time.Advance(FixedStep);
			RunStarts();
			CallAll("Update");
			RunCoroutines(false);
			RunInvokes();
			CallAll("LateUpdate");
			while (s_Messages.TryDequeue(out var m))
			{
				GameObject go = GameObject.Find(m.obj);
				if (go == null)
					Debug.LogWarning("UnitySendMessage: object '" + m.obj + "' not found (" + m.method + ")");
				else
					go.SendMessage(m.method, m.message);
			}
			RunCoroutines(true);
			RunDestroys();
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
		}

		public static void Reset()
		{
			foreach (GameObject go in s_Roots.ToArray())
				DestroyNow(go);
			s_Roots.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			s_Loads.Clear();
			s_Messages.Clear();
			s_AssetMode = s_Suspend = 0;
			Time.Reset();
			PlayerPrefs.s_Prefs = null;
			Resources.s_Cache.Clear();
			Application.s_LoadedLevelName = "";
			QuitRequested = false;
		}

		// The scene's root objects in order.
		public static GameObject[] Roots
		{
			get { return s_Roots.ToArray(); }
		}

		// Instantiates a view as a scene object under the view's own name, as objects saved in a scene have no "(Clone)".
		public static GameObject Spawn(GameObject view)
		{
			return (GameObject)Cloner.Clone(view, null, true);
		}

		public static void UnitySendMessage(string objectName, string method, string message)
		{
			s_Messages.Enqueue((objectName, method, message));
		}

		// Loads a scene now (the host's first scene); Application.LoadLevel* defers to the next frame.
		public static void LoadScene(string name, bool additive = false)
		{
			if (!additive)
			{
				foreach (GameObject go in s_Roots.ToArray())
				{
					if (!go.m_DontDestroy)
						DestroyNow(go);
				}
				Application.s_LoadedLevelName = name;
			}
			if (SceneLoader == null)
			{
				Debug.LogError("EngineHost.SceneLoader is not set; cannot load '" + name + "'");
				return;
			}
			SceneLoader(name).ToList();
		}

		internal static void QueueLoad(string name, bool additive, AsyncOperation op)
		{
			s_Loads.Add((name, additive, op));
		}

		static void RunLoads()
		{
			while (s_Loads.Count > 0)
			{
				var l = s_Loads[0];
				s_Loads.RemoveAt(0);
				try
				{
					LoadScene(l.name, l.additive);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				if (l.op != null)
					l.op.isDone = true;
			}
		}

		// Messages

		static Dictionary<(Type, string, Type), MethodInfo> s_MethodCache = new Dictionary<(Type, string, Type), MethodInfo>();

		// Finds a message receiver: a method with one parameter that takes the value, else one without parameters.
		internal static MethodInfo FindMessage(Type type, string name, object value)
		{
			Type argType = value?.GetType();
			var key = (type, name, argType);
			if (s_MethodCache.TryGetValue(key, out MethodInfo found))
				return found;
			MethodInfo none = null, one = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
						continue;
					ParameterInfo[] p = m.GetParameters();
					if (p.Length == 0 && none == null)
						none = m;
					else if (p.Length == 1 && one == null && (value != null ? p[0].ParameterType.IsInstanceOfType(value) : !p[0].ParameterType.IsValueType))
						one = m;
				}
			}
			found = value != null ? one ?? none : none ?? one;
			s_MethodCache[key] = found;
			return found;
		}

		internal static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, mb);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e, mb);
			}
			return null;
		}

		static object Call(MonoBehaviour mb, string message)
		{
			MethodInfo m = FindMessage(mb.GetType(), message, null);
			if (m == null || m.GetParameters().Length != 0)
				return null;
			object r = Invoke(mb, m, null);
			if (r is IEnumerator e && mb.m_GameObject.activeInHierarchy)
				StartCoroutine(mb, e, null);
			return r;
		}

		static void CallAll(string message)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_On && mb.m_Started && !mb.m_Destroyed)
					Call(mb, message);
			}
		}

		static void RunStarts()
		{
			for (bool again = true; again;)
			{
				again = false;
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				{
					if (mb.m_On && !mb.m_Started && !mb.m_Destroyed)
					{
						mb.m_Started = again = true;
						Call(mb, "Start");
					}
				}
			}
		}

		// Sends an application message (OnApplicationQuit) to every awake behaviour.
		internal static void Broadcast(string message, object value)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				MethodInfo m = mb.m_Awoken && !mb.m_Destroyed ? FindMessage(mb.GetType(), message, value) : null;
				if (m != null)
					Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
			}
		}

		// Activation: Awake once when first active in the hierarchy, OnEnable/OnDisable as the running state changes.

		internal static void Refresh(GameObject go)
		{
			if (s_Suspend > 0 || go.m_IsAsset)
				return;
			foreach (Component c in go.m_Components.ToArray())
				RefreshComponent(c);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
				Refresh(child.m_GameObject);
		}

		internal static void RefreshComponent(Component c)
		{
			GameObject go = c.m_GameObject;
			if (s_Suspend > 0 || !(c is Behaviour b) || go == null || go.m_IsAsset)
				return;
			MonoBehaviour mb = b as MonoBehaviour;
			bool active = !c.m_Destroyed && go.activeInHierarchy;
			if (active && !b.m_Awoken)
			{
				b.m_Awoken = true;
				if (mb != null)
					Call(mb, "Awake");
				active = !c.m_Destroyed && go.activeInHierarchy;
			}
			bool on = active && b.enabled;
			if (on && !b.m_On)
			{
				b.m_On = true;
				if (mb != null)
					Call(mb, "OnEnable");
				else
					b.OnStateChanged(true);
			}
			else if (!on && b.m_On)
			{
				b.m_On = false;
				if (mb != null)
					Call(mb, "OnDisable");
				else
					b.OnStateChanged(false);
			}
			if (!active && mb != null)
				StopCoroutines(mb, r => true);
		}

		// Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = method };
			c.m_Stack.Push(routine);
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Owner == (object)owner && match(c))
				{
					c.m_Done = true;
					s_Coroutines.Remove(c);
				}
			}
		}

		static void Advance(Coroutine c)
		{
			c.m_Wait = null;
			while (!c.m_Done)
			{
				IEnumerator top = c.m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e, c.m_Owner);
					more = false;
					c.m_Stack.Clear();
				}
				if (c.m_Done)
					break;
				if (!more)
				{
					if (c.m_Stack.Count > 0)
						c.m_Stack.Pop();
					if (c.m_Stack.Count == 0)
						c.m_Done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					c.m_Stack.Push(nested);
					continue;
				}
				c.m_Wait = y;
				c.m_Frame = Time.frameCount;
				if (y is WaitForSeconds w)
					c.m_ResumeAt = Time.time + w.m_Seconds;
				break;
			}
			if (c.m_Done)
				s_Coroutines.Remove(c);
		}

		static bool Ready(Coroutine c)
		{
			if (Time.frameCount <= c.m_Frame)
				return false;
			switch (c.m_Wait)
			{
				case WaitForSeconds w: return Time.time >= c.m_ResumeAt;
				case Coroutine other: return other.m_Done;
				case WWW www: return www.isDone;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done || (c.m_Wait is WaitForEndOfFrame) != endOfFrame)
					continue;
				if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.activeInHierarchy)
				{
					c.m_Done = true;
					s_Coroutines.Remove(c);
				}
				else if (endOfFrame || Ready(c))
					Advance(c);
			}
		}

		// Invoke

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			s_Invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			s_Invokes.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.owner.m_Destroyed)
				{
					s_Invokes.Remove(e);
					continue;
				}
				if (e.time > Time.time || !s_Invokes.Contains(e))
					continue;
				if (e.rate > 0f)
					e.time += e.rate;
				else
					s_Invokes.Remove(e);
				MethodInfo m = FindMessage(e.owner.GetType(), e.method, null);
				if (m == null || m.GetParameters().Length != 0)
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
				else
					Invoke(e.owner, m, null);
			}
		}

		// Destroy

		internal static void QueueDestroy(Object obj, float time)
		{
			s_Destroys.Add(new KeyValuePair<Object, float>(obj, time));
		}

		static void RunDestroys()
		{
			foreach (var d in s_Destroys.ToArray())
			{
				if (d.Value <= Time.time)
				{
					s_Destroys.Remove(d);
					DestroyNow(d.Key);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed)
				return;
			if (obj is GameObject go)
			{
				if (go.m_Dying)
					return;
				Transform[] tree = go.m_Transform.GetComponentsInChildren<Transform>(true);
				foreach (Transform t in tree)
					t.m_GameObject.m_Dying = true;
				Refresh(go);
				foreach (Transform t in tree)
				{
					foreach (Component c in t.m_GameObject.m_Components.ToArray())
						DestroyComponent(c);
					t.m_GameObject.m_Destroyed = true;
					// One taken out of the tree by an OnDisable above goes with it all the same.
					s_Roots.Remove(t.m_GameObject);
				}
				if (go.m_Transform.m_Parent != null)
					go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
				else
					s_Roots.Remove(go);
			}
			else if (obj is Component c)
			{
				if (c.m_GameObject != null && c.m_GameObject.m_Components.Remove(c))
					DestroyComponent(c);
				c.m_Destroyed = true;
			}
			else
				obj.m_Destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is Behaviour b && b.m_On)
			{
				b.m_On = false;
				if (b is MonoBehaviour m)
					Call(m, "OnDisable");
				else
					b.OnStateChanged(false);
			}
			if (c is MonoBehaviour mb)
			{
				if (mb.m_Awoken && !mb.m_GameObject.m_IsAsset)
					Call(mb, "OnDestroy");
				StopCoroutines(mb, r => true);
				CancelInvoke(mb, null);
			}
			c.m_Destroyed = true;
		}

		// Lookup

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (GameObject root in s_Roots.ToArray())
			{
				foreach (Transform t in root.m_Transform.GetComponentsInChildren<Transform>(false))
				{
					if (type.IsInstanceOfType(t.m_GameObject))
						yield return t.m_GameObject;
					foreach (Component c in t.m_GameObject.m_Components)
					{
						if (!c.m_Destroyed && type.IsInstanceOfType(c))
							yield return c;
					}
				}
			}
		}

		static List<Type> s_AllTypes;
		static Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		// Every type in the loaded assemblies, the assemblies beside the program and those they reference (so Game, NGUI and Plugins are found before first use).
		internal static List<Type> AllTypes()
		{
			if (s_AllTypes != null)
				return s_AllTypes;
			s_AllTypes = new List<Type>();
			HashSet<string> seen = new HashSet<string>();
			Queue<Assembly> queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			foreach (string dll in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
				queue.Enqueue(TryLoad(() => AssemblyName.GetAssemblyName(dll)));
			while (queue.Count > 0)
			{
				Assembly a = queue.Dequeue();
				string n = a?.GetName().Name;
				if (a == null || a.IsDynamic || n.StartsWith("System") || n.StartsWith("Microsoft") || n == "netstandard" || n == "mscorlib" || !seen.Add(n))
					continue;
				foreach (AssemblyName r in a.GetReferencedAssemblies())
					queue.Enqueue(TryLoad(() => r));
				try
				{
					s_AllTypes.AddRange(a.GetTypes());
				}
				catch (ReflectionTypeLoadException e)
				{
					s_AllTypes.AddRange(e.Types.Where(t => t != null));
				}
			}
			return s_AllTypes;
		}

		static Assembly TryLoad(Func<AssemblyName> name)
		{
			try
			{
				return Assembly.Load(name());
			}
			catch (Exception)
			{
				return null;
			}
		}

		// A component or other engine type by class name.
		internal static Type FindType(string name)
		{
			if (!s_Types.TryGetValue(name, out Type type))
			{
				type = AllTypes().LastOrDefault(t => (t.Name == name || t.FullName == name) && typeof(Object).IsAssignableFrom(t));
				s_Types[name] = type;
			}
			return type;
		}
	}
}
