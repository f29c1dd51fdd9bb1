// Stand-in for the Unity engine: Object (fake null, Instantiate, Destroy, Find), Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public class Object
	{
		static int nextId;
		[NonSerialized] internal int id = --nextId;
		[NonSerialized] internal bool destroyed;
		[NonSerialized] internal string nm = "";

		public string name
		{
			get => this is Component c && (object)c.go != null ? c.go.nm : nm;
			set { if (this is Component c && (object)c.go != null) c.go.nm = value; else nm = value; }
		}
		public int GetInstanceID() => id;
		public override string ToString() => name + " (" + GetType().FullName + ")";
		public override bool Equals(object o) => o is Object b ? this == b : o == null && destroyed;
		public override int GetHashCode() => id;

		static bool Dead(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);

		public static Object Instantiate(Object original) => Clone(original, null, false, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, false, (position, rotation));
		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, false, (position, rotation));

		public static void Destroy(Object obj) => Engine.DestroyLater(obj, -1);
		public static void DestroyObject(Object obj) => Engine.DestroyLater(obj, -1);
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.go;
			if ((object)g != null) g.dontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type) => Find(type).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => Find(typeof(T)).Cast<T>().ToArray();
		public static Object[] FindObjectsOfType(Type type)
		{
			var l = Find(type).ToList();
			var a = (Object[])Array.CreateInstance(type, l.Count);
			l.CopyTo(a);
			return a;
		}
		static IEnumerable<Object> Find(Type type)
		{
			foreach (GameObject g in Engine.objects.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (Component c in g.comps.ToArray())
					if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
			}
		}

		// Instantiate: copies the hierarchy, its components and their serialized field values; references that
		// point inside the copied hierarchy are re-pointed to the copy.
		static Object Clone(Object original, Transform parent, bool worldStays, (Vector3, Quaternion)? at)
		{
			if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if ((object)src == null)
			{
				ConstructorInfo ctor = original.GetType().GetConstructor(new[] { original.GetType() });
				// Objects that are neither GameObjects nor components are copied with their type's
				// copy constructor if it has one, and otherwise shallowly, so reference fields
				// stay shared with the original; Unity's Instantiate copies their serialized data
				// instead.
				var copy = (Object)(ctor != null ? ctor.Invoke(new object[] { original }) : Cloner.Shallow(original));
				copy.id = --nextId;
				copy.nm = original.nm + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			var pairs = new List<(Component, Component)>();
			GameObject root = CopyTree(src, map, pairs);
			foreach (var (s, d) in pairs) Cloner.CopyFields(s, d, map);
			root.nm = src.nm + "(Clone)";
			Transform t = root.transform, st = src.transform;
			if (at.HasValue)
			{
				if ((object)parent != null) t.SetParentRaw(parent);
				t.position = at.Value.Item1;
				t.rotation = at.Value.Item2;
			}
			else if ((object)parent != null)
			{
				t.SetParentRaw(parent);
				if (worldStays) { t.position = st.position; t.rotation = st.rotation; }
			}
			foreach (GameObject g in root.Tree())
				if (g.activeInHierarchy) Engine.Activated(g);
			return map[original];
		}

		static GameObject CopyTree(GameObject s, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var d = new GameObject(s.nm, true) { activeSelfF = s.activeSelfF, tag = s.tag, layer = s.layer };
			map[s] = d;
			if (s.transform is RectTransform) d.ReplaceTransform(new RectTransform());
			foreach (Component c in s.comps)
			{
				if (c.destroyed) continue;
				Component n = c is Transform ? d.transform : d.AddComp(c.GetType(), false, false);
				map[c] = n;
				pairs.Add((c, n));
			}
			foreach (Transform ch in s.transform.children)
				CopyTree(ch.go, map, pairs).transform.SetParentRaw(d.transform);
			return d;
		}
	}

	static class Cloner
	{
		static readonly Assembly engine = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		internal static object Shallow(object o) => clone.Invoke(o, null);

		internal static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
			? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

		// Unity's serialization rules: engine fields always, game fields when public or [SerializeField];
		// never static, const, readonly, [NonSerialized], delegates or types Unity cannot serialize.
		internal static FieldInfo[] Fields(Type type)
		{
			lock (fieldCache)
			{
				if (fieldCache.TryGetValue(type, out var r)) return r;
				var l = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (t.Assembly == engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType))
							l.Add(f);
				return fieldCache[type] = l.ToArray();
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer) return false;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsAbstract) return false;
			return t.Assembly == engine || t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
		}

		internal static void CopyFields(object s, object d, Dictionary<Object, Object> map, int depth = 0)
		{
			foreach (FieldInfo f in Fields(s.GetType())) f.SetValue(d, Copy(f.GetValue(s), map, depth));
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth)
		{
			// A null value stays null here, whereas Unity's serializer gives a field of a
			// serializable plain class a new instance rather than null.
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			if (v.GetType().IsValueType)
			{
				object s = Shallow(v);
				CopyFields(v, s, map, depth + 1);
				return s;
			}
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is Array a)
			{
				Array r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map, depth), i);
				return r;
			}
			if (v is IList l && v.GetType().IsGenericType)
			{
				var r = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) r.Add(Copy(e, map, depth));
				return r;
			}
			// Plain class values nested deeper than this become null; Unity's own serialization
			// depth limit is 10 levels.
			if (depth > 7) return null;
			object n = New(v.GetType());
			CopyFields(v, n, map, depth + 1);
			return n;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public string tag { get => go.tag; set => go.tag = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
		public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
	}

	public class Behaviour : Component
	{
		bool en = true;
		public bool enabled
		{
			get => en;
			set
			{
				if (en == value) return;
				en = value;
				if (this is MonoBehaviour mb && mb.awoken && !destroyed && go.activeInHierarchy) Engine.Send(mb, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled => en && (object)go != null && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = this };
			co.stack.Push(routine);
			Engine.coroutines.Add(co);
			Engine.Step(co);
			return co;
		}

		public void Invoke(string methodName, float time) =>
			Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.time + Math.Max(0, time) });
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName);
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		/// <summary>
		/// The instance is only constructed here; Unity's CreateInstance also sends Awake and
		/// OnEnable to the new object.
		/// </summary>
		public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int frame;
		internal bool done;
	}

}
