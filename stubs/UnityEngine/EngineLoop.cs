// Stand-in for the Unity engine: the frame loop the host drives, Time, message dispatch, lifecycle, destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		// One frame: FixedUpdate(s) (Time.deltaTime = fixed step) each followed by the physics step, Update,
		// due Invokes and coroutines, LateUpdate, deferred destroys, then a scene load asked for during the frame.
		public static void RunFrame()
		{
			Engine.inFrame = true;
			try
			{
				Time.Advance();
				Input.BeginFrame();
				while (Time.fixedTimeD + Time.fixedDeltaTime <= Time.timeD + 1e-7)
				{
					Time.fixedTimeD += Time.fixedDeltaTime;
					Time.inFixed = true;
					Engine.Phase("FixedUpdate");
					Physics2D.Step(Time.fixedDeltaTime);
					Time.inFixed = false;
				}
				Engine.Phase("Update");
				Engine.RunInvokes();
				Engine.RunCoroutines();
				Engine.Phase("LateUpdate");
				Engine.EndFrame();
				Input.EndFrame();
			}
			finally { Time.inFixed = false; Engine.inFrame = false; }
			SceneManager.LoadPending();
		}
		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++) RunFrame();
		}
		// For tests: destroys every object at once, resets Time, Input, Screen, Application, the scenes, Random, PlayerPrefs cache.
		public static void Reset()
		{
			foreach (GameObject g in Engine.objects.ToArray())
				if ((object)g.transform.parent == null) Engine.DestroyNow(g);
			Engine.objects.Clear(); Engine.behaviours.Clear(); Engine.pendingStart.Clear();
			Engine.coroutines.Clear(); Engine.invokes.Clear(); Engine.destroyQueue.Clear();
			Physics2D.contacts.Clear();
			Time.ResetClock(); Input.ResetDevice(); Screen.ResetDevice(); Application.ResetDevice();
			SceneManager.ResetScenes(); PlayerPrefs.Forget(); Resources.Forget(); Random.InitState(0);
		}
	}

	// Deterministic: every frame lasts Time.fixedDeltaTime of unscaled time, scaled by timeScale.
	public static class Time
	{
		internal static double timeD, unscaledD, fixedTimeD;
		internal static bool inFixed;
		static float dt, udt;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static float time => (float)(inFixed ? fixedTimeD : timeD);
		public static float deltaTime => inFixed ? fixedDeltaTime : dt;
		public static float unscaledTime => (float)unscaledD;
		public static float unscaledDeltaTime => udt;
		/// <summary>
		/// This is simulated time, not the real clock that Unity reports, so it moves only as
		/// frames are run and never between them.
		/// </summary>
		public static float realtimeSinceStartup => (float)unscaledD;
		public static int frameCount { get; private set; }
		internal static void Advance()
		{
			frameCount++;
			udt = fixedDeltaTime;
			dt = udt * timeScale;
			unscaledD += udt;
			timeD += dt;
		}
		internal static void ResetClock()
		{
			timeD = unscaledD = fixedTimeD = 0; dt = udt = 0; frameCount = 0;
			fixedDeltaTime = 0.02f; timeScale = 1f;
		}
	}

	static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
		internal static bool inFrame;

		internal class Invocation { internal MonoBehaviour owner; internal string method; internal double due; }

		// Message methods: found by name at any accessibility on the most-derived class that declares one.
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
		internal static MethodInfo Find(Type type, string name, object arg, bool hasArg)
		{
			if (!cache.TryGetValue((type, name), out MethodInfo[] ms))
			{
				ms = new MethodInfo[0];
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				{
					ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1).ToArray();
					if (ms.Length > 0) break;
				}
				cache[(type, name)] = ms;
			}
			MethodInfo zero = null;
			foreach (MethodInfo m in ms)
			{
				ParameterInfo[] p = m.GetParameters();
				if (p.Length == 0) zero = m;
				else if (hasArg && (arg == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(arg))) return m;
			}
			return zero;
		}
		internal static bool Send(MonoBehaviour mb, string name, object arg = null, bool hasArg = false)
		{
			MethodInfo m = Find(mb.GetType(), name, arg, hasArg);
			if (m == null) return false;
			Call(m, mb, m.GetParameters().Length == 0 ? null : new[] { arg });
			return true;
		}
		internal static object Call(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}
		internal static bool SendToObject(GameObject g, string name, object arg, bool hasArg)
		{
			if (!g.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in g.comps.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) any |= Send(mb, name, arg, hasArg);
			return any;
		}
		internal static void SendAll(string name, object arg)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.isActiveAndEnabled) Send(mb, name, arg, true);
		}

		// Awake (once) and OnEnable for the behaviours of an object that is now active in the hierarchy.
		internal static void Activated(GameObject g, Component only = null)
		{
			foreach (Component c in only != null ? new[] { only } : g.comps.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed || !g.activeInHierarchy) continue;
				if (!mb.awoken)
				{
					mb.awoken = true;
					behaviours.Add(mb);
					pendingStart.Add(mb);
					Send(mb, "Awake");
				}
				if (mb.enabled && !mb.destroyed && g.activeInHierarchy) Send(mb, "OnEnable");
			}
		}
		static void Deactivated(GameObject g)
		{
			foreach (Component c in g.comps.ToArray())
				if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
				{
					if (mb.enabled) Send(mb, "OnDisable");
					StopCoroutines(mb);
				}
		}
		internal static void ChangeActive(GameObject root, Action change)
		{
			GameObject[] tree = root.Tree().ToArray();
			bool[] was = tree.Select(g => g.activeInHierarchy).ToArray();
			change();
			for (int i = 0; i < tree.Length; i++)
			{
				bool now = tree[i].activeInHierarchy;
				if (now && !was[i]) Activated(tree[i]);
				else if (!now && was[i]) Deactivated(tree[i]);
			}
		}

		internal static void RunStarts()
		{
			for (int pass = 0; pass < 10 && pendingStart.Count > 0; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in pendingStart.ToArray())
				{
					if (mb.destroyed) { pendingStart.Remove(mb); continue; }
					if (!mb.isActiveAndEnabled) continue;
					pendingStart.Remove(mb);
					mb.started = true;
					any = true;
					Send(mb, "Start");
				}
				if (!any) break;
			}
		}
		internal static void Phase(string message)
		{
			RunStarts();
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Send(mb, message);
		}

		internal static void RunInvokes()
		{
			for (int guard = 0; guard < 10000; guard++)
			{
				Invocation next = null;
				foreach (Invocation i in invokes)
					if (i.due <= Time.timeD + 1e-7 && (next == null || i.due < next.due)) next = i;
				if (next == null) return;
				invokes.Remove(next);
				MonoBehaviour mb = next.owner;
				if (mb.destroyed) { invokes.Remove(next); continue; }
				MethodInfo m = Find(mb.GetType(), next.method, null, false);
				if (m == null) Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + next.method + " couldn't be called.");
				else Call(m, mb, null);
			}
		}

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine c in coroutines) if (ReferenceEquals(c.owner, mb)) c.done = true;
		}
		// Runs a coroutine until its next yield; a yielded IEnumerator runs nested right away.
		internal static void Step(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.done = true; return; }
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.wait = y;
				co.frame = Time.frameCount;
				return;
			}
		}
		internal static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.owner.destroyed) continue;
				// Any yielded value that is not a Coroutine resumes on the next frame, whatever it
				// holds; Unity waits according to the instruction, such as a WaitForSeconds for
				// its seconds.
				bool ready = co.wait is Coroutine other ? other.done : Time.frameCount > co.frame;
				if (ready) Step(co);
			}
			coroutines.RemoveAll(c => c.done || c.owner.destroyed);
		}

		internal static void DestroyLater(Object o, float t)
		{
			if ((object)o != null) destroyQueue.Add((o, t < 0 ? double.NegativeInfinity : Time.timeD + t));
		}
		internal static void EndFrame()
		{
			for (int guard = 0; guard < 100; guard++)
			{
				var due = destroyQueue.Where(d => d.due <= Time.timeD + 1e-7).ToList();
				if (due.Count == 0) return;
				destroyQueue.RemoveAll(d => due.Contains(d));
				foreach (var d in due) DestroyNow(d.obj);
			}
		}
		internal static void DestroyNow(Object o)
		{
			if ((object)o == null || o.destroyed) return;
			if (o is GameObject g)
			{
				GameObject[] tree = g.Tree().ToArray();
				foreach (GameObject x in tree) if (x.activeInHierarchy) Deactivated(x);
				foreach (GameObject x in tree)
					foreach (Component c in x.comps.ToArray())
						if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
				g.transform.SetParentRaw(null);
				foreach (GameObject x in tree)
				{
					x.destroyed = true;
					objects.Remove(x);
					foreach (Component c in x.comps) Forget(c);
				}
			}
			else if (o is Component c)
			{
				if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
				if (c is MonoBehaviour mb && mb.awoken)
				{
					if (mb.enabled && c.go.activeInHierarchy) Send(mb, "OnDisable");
					Send(mb, "OnDestroy");
				}
				c.go.comps.Remove(c);
				Forget(c);
			}
			else o.destroyed = true;
		}
		static void Forget(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour mb)
			{
				behaviours.Remove(mb);
				pendingStart.Remove(mb);
				StopCoroutines(mb);
				invokes.RemoveAll(i => ReferenceEquals(i.owner, mb));
			}
		}
	}
}
