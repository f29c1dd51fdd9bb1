// Stand-in for the Unity engine: renderers, materials, meshes, cameras and particle systems (state only, nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
		readonly HashSet<string> m_Keywords = new HashSet<string>();

		public Material() { SetColor("_Color", Color.white); }

		public Material(Material source)
		{
			name = source.name;
			m_Props = new Dictionary<string, object>(source.m_Props);
			m_Keywords = new HashSet<string>(source.m_Keywords);
		}

		T Get<T>(string name, T fallback)
		{
			object v;
			return m_Props.TryGetValue(name, out v) ? (T)v : fallback;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public bool HasProperty(string name) { return m_Props.ContainsKey(name); }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetFloat(string name, float value) { m_Props[name] = value; }
		// Colours and vectors share one slot per name, as in a shader.
		public Color GetColor(string name) { return Get(name, new Vector4()); }
		public void SetColor(string name, Color value) { m_Props[name] = (Vector4)value; }
		public Vector4 GetVector(string name) { return Get(name, new Vector4()); }
		public void SetVector(string name, Vector4 value) { m_Props[name] = value; }
		public void SetTextureOffset(string name, Vector2 value) { m_Props[name + "_Offset"] = value; }
		public Vector2 GetTextureScale(string name) { return Get(name + "_Scale", new Vector2(1f, 1f)); }
		public void SetTextureScale(string name, Vector2 value) { m_Props[name + "_Scale"] = value; }
		public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
		public bool IsKeywordEnabled(string keyword) { return m_Keywords.Contains(keyword); }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}

		public int depth { get; set; }
	}

	/// <summary>
	/// This struct is empty, while Unity's BoneWeight holds bone indices and weights.
	/// </summary>
	public struct BoneWeight
	{
	}

	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		Vector2[] m_Uv = new Vector2[0];
		Color[] m_Colors = new Color[0];
		BoneWeight[] m_BoneWeights = new BoneWeight[0];
		int[] m_Triangles = new int[0];

		// Getters hand out copies, as Unity does.
		public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = PerVertex(value, m_Normals, "normals"); } }
		public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = PerVertex(value, m_Uv, "uv"); } }
		public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = PerVertex(value, m_Colors, "colors"); } }
		public BoneWeight[] boneWeights { get { return (BoneWeight[])m_BoneWeights.Clone(); } set { m_BoneWeights = PerVertex(value, m_BoneWeights, "boneWeights"); } }
		/// <summary>
		/// Indices are not checked against the vertex count here. Unity refuses triangles that
		/// point past the vertices and logs an error.
		/// </summary>
		public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])value.Clone(); RecalculateBounds(); } }
		public Bounds bounds { get; set; }

		// Per-vertex data must be empty or have one entry per vertex; anything else is refused.
		T[] PerVertex<T>(T[] value, T[] old, string what)
		{
			if (value == null || value.Length == 0)
				return new T[0];
			if (value.Length != m_Vertices.Length)
			{
				Debug.LogError("Mesh." + what + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
				return old;
			}
			return (T[])value.Clone();
		}

		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			var b = new Bounds(m_Vertices[0], new Vector3());
			foreach (var v in m_Vertices)
				b.Encapsulate(v);
			bounds = b;
		}

		internal Mesh Copy()
		{
			return new Mesh { name = name + " Instance", m_Vertices = m_Vertices, m_Normals = m_Normals, m_Uv = m_Uv, m_Colors = m_Colors, m_BoneWeights = m_BoneWeights, m_Triangles = m_Triangles, bounds = bounds };
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;
		[System.NonSerialized]
		bool m_Owned;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; m_Owned = false; } }

		// Like Renderer.material: the first read makes this filter its own copy, which then is the shared mesh.
		public Mesh mesh
		{
			get
			{
				if (!m_Owned)
				{
					m_Mesh = m_Mesh == null ? new Mesh() : m_Mesh.Copy();
					m_Owned = true;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; m_Owned = true; }
		}
	}

	public class Renderer : Component
	{
		Material m_Material;
		[System.NonSerialized]
		bool m_Owned;

		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }

		public Material sharedMaterial { get { return m_Material; } set { m_Material = value; m_Owned = false; } }

		// The first read makes a per-renderer copy of the shared material; from then on that copy is the shared one.
		public Material material
		{
			get
			{
				if (!m_Owned)
				{
					m_Material = m_Material == null ? new Material() : new Material(m_Material) { name = m_Material.name + " (Instance)" };
					m_Owned = true;
				}
				return m_Material;
			}
			set { m_Material = value; m_Owned = true; }
		}

		protected virtual Mesh boundsMesh { get { var f = GetComponent<MeshFilter>(); return f != null ? f.sharedMesh : null; } }

		// World-space box around the mesh's local bounds (a point at the object when there is no mesh).
		public Bounds bounds
		{
			get
			{
				var mesh = boundsMesh;
				if (mesh == null)
					return new Bounds(transform.position, new Vector3());
				Bounds local = mesh.bounds, world = new Bounds(transform.TransformPoint(local.min), new Vector3());
				for (int i = 0; i < 8; i++)
				{
					var c = new Vector3((i & 1) == 0 ? local.min.x : local.max.x, (i & 2) == 0 ? local.min.y : local.max.y, (i & 4) == 0 ? local.min.z : local.max.z);
					world.Encapsulate(transform.TransformPoint(c));
				}
				return world;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }

		protected override Mesh boundsMesh { get { return sharedMesh; } }
	}

	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public RenderTexture targetTexture { get; set; }

		// The first enabled camera tagged MainCamera, else the first enabled camera.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (var c in FindObjectsOfType<Camera>())
				{
					if (!c.enabled)
						continue;
					if (c.gameObject.tag == "MainCamera")
						return c;
					// Unity's main is null when no enabled camera has the MainCamera tag. This
					// stub falls back to the first enabled camera with any tag.
					if (first == null)
						first = c;
				}
				return first;
			}
		}

		// Orthographic mapping of the camera's view (orthographicSize half-height, screen aspect) onto the screen in pixels.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			float h = orthographicSize, w = h * Screen.width / Screen.height;
			// Only the positional offset is used: the camera's rotation is not applied, unlike
			// Unity, and the projection is always orthographic.
			Vector3 d = position - transform.position;
			return new Vector3((d.x / w + 1f) * 0.5f * Screen.width, (d.y / h + 1f) * 0.5f * Screen.height, d.z);
		}
	}

	public sealed class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public MinMaxCurve(float constant)
			{
				constantMax = constant;
			}

			public float constantMax { get; set; }
		}

		// A view on its particle system: changes made through any copy reach the system.
		public struct EmissionModule
		{
			readonly ParticleSystem m_System;

			internal EmissionModule(ParticleSystem system) { m_System = system; }

			public bool enabled { get { return m_System.m_EmissionEnabled; } set { m_System.m_EmissionEnabled = value; } }
			public MinMaxCurve rate { get { return m_System.m_Rate; } set { m_System.m_Rate = value; } }
		}

		bool m_EmissionEnabled = true;
		MinMaxCurve m_Rate = new MinMaxCurve(10f);

		public bool isPlaying { get; private set; }
		public int particleCount { get; private set; }
		public EmissionModule emission { get { return new EmissionModule(this); } }

		/// <summary>
		/// Playing emits nothing over time and particles never expire here. particleCount changes
		/// only through Emit and Clear, unlike Unity's simulated particles.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { particleCount = 0; }
		public void Emit(int count) { particleCount += count; }
	}
}
