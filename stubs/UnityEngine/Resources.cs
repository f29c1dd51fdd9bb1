// Stand-in for the Unity engine: Resources.Load from the Resources folder beside the program, the asset types
// it makes (TextAsset, AudioClip, Texture, Texture2D, Sprite, prefab GameObjects) and WWW.
//
// Path lookup ignores case and extension: Load("Voice/en/intro") finds Resources/Voice/en/intro.wav.
//   .txt .json .bytes .csv .xml -> TextAsset (text)            .wav .ogg -> AudioClip (header values only)
//   .png -> Texture2D (size from the header; pixels are white)  a Texture2D also loads as a Sprite
//   .prefab -> GameObject: an inactive template, not in the scene; Instantiate it to get a live copy.
// A .prefab file is plain JSON, one object per GameObject (all keys optional):
//   {"name": "Root", "active": true, "tag": "Untagged", "layer": 0 | "Layer Name",
//    "position": [x, y, z], "rotation": [ex, ey, ez], "scale": [x, y, z],        (local values, Euler degrees)
//    "components": [{"type": "Full.Type.Name", "fields": {"member": value, ...}}, ...],
//    "children": [ {...same form...} ]}
// The Transform is implicit; "UnityEngine.RectTransform" as a component replaces it (its fields can be set there).
// RequireComponent is not applied: list every component. Types resolve by full name (or unique simple name) in
// UnityEngine, Assembly-CSharp and the other loaded assemblies. Members are fields or settable properties of any
// accessibility. A value is a number, string (also enum names), bool, null, an array (arrays, List<T>, and
// structs filled field by field: Vector2/3/4 [x,y,z,w], Color [r,g,b(,a=1)], Rect [x,y,w,h], Quaternion
// [ex,ey,ez] Euler or [x,y,z,w], Keyframe [time,value]), an object of member values (serializable classes,
// e.g. AnimationCurve {"keys": [[0,0],[1,1]]}), or a reference:
//   {"ref": "child/path"}            a GameObject inside this prefab ("" = the root), or its component of the
//                                    member's type (Transform, Collider2D...) when the member is a component;
//   {"ref": "child/path:Type.Name"}  that object's component of the named type;
//   {"asset": "Resources/relative/path"}  another resource, loaded as the member's type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this("") { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] bytes) { data = bytes; }
		public string text => new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd();
		public override string ToString() => text;
	}

	public sealed class AudioClip : Object
	{
		public int samples { get; private set; }
		public int frequency { get; private set; }
		public float length => frequency > 0 ? (float)samples / frequency : 0f;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { nm = name, samples = lengthSamples, frequency = frequency };
		// RIFF/WAVE (fmt and data chunks) or Ogg Vorbis (identification header, last granule position).
		internal static AudioClip FromBytes(string name, byte[] b)
		{
			var c = new AudioClip { nm = name };
			if (b.Length >= 12 && Encoding.ASCII.GetString(b, 0, 4) == "RIFF")
			{
				int align = 1;
				for (int p = 12; p + 8 <= b.Length;)
				{
					string id = Encoding.ASCII.GetString(b, p, 4);
					int size = BitConverter.ToInt32(b, p + 4);
					if (id == "fmt ") { c.frequency = BitConverter.ToInt32(b, p + 12); align = Math.Max(1, (int)BitConverter.ToInt16(b, p + 20)); }
					else if (id == "data") c.samples = Math.Min(size, b.Length - p - 8) / align;
					p += 8 + size + (size & 1);
				}
			}
			else if (b.Length > 40 && Encoding.ASCII.GetString(b, 0, 4) == "OggS")
			{
				int v = IndexOf(b, Encoding.ASCII.GetBytes("\x01vorbis"), 0);
				if (v >= 0) c.frequency = BitConverter.ToInt32(b, v + 12);
				for (int p = b.Length - 27; p >= 0; p--)
					if (b[p] == 'O' && b[p + 1] == 'g' && b[p + 2] == 'g' && b[p + 3] == 'S') { c.samples = (int)BitConverter.ToInt64(b, p + 6); break; }
			}
			return c;
		}
		static int IndexOf(byte[] b, byte[] pat, int from)
		{
			for (int i = from; i <= b.Length - pat.Length; i++)
				if (b.Skip(i).Take(pat.Length).SequenceEqual(pat)) return i;
			return -1;
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		Color[] Pixels => pixels ?? (pixels = Enumerable.Repeat(Color.white, width * height).ToArray());
		public Color GetPixel(int x, int y) => Pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
			return r;
		}
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
			new Sprite { texture = texture, rect = rect, nm = texture != null ? texture.name : "" };
	}

	// Reads files (file:// URLs or plain paths) at once; other URLs give an error.
	public class WWW : IEnumerator
	{
		public string url { get; }
		public byte[] bytes { get; }
		public string error { get; }
		public WWW(string url)
		{
			this.url = url;
			string path = url.StartsWith("file://") ? Uri.UnescapeDataString(url.Substring(7)) : url;
			if (File.Exists(path)) bytes = File.ReadAllBytes(path);
			else { bytes = new byte[0]; error = "Cannot read " + url; }
		}
		public AudioClip GetAudioClip(bool threeD = false, bool stream = false) =>
			error == null ? AudioClip.FromBytes(Path.GetFileNameWithoutExtension(url), bytes) : null;
		object IEnumerator.Current => null;
		bool IEnumerator.MoveNext() => false;
		void IEnumerator.Reset() { }
	}

	public static class Resources
	{
		static Dictionary<string, List<string>> index;
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");
		static string Key(string p) => p.Replace('\\', '/').Trim('/').ToLowerInvariant();
		static Dictionary<string, List<string>> Index
		{
			get
			{
				if (index != null) return index;
				index = new Dictionary<string, List<string>>();
				if (Directory.Exists(Root))
					foreach (string f in Directory.EnumerateFiles(Root, "*", SearchOption.AllDirectories))
					{
						string rel = Path.GetRelativePath(Root, f);
						string k = Key(Path.Combine(Path.GetDirectoryName(rel), Path.GetFileNameWithoutExtension(rel)));
						if (!index.TryGetValue(k, out var l)) index[k] = l = new List<string>();
						l.Add(f);
					}
				return index;
			}
		}

		// Every loaded object and component of the type, active or not.
		public static T[] FindObjectsOfTypeAll<T>() where T : Object =>
			Engine.objects.SelectMany(g => g.comps.Cast<Object>().Prepend(g)).Where(o => !o.destroyed).OfType<T>().ToArray();
		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (!Index.TryGetValue(Key(path), out var files)) return null;
			foreach (string f in files)
			{
				Object a = Asset(f);
				if (a is Texture2D t && systemTypeInstance == typeof(Sprite)) a = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
				if (a != null && systemTypeInstance.IsInstanceOfType(a)) return a;
			}
			return null;
		}
		internal static void Forget() { index = null; loaded.Clear(); }

		static Object Asset(string file)
		{
			if (loaded.TryGetValue(file, out Object a)) return a;
			string name = Path.GetFileNameWithoutExtension(file);
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".txt": case ".json": case ".bytes": case ".csv": case ".xml":
					a = new TextAsset(File.ReadAllBytes(file)) { nm = name }; break;
				case ".wav": case ".ogg":
					a = AudioClip.FromBytes(name, File.ReadAllBytes(file)); break;
				case ".png":
					byte[] b = File.ReadAllBytes(file);
					int W(int o) => b[o] << 24 | b[o + 1] << 16 | b[o + 2] << 8 | b[o + 3];
					a = new Texture2D(b.Length >= 24 ? W(16) : 0, b.Length >= 24 ? W(20) : 0) { nm = name }; break;
				case ".prefab":
					using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
						a = new Prefab().Build(doc.RootElement, name);
					break;
				default: return null;
			}
			return loaded[file] = a;
		}

		class Prefab
		{
			GameObject root;
			readonly List<(Component c, JsonElement fields)> todo = new List<(Component, JsonElement)>();

			internal GameObject Build(JsonElement e, string name)
			{
				root = Make(e, name);
				foreach (var (c, fields) in todo)
					foreach (JsonProperty p in fields.EnumerateObject()) Set(c, p.Name, p.Value);
				return root;
			}
			GameObject Make(JsonElement e, string name)
			{
				var g = new GameObject(Str(e, "name") ?? name, false);
				if (e.TryGetProperty("active", out JsonElement v)) g.activeSelfF = v.GetBoolean();
				g.tag = Str(e, "tag") ?? g.tag;
				if (e.TryGetProperty("layer", out v)) g.layer = v.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(v.GetString()) : v.GetInt32();
				if (e.TryGetProperty("components", out v))
					foreach (JsonElement c in v.EnumerateArray())
					{
						Type t = FindType(c.GetProperty("type").GetString());
						Component comp = g.AddComp(t, false, false);
						if (c.TryGetProperty("fields", out JsonElement f)) todo.Add((comp, f));
					}
				Transform tr = g.transform;
				if (e.TryGetProperty("position", out v)) tr.localPosition = (Vector3)Convert(v, typeof(Vector3));
				if (e.TryGetProperty("rotation", out v)) tr.localRotation = (Quaternion)Convert(v, typeof(Quaternion));
				if (e.TryGetProperty("scale", out v)) tr.localScale = (Vector3)Convert(v, typeof(Vector3));
				if (e.TryGetProperty("children", out v))
					foreach (JsonElement c in v.EnumerateArray()) Make(c, "GameObject").transform.SetParentRaw(tr);
				return g;
			}
			static string Str(JsonElement e, string key) => e.TryGetProperty(key, out JsonElement v) ? v.GetString() : null;

			void Set(object target, string member, JsonElement value)
			{
				for (Type t = target.GetType(); t != null; t = t.BaseType)
				{
					const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
					FieldInfo f = t.GetField(member, all);
					if (f != null) { f.SetValue(target, Convert(value, f.FieldType)); return; }
					PropertyInfo p = t.GetProperty(member, all);
					if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType)); return; }
				}
				throw new ArgumentException("Prefab: " + target.GetType().FullName + " has no member '" + member + "'");
			}

			object Convert(JsonElement e, Type t)
			{
				if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
				if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("ref", out JsonElement r)) return Ref(r.GetString(), t);
				if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("asset", out JsonElement a)) return Load(a.GetString(), t);
				if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
				if (t == typeof(bool)) return e.GetBoolean();
				if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
				if (t.IsPrimitive) return System.Convert.ChangeType(e.GetDouble(), t);
				if (t == typeof(LayerMask)) return (LayerMask)e.GetInt32();
				if (t.IsArray || typeof(IList).IsAssignableFrom(t))
				{
					Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
					var items = e.EnumerateArray().Select(x => Convert(x, et)).ToArray();
					if (t.IsArray) { Array arr = Array.CreateInstance(et, items.Length); Array.Copy(items, arr, items.Length); return arr; }
					var list = (IList)Activator.CreateInstance(t);
					foreach (object o in items) list.Add(o);
					return list;
				}
				if (e.ValueKind == JsonValueKind.Array)
				{
					float[] n = e.EnumerateArray().Select(x => x.GetSingle()).ToArray();
					if (t == typeof(Quaternion)) return n.Length == 4 ? new Quaternion(n[0], n[1], n[2], n[3]) : Quaternion.Euler(n[0], n[1], n.Length > 2 ? n[2] : 0);
					object s = t == typeof(Color) ? Color.white : Activator.CreateInstance(t);
					FieldInfo[] fs = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					for (int i = 0; i < n.Length && i < fs.Length; i++) fs[i].SetValue(s, System.Convert.ChangeType(n[i], fs[i].FieldType));
					return s;
				}
				object o2 = Cloner.New(t);
				foreach (JsonProperty p in e.EnumerateObject()) Set(o2, p.Name, p.Value);
				return o2;
			}

			object Ref(string path, Type t)
			{
				string[] parts = path.Split(':');
				Transform tr = parts[0].Trim('/', '.').Length == 0 ? root.transform : root.transform.Find(parts[0]);
				if ((object)tr == null) throw new ArgumentException("Prefab: no object at '" + path + "'");
				if (parts.Length > 1) return tr.go.GetComponent(FindType(parts[1]));
				if (t == typeof(GameObject) || t == typeof(Object)) return tr.go;
				return tr.go.GetComponent(t);
			}
		}

		internal static Type FindType(string name)
		{
			var asms = AppDomain.CurrentDomain.GetAssemblies().ToList();
			foreach (string extra in new[] { "Assembly-CSharp", "Plugins" })
				if (!asms.Any(x => x.GetName().Name == extra))
					try { asms.Add(Assembly.Load(extra)); } catch (Exception) { }
			Type t = asms.Select(x => x.GetType(name)).FirstOrDefault(x => x != null);
			if (t != null) return t;
			t = asms.Where(x => x.GetName().Name == "UnityEngine" || x.GetName().Name == "Assembly-CSharp")
				.SelectMany(x => { try { return x.GetTypes(); } catch (ReflectionTypeLoadException ex) { return ex.Types.Where(y => y != null); } })
				.SingleOrDefault(x => x.Name == name);
			return t ?? throw new ArgumentException("Prefab: unknown type '" + name + "'");
		}
	}
}
