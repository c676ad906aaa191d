// Stands in for the engine's player loop: object registry, messages by name, frames, coroutines, invokes, destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class PlayerLoop
	{
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
		class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }
		static readonly List<Invocation> s_invokes = new List<Invocation>();
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
		static Dictionary<string, Type> s_types;
		static int s_assemblies;

		internal static void AddObject(GameObject go) { s_objects.Add(go); }
		internal static void AddBehaviour(MonoBehaviour mb) { s_behaviours.Add(mb); }
		internal static IEnumerable<GameObject> Objects() { return s_objects.ToArray(); }

		// --- messages ---
		// a message is the method of that name taking params parameters, on the script's class or a base, any access
		internal static MethodInfo Method(Type t, string name, int parameters)
		{
			var key = new KeyValuePair<Type, string>(t, name + parameters);
			MethodInfo m;
			if (s_methods.TryGetValue(key, out m)) return m;
			for (Type b = t; m == null && b != null && b != typeof(MonoBehaviour); b = b.BaseType)
				foreach (MethodInfo mi in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length == parameters && !mi.IsGenericMethodDefinition) { m = mi; break; }
			return s_methods[key] = m;
		}
		static object Invoke(Component c, MethodInfo m, object arg)
		{
			try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (Exception e) { Debug.LogException(e is TargetInvocationException ? e.InnerException : e); return null; }
		}
		// SendMessage, Invoke and StartCoroutine by name: the one-parameter form when a value is given
		internal static object Call(Component c, string name, object arg)
		{
			MethodInfo m = (arg != null ? Method(c.GetType(), name, 1) : null) ?? Method(c.GetType(), name, 0) ?? Method(c.GetType(), name, 1);
			return m == null ? null : Invoke(c, m, arg);
		}
		internal static bool Send(Component c, string name, object arg)
		{
			MethodInfo m = (arg != null ? Method(c.GetType(), name, 1) : null) ?? Method(c.GetType(), name, 0) ?? Method(c.GetType(), name, 1);
			if (m == null) return false;
			Invoke(c, m, arg);
			return true;
		}
		static void Message(MonoBehaviour mb, string name)
		{
			MethodInfo m = Method(mb.GetType(), name, 0);
			if (m == null) return;
			object r = Invoke(mb, m, null);
			if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r, name);
		}

		// Awake, OnEnable and OnDisable follow the active state of every component under root
		internal static void Refresh(GameObject root)
		{
			if (root.m_asset || root.m_destroyed) return;
			foreach (Component c in root.m_components.ToArray()) Refresh(c);
			foreach (Transform child in root.transform) Refresh(child.gameObject);
		}
		internal static void Refresh(Component c)
		{
			if (c.m_asset || c.m_destroyed || c.m_gameObject.m_destroyed) return;
			bool active = c.m_gameObject.activeInHierarchy;
			MonoBehaviour mb = c as MonoBehaviour;
			if (active && !c.m_awoken)
			{
				c.m_awoken = true;
				if (mb != null) Message(mb, "Awake");
			}
			Behaviour b = c as Behaviour;
			if (b == null || c.m_destroyed) return;
			bool live = b.m_enabled && c.m_gameObject.activeInHierarchy;
			if (live == b.m_live) return;
			b.m_live = live;
			if (mb != null) Message(mb, live ? "OnEnable" : "OnDisable");
			if (mb != null && !c.m_gameObject.activeInHierarchy) StopCoroutines(mb, co => true);
		}

		// --- frame ---
		internal static void RunFrame(float dt)
		{
			Time.Advance(dt);
			Input.NextFrame();
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_live && !mb.m_started && !mb.m_destroyed) { mb.m_started = true; Message(mb, "Start"); }
			// FixedUpdate runs exactly once per frame here, whatever dt is, whereas Unity runs it
			// zero or more times per frame at its fixed timestep.
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_live && mb.m_started && !mb.m_destroyed) Message(mb, "FixedUpdate");
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_live && mb.m_started && !mb.m_destroyed) Message(mb, "Update");
			RunInvokes();
			StepCoroutines(false);
			NavMeshAgent.Walk(Time.deltaTime);
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_live && mb.m_started && !mb.m_destroyed) Message(mb, "LateUpdate");
			// OnGUI runs once per frame here, whereas Unity calls it at least twice per frame (a
			// layout pass and a repaint) and again for each input event.
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (mb.m_live && mb.m_started && !mb.m_destroyed) Message(mb, "OnGUI");
			StepCoroutines(true);
			RunDestroys();
		}
		internal static void Broadcast(string message, object arg)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (!mb.m_destroyed && mb.m_awoken) Send(mb, message, arg);
		}

		// --- coroutines ---
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (!owner.m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_owner = owner, m_routine = routine, m_method = method };
			co.m_stack.Push(routine);
			s_coroutines.Add(co);
			Step(co);
			return co;
		}
		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine co in s_coroutines)
				if (co.m_owner == (object)owner && which(co)) co.m_done = true;
		}
		static void Step(Coroutine co)
		{
			while (!co.m_done)
			{
				IEnumerator top = co.m_stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.m_done = true; return; }
				if (co.m_done) return;
				if (!more)
				{
					co.m_stack.Pop();
					if (co.m_stack.Count == 0) co.m_done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator && !(y is CustomYieldInstruction)) { co.m_stack.Push((IEnumerator)y); continue; }
				co.m_wait = y;
				co.m_frame = Time.frameCount;
				if (y is WaitForSeconds) co.m_resumeAt = Time.time + ((WaitForSeconds)y).m_Seconds;
				return;
			}
		}
		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.m_wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || co.m_frame >= Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.time >= co.m_resumeAt;
			if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
			if (w is Coroutine) return ((Coroutine)w).m_done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			return true;
		}
		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (!co.m_done && (co.m_owner.m_destroyed || !co.m_owner.m_gameObject.activeInHierarchy)) co.m_done = true;
				if (!co.m_done && Ready(co, endOfFrame)) Step(co);
			}
			s_coroutines.RemoveAll(c => c.m_done);
		}

		// --- invokes ---
		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
		{
			s_invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + delay, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			s_invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}
		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return s_invokes.Exists(i => i.owner == (object)owner && (method == null || i.method == method));
		}
		static void RunInvokes()
		{
			foreach (Invocation i in s_invokes.ToArray())
			{
				if (i.owner.m_destroyed) { s_invokes.Remove(i); continue; }
				if (Time.time < i.at || !s_invokes.Contains(i)) continue;
				if (i.repeat > 0) i.at += i.repeat; else s_invokes.Remove(i);
				Call(i.owner, i.method, null);
			}
		}

		// --- destroy ---
		internal static void DestroyLater(Object obj, float delay)
		{
			s_destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}
		static void RunDestroys()
		{
			foreach (var d in s_destroys.ToArray())
				if (Time.time >= d.Value)
				{
					s_destroys.Remove(d);
					DestroyNow(d.Key);
				}
		}
		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				go.transform.SetParentRaw(null);
				DestroyTree(go);
				return;
			}
			Component c = obj as Component;
			if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
			if (c != null)
			{
				Retire(c);
				c.m_gameObject.m_components.Remove(c);
			}
			obj.m_destroyed = true;
		}
		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray()) Retire(c);
			for (int i = 0; i < go.transform.childCount; i++) DestroyTree(go.transform.GetChild(i).gameObject);
			foreach (Component c in go.m_components) c.m_destroyed = true;
			go.m_destroyed = true;
			s_objects.Remove(go);
		}
		static void Retire(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (mb.m_live) { mb.m_live = false; Message(mb, "OnDisable"); }
				if (mb.m_awoken) Message(mb, "OnDestroy");
				s_behaviours.Remove(mb);
				StopCoroutines(mb, co => true);
				CancelInvoke(mb, null);
			}
			c.m_destroyed = true;
		}
		internal static void LoadLevel()
		{
			foreach (GameObject go in s_objects.ToArray())
				if (go.transform.parent == null && !go.m_dontDestroy) DestroyNow(go);
		}

		// --- lookups ---
		internal static List<Object> FindAll(Type type, bool first)
		{
			var found = new List<Object>();
			foreach (GameObject go in s_objects.ToArray())
			{
				if (go.m_destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.m_components)
					if (type.IsInstanceOfType(c)) found.Add(c);
				if (first && found.Count > 0) break;
			}
			return found;
		}
		internal static GameObject FindByName(string name)
		{
			if (name.Contains("/"))
			{
				// "/A/B" starts at a root object, "A/B" at any object named A
				bool fromRoot = name.StartsWith("/");
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject go in s_objects.ToArray())
					if ((!fromRoot || go.transform.parent == null) && go.name == parts[0])
					{
						Transform t = parts.Length > 1 ? go.transform.Find(parts[1]) : go.transform;
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			foreach (GameObject go in s_objects.ToArray())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		// a type by full or simple name over all loaded assemblies (the program's, NGUI's, the plug-ins')
		static int s_referencesOf;
		internal static Type FindType(string name)
		{
			// every script assembly is loaded, as in the engine: those referenced by the loaded ones too
			for (int i = 0; i < 8 && LoadReferences(); i++) { }
			Assembly[] all = AppDomain.CurrentDomain.GetAssemblies();
			if (s_types == null || s_assemblies != all.Length)
			{
				s_assemblies = all.Length;
				s_types = new Dictionary<string, Type>();
				foreach (Assembly a in all)
				{
					Type[] types;
					try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type t in types)
						if (t != null && !t.IsGenericTypeDefinition)
						{
							s_types[t.FullName] = t;
							// a global type keeps its name against a namespaced one of the same short name
							if (!s_types.ContainsKey(t.Name) || (typeof(Component).IsAssignableFrom(t) && s_types[t.Name].FullName != t.Name)) s_types[t.Name] = t;
						}
				}
			}
			Type r;
			return s_types.TryGetValue(name, out r) ? r : null;
		}

		static bool LoadReferences()
		{
			Assembly[] all = AppDomain.CurrentDomain.GetAssemblies();
			if (all.Length == s_referencesOf) return false;
			s_referencesOf = all.Length;
			var loaded = new HashSet<string>();
			foreach (Assembly a in all) loaded.Add(a.GetName().Name);
			bool more = false;
			foreach (Assembly a in all)
				foreach (AssemblyName n in a.GetReferencedAssemblies())
					if (loaded.Add(n.Name))
						try { Assembly.Load(n); more = true; } catch (Exception) { }
			return more;
		}
	}
}
