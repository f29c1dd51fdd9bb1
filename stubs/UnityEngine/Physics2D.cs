// Stand-in for the Unity engine: 2D physics over axis-aligned collider bounds (queries, body motion, contacts).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum RigidbodyConstraints2D { FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4 }

	public sealed class PhysicsMaterial2D : Object
	{
	}

	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1f, mass = 1f;
		public bool isKinematic, simulated = true;
		public RigidbodyConstraints2D constraints;
		[NonSerialized] internal Vector2? moveTo;
		public Vector2 position
		{
			get => transform.position;
			set => transform.position = new Vector3(value.x, value.y, transform.position.z);
		}
		// Takes effect in the next physics step.
		public void MovePosition(Vector2 position) { moveTo = position; }
		internal bool Dynamic => simulated && !isKinematic;
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public PhysicsMaterial2D sharedMaterial;
		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; (object)t != null; t = t.parent)
				{
					Rigidbody2D rb = t.go.GetComponent<Rigidbody2D>();
					if ((object)rb != null) return rb;
				}
				return null;
			}
		}
		public Bounds bounds => Aabb();
		/// <summary>
		/// Every query and contact in this stub uses a collider's axis-aligned bounds, so circles
		/// behave as squares and rotated boxes as their enclosing boxes; Unity tests the actual
		/// shapes.
		/// </summary>
		internal abstract Bounds Aabb();
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override Bounds Aabb()
		{
			Transform t = transform;
			Vector2 h = size * 0.5f;
			var b = new Bounds(t.TransformPoint(offset - h), Vector3.zero);
			b.Encapsulate(t.TransformPoint(offset + h));
			b.Encapsulate(t.TransformPoint(offset + new Vector2(h.x, -h.y)));
			b.Encapsulate(t.TransformPoint(offset + new Vector2(-h.x, h.y)));
			return b;
		}
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal override Bounds Aabb()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
			return new Bounds(transform.TransformPoint(offset), new Vector3(2 * r, 2 * r, 0));
		}
	}

	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
		public bool enableCollision;
	}
	public class AnchoredJoint2D : Joint2D
	{
		public Vector2 anchor, connectedAnchor;
	}
	// Without a connected body it keeps its body on the line through connectedAnchor at angle (world degrees + body z).
	public sealed class SliderJoint2D : AnchoredJoint2D
	{
		public float angle;
		/// <summary>
		/// The physics step here never reads useLimits, useMotor or enableCollision, while Unity
		/// applies a joint's limits, motor and collision setting.
		/// </summary>
		public bool useLimits, useMotor;
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; set; }
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
		public float distance { get; set; }
		public float fraction { get; set; }
		public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	public class Physics2D
	{
		public const int DefaultRaycastLayers = -5;
		// queriesHitTriggers as the project's ProjectSettings/Physics2DSettings.asset sets it ("m_QueriesHitTriggers: 0" turns it off).
		public static bool queriesHitTriggers = !(System.IO.File.Exists(SettingsPath) && System.IO.File.ReadAllText(SettingsPath).Contains("m_QueriesHitTriggers: 0"));
		static string SettingsPath => System.IO.Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "Physics2DSettings.asset");
		const float Skin = 0.01f, Eps = 1e-4f;

		internal class Contact { internal Collider2D a, b; internal bool trigger; }
		internal static readonly Dictionary<(int, int), Contact> contacts = new Dictionary<(int, int), Contact>();
		internal static (int, int) Key(Collider2D a, Collider2D b) => a.id < b.id ? (a.id, b.id) : (b.id, a.id);

		// Enabled colliders of active objects whose body (if any) is simulated.
		static List<Collider2D> Colliders()
		{
			var l = new List<Collider2D>();
			foreach (GameObject g in Engine.objects)
				if (g.activeInHierarchy)
					foreach (Component c in g.comps)
						if (c is Collider2D col && col.enabled && !col.destroyed && (col.attachedRigidbody?.simulated ?? true)) l.Add(col);
			return l;
		}
		static IEnumerable<Collider2D> Query(int mask) =>
			Colliders().Where(c => (mask & (1 << c.go.layer)) != 0 && (!c.isTrigger || queriesHitTriggers));

		// Ray against a box; a ray starting inside hits at distance 0.
		static bool RayBox(Vector2 o, Vector2 d, Vector2 min, Vector2 max, float len, out float t, out Vector2 n)
		{
			t = 0; n = -d;
			float tmax = len;
			for (int a = 0; a < 2; a++)
			{
				if (Math.Abs(d[a]) < 1e-9f)
				{
					if (o[a] < min[a] || o[a] > max[a]) return false;
					continue;
				}
				float t1 = (min[a] - o[a]) / d[a], t2 = (max[a] - o[a]) / d[a];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > t)
				{
					t = t1;
					n = Vector2.zero;
					n[a] = d[a] > 0 ? -1 : 1;
				}
				tmax = Math.Min(tmax, t2);
				if (t > tmax) return false;
			}
			return true;
		}

		static RaycastHit2D[] Cast(Vector2 origin, Vector2 half, Vector2 direction, float distance, int mask, bool box)
		{
			Vector2 d = direction.normalized;
			var hits = new List<RaycastHit2D>();
			foreach (Collider2D c in Query(mask))
			{
				Bounds b = c.bounds;
				Vector2 min = (Vector2)b.min - half, max = (Vector2)b.max + half;
				if (!RayBox(origin, d, min, max, distance, out float t, out Vector2 n)) continue;
				Vector2 centroid = origin + d * t;
				Vector2 p = box ? (Vector2)b.ClosestPoint(centroid) : centroid;
				if (box && n.x != 0) p.x = n.x > 0 ? b.max.x : b.min.x;
				if (box && n.y != 0) p.y = n.y > 0 ? b.max.y : b.min.y;
				hits.Add(new RaycastHit2D
				{
					collider = c, point = p, normal = n, distance = t,
					fraction = distance > 0 && !float.IsInfinity(distance) ? t / distance : 0
				});
			}
			return hits.OrderBy(h => h.distance).ThenBy(h => -h.collider.id).ToArray();
		}
		/// <summary>
		/// A rotated cast box is widened to the bounds of its rotated outline instead of staying
		/// oriented as it does in Unity.
		/// </summary>
		static Vector2 Half(Vector2 size, float angle)
		{
			float r = angle * Mathf.Deg2Rad, c = Math.Abs((float)Math.Cos(r)), s = Math.Abs((float)Math.Sin(r));
			return new Vector2(size.x * c + size.y * s, size.x * s + size.y * c) * 0.5f;
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			Cast(origin, Vector2.zero, direction, distance, layerMask, false).FirstOrDefault();
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			Cast(origin, Vector2.zero, direction, distance, layerMask, false);
		public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			Cast(origin, Half(size, angle), direction, distance, layerMask, true).FirstOrDefault();
		public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			Cast(origin, Half(size, angle), direction, distance, layerMask, true);

		public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
		{
			Vector2 min = Vector2.Min(pointA, pointB), max = Vector2.Max(pointA, pointB);
			return Query(layerMask).Where(c => { Bounds b = c.bounds; return b.min.x < max.x && b.max.x > min.x && b.min.y < max.y && b.max.y > min.y; }).ToArray();
		}
		public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers) => OverlapAreaAll(pointA, pointB, layerMask).FirstOrDefault();

		// The physics step, run after each round of FixedUpdate: moves the bodies, then sends contact messages.
		internal static void Step(float dt)
		{
			List<Collider2D> all = Colliders();
			var bodies = new List<Rigidbody2D>();
			foreach (GameObject g in Engine.objects.ToArray())
				if (g.activeInHierarchy)
					foreach (Component c in g.comps)
						if (c is Rigidbody2D rb && rb.simulated) bodies.Add(rb);
			foreach (Rigidbody2D rb in bodies)
			{
				if (rb.moveTo.HasValue) { rb.position = rb.moveTo.Value; rb.moveTo = null; continue; }
				foreach (SliderJoint2D j in rb.go.comps.OfType<SliderJoint2D>())
					if (j.enabled && (object)j.connectedBody == null)
					{
						float r = (j.angle + rb.transform.eulerAngles.z) * Mathf.Deg2Rad;
						Vector2 axis = new Vector2((float)Math.Cos(r), (float)Math.Sin(r));
						rb.velocity = axis * Vector2.Dot(rb.velocity, axis);
						rb.position = j.connectedAnchor + axis * Vector2.Dot(rb.position - j.connectedAnchor, axis);
					}
				// Velocity is applied as it stands, so gravityScale and mass go unused here; Unity
				// accelerates dynamic bodies by gravity times gravityScale each step.
				Vector2 delta = rb.velocity * dt;
				if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) delta.x = 0;
				if ((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) delta.y = 0;
				if (rb.isKinematic) { rb.position += delta; continue; }
				Collider2D[] mine = all.Where(c => !c.isTrigger && c.attachedRigidbody == rb).ToArray();
				Collider2D[] others = all.Where(c => !c.isTrigger && c.attachedRigidbody != rb).ToArray();
				// Motion is resolved one axis at a time against the other bodies' bounds, stopping
				// short and zeroing velocity on a blocked axis; nothing bounces, slides with
				// friction or gets pushed, unlike Unity's solver.
				for (int a = 0; a < 2; a++)
				{
					if (delta[a] == 0) continue;
					float dist = Math.Abs(delta[a]);
					int o = 1 - a;
					foreach (Collider2D m in mine)
					{
						Bounds bm = m.bounds;
						foreach (Collider2D x in others)
						{
							Bounds bx = x.bounds;
							if (bm.min[o] >= bx.max[o] - Eps || bm.max[o] <= bx.min[o] + Eps) continue;
							float gap = delta[a] > 0 ? bx.min[a] - bm.max[a] : bm.min[a] - bx.max[a];
							// Bodies rest a contact gap of Eps apart, as Unity keeps one; a body in exact contact is eased out to it.
							if (gap >= -Skin && gap - Eps < dist) dist = Math.Max(gap - Eps, -Eps);
						}
					}
					if (dist != Math.Abs(delta[a])) { Vector2 v = rb.velocity; v[a] = 0; rb.velocity = v; }
					Vector3 p = rb.transform.position;
					p[a] += Math.Sign(delta[a]) * dist;
					rb.transform.position = p;
				}
			}
			UpdateContacts(Colliders());
		}

		static bool Apart(Bounds a, Bounds b, float skin) =>
			a.min.x > b.max.x + skin || a.max.x < b.min.x - skin || a.min.y > b.max.y + skin || a.max.y < b.min.y - skin;

		static void UpdateContacts(List<Collider2D> all)
		{
			var now = new Dictionary<(int, int), Contact>();
			var info = all.Select(c => (c, rb: c.attachedRigidbody, b: c.bounds)).ToArray();
			for (int i = 0; i < info.Length; i++)
				for (int k = i + 1; k < info.Length; k++)
				{
					var (a, ra, ba) = info[i];
					var (b, rbb, bb) = info[k];
					if ((object)ra == null && (object)rbb == null || (object)ra != null && ReferenceEquals(ra, rbb)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (trigger ? Apart(ba, bb, -Eps) : Apart(ba, bb, Skin) || !((ra?.Dynamic ?? false) || (rbb?.Dynamic ?? false))) continue;
					now[Key(a, b)] = new Contact { a = a, b = b, trigger = trigger };
				}
			var old = new Dictionary<(int, int), Contact>(contacts);
			contacts.Clear();
			foreach (var kv in now) contacts[kv.Key] = kv.Value;
			foreach (var kv in now)
				Notify(kv.Value, old.ContainsKey(kv.Key) && old[kv.Key].trigger == kv.Value.trigger ? "Stay2D" : "Enter2D");
			foreach (var kv in old)
				if (!now.ContainsKey(kv.Key) || now[kv.Key].trigger != kv.Value.trigger) Notify(kv.Value, "Exit2D");
		}
		static void Notify(Contact c, string phase)
		{
			if (c.trigger)
			{
				Tell(c.a, "OnTrigger" + phase, c.b);
				Tell(c.b, "OnTrigger" + phase, c.a);
			}
			else
			{
				// The Collision2D sent here carries only the other collider; Unity's also gives
				// contact points and relative velocity.
				Tell(c.a, "OnCollision" + phase, new Collision2D { collider = c.b });
				Tell(c.b, "OnCollision" + phase, new Collision2D { collider = c.a });
			}
		}
		static void Tell(Collider2D c, string message, object arg)
		{
			if (c.destroyed) return;
			Engine.SendToObject(c.go, message, arg, true);
			Rigidbody2D rb = c.attachedRigidbody;
			if ((object)rb != null && !ReferenceEquals(rb.go, c.go)) Engine.SendToObject(rb.go, message, arg, true);
		}
	}

	// Layers by name from ProjectSettings/TagManager.asset beside the program, in Unity's plain YAML list form:
	//   layers:
	//   - Default          (line N of the list is layer N; "-" alone is an unnamed layer)
	//   - TransparentFX
	//   -
	// A "tags:" list of "- Name" lines may come before it; it is skipped (tags are free strings here). Any other key ends a list.
	// Without the file the built-in layers are used (0 Default, 1 TransparentFX, 2 Ignore Raycast, 4 Water, 5 UI).
	public struct LayerMask
	{
		public int value;
		static string[] layerNames;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
		static string[] Layers
		{
			get
			{
				if (layerNames != null) return layerNames;
				var layers = new List<string>();
				string path = System.IO.Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset");
				if (!System.IO.File.Exists(path)) layers.AddRange(new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" });
				else
				{
					List<string> list = null;
					foreach (string raw in System.IO.File.ReadAllLines(path))
					{
						string line = raw.Trim();
						if (line == "layers:") list = layers;
						else if (line == "tags:") list = new List<string>();
						else if (line.StartsWith("-") && list != null) list.Add(line.Substring(1).Trim());
						else list = null;
					}
				}
				while (layers.Count < 32) layers.Add("");
				return layerNames = layers.ToArray();
			}
		}
		public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(Layers, layerName);
		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
			return m;
		}
	}
}
