// Stand-in for the Unity engine: GameObject (components, active state, tags, layers, messages, Find).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool activeSelfF = true, template, dontDestroy;
		/// <summary>
		/// Any string can be stored in this plain field. In Unity, tag is a property, and setting a
		/// tag that is not defined in the project throws.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// A plain field with no range check. Unity reports an error when a layer outside 0 to 31
		/// is set.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components) AddComponent(t);
		}
		// live: registered in the loaded scene; otherwise a template (prefab asset) that is never active.
		internal GameObject(string name, bool live)
		{
			nm = name;
			template = !live;
			comps.Add(new Transform { go = this });
			if (live) Engine.objects.Add(this);
		}

		public GameObject gameObject => this;
		public Transform transform => (Transform)comps[0];
		public bool activeSelf => activeSelfF;
		internal bool ActiveChain => activeSelfF && ((object)transform.parent == null || transform.parent.go.ActiveChain);
		public bool activeInHierarchy => !template && !destroyed && ActiveChain;
		public void SetActive(bool value)
		{
			if (activeSelfF != value) Engine.ChangeActive(this, () => activeSelfF = value);
		}

		internal IEnumerable<GameObject> Tree()
		{
			yield return this;
			foreach (Transform c in transform.children.ToArray())
				foreach (GameObject g in c.go.Tree()) yield return g;
		}

		public T AddComponent<T>() where T : Component => (T)AddComp(typeof(T), true, true);
		public Component AddComponent(Type componentType) => AddComp(componentType, true, true);
		internal Component AddComp(Type t, bool wake, bool require)
		{
			if (typeof(Transform).IsAssignableFrom(t))
			{
				if (t != transform.GetType()) ReplaceTransform((Transform)Activator.CreateInstance(t, true));
				return transform;
			}
			if (require)
				foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
					if (GetComponent(r.m_Type0) == null)
						AddComp(r.m_Type0 == typeof(Collider2D) ? typeof(BoxCollider2D) : r.m_Type0, wake, true);
			var c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			comps.Add(c);
			if (wake && c is MonoBehaviour && activeInHierarchy) Engine.Activated(this, c);
			return c;
		}
		internal void ReplaceTransform(Transform n)
		{
			Transform o = transform;
			n.go = this;
			n.localPosition = o.localPosition; n.localRotation = o.localRotation; n.localScale = o.localScale;
			comps[0] = n;
			if ((object)o.parent != null) { o.parent.children[o.parent.children.IndexOf(o)] = n; n.parentT = o.parent; }
			foreach (Transform c in o.children) { c.parentT = n; n.children.Add(c); }
			o.children.Clear();
			o.destroyed = true;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>()
		{
			foreach (Component c in comps) if (c is T t) return t;
			return default(T);
		}
		public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree().Where(g => includeInactive || g.ActiveChain).SelectMany(g => g.comps.OfType<T>()).ToArray();
		public T GetComponentInParent<T>() => GetComponentsInParent<T>().FirstOrDefault();
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var l = new List<T>();
			for (Transform t = transform; (object)t != null; t = t.parent)
				if (includeInactive || t.go.ActiveChain) l.AddRange(t.go.comps.OfType<T>());
			return l.ToArray();
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.SendToObject(this, methodName, value, value != null) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		static IEnumerable<GameObject> Active => Engine.objects.Where(g => g.activeInHierarchy).ToArray();
		// Finds an active object by name, or by path ("a/b/c"; a leading "/" starts at a root object).
		public static GameObject Find(string name)
		{
			if (!name.Contains("/")) return Active.FirstOrDefault(g => g.nm == name);
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject g in Active)
			{
				if (g.nm != parts[0] || (name.StartsWith("/") && (object)g.transform.parent != null)) continue;
				Transform t = parts.Length == 1 ? g.transform : g.transform.Find(string.Join("/", parts.Skip(1)));
				if ((object)t != null && t.go.activeInHierarchy) return t.go;
			}
			return null;
		}
	}
}
