// Stand-in for Unity's rendering classes (textures, meshes, materials, renderers, legacy particles, animation,
// lights, RenderSettings): plain data holders, nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12 }
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class Texture2D : Texture
	{
		int w, h;
		Color[] pixels;
		Texture2D pixelsOwner;
		byte[] image;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.format = format;
			Resize(width, height);
		}

		public TextureFormat format { get; private set; }
		public override int width { get { return w; } set { } }
		public override int height { get { return h; } set { } }

		void Resize(int width, int height)
		{
			w = Math.Max(1, width); h = Math.Max(1, height);
			pixels = new Color[w * h];
			pixelsOwner = this;
		}

		void Own() { if (pixelsOwner != this) { pixels = (Color[])pixels.Clone(); pixelsOwner = this; } }

		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < w && y < h) { Own(); pixels[y * w + x] = color; } }
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)]; }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (x < 0 || y < 0 || x + blockWidth > w || y + blockHeight > h || colors == null || colors.Length < blockWidth * blockHeight)
				throw new ArgumentException("Texture rectangle is out of bounds or the pixel array is too small.");
			Own();
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) pixels[(y + j) * w + x + i] = colors[j * blockWidth + i];
		}
		/// <summary>
		/// This does nothing here. In Unity, Apply uploads changed pixels to the GPU. This stub
		/// keeps only the CPU array, so GetPixel and EncodeToPNG see SetPixel changes without
		/// calling Apply.
		/// </summary>
		public void Apply() { }

		// reads the size from a PNG's IHDR and keeps the bytes; pixels are not decoded
		public bool LoadImage(byte[] data)
		{
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G'
				&& data[12] == (byte)'I' && data[13] == (byte)'H' && data[14] == (byte)'D' && data[15] == (byte)'R')
			{
				// Unity decodes the image into pixels. Here the texture only takes the PNG's width
				// and height, and every pixel stays clear black, so GetPixels and EncodeToPNG give
				// a blank image of that size.
				Resize(BigEndian(data, 16), BigEndian(data, 20));
				image = (byte[])data.Clone();
				return true;
			}
			// As in Unity, a failed load leaves an 8 by 8 texture, but its pixels are clear here
			// rather than Unity's placeholder picture. JPEG data, which Unity accepts, also fails
			// here.
			Resize(8, 8);
			image = null;
			return false;
		}

		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
				for (int y = h - 1; y >= 0; y--)
				{
					z.WriteByte(0);
					for (int x = 0; x < w; x++)
					{
						Color c = pixels[y * w + x];
						z.WriteByte(B(c.r)); z.WriteByte(B(c.g)); z.WriteByte(B(c.b)); z.WriteByte(B(c.a));
					}
				}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			PutBigEndian(ihdr, 0, w); PutBigEndian(ihdr, 4, h);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte B(float v) { return (byte)Math.Round(Mathf.Clamp01(v) * 255f); }
		static int BigEndian(byte[] d, int i) { return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3]; }
		static void PutBigEndian(byte[] d, int i, int v) { d[i] = (byte)(v >> 24); d[i + 1] = (byte)(v >> 16); d[i + 2] = (byte)(v >> 8); d[i + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			PutBigEndian(head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFFu;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= i < 8 ? head[i] : data[i - 8];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
			}
			crc ^= 0xFFFFFFFFu;
			byte[] c = new byte[4];
			PutBigEndian(c, 0, (int)crc);
			s.Write(c, 0, 4);
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0], norms = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		Color[] cols = new Color[0];
		int[][] subs = { new int[0] };
		internal MeshFilter owner;

		public Bounds bounds { get; set; }
		public int vertexCount { get { return verts.Length; } }
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
		public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = value == null ? new Vector2[0] : (Vector2[])value.Clone(); } }
		public Color[] colors { get { return (Color[])cols.Clone(); } set { cols = value == null ? new Color[0] : (Color[])value.Clone(); } }

		public int[] triangles
		{
			get { List<int> all = new List<int>(); foreach (int[] s in subs) all.AddRange(s); return all.ToArray(); }
			set { subs = new[] { value == null ? new int[0] : (int[])value.Clone() }; RecalculateBounds(); }
		}

		public int subMeshCount
		{
			get { return subs.Length; }
			set
			{
				int[][] n = new int[Math.Max(1, value)][];
				for (int i = 0; i < n.Length; i++) n[i] = i < subs.Length ? subs[i] : new int[0];
				subs = n;
			}
		}

		public void SetTriangles(int[] tris, int submesh)
		{
			int[][] n = (int[][])subs.Clone();
			n[submesh] = tris == null ? new int[0] : (int[])tris.Clone();
			subs = n;
			RecalculateBounds();
		}
		public int[] GetTriangles(int submesh) { return (int[])subs[submesh].Clone(); }

		public void Clear()
		{
			verts = new Vector3[0]; norms = new Vector3[0]; uvs = new Vector2[0]; cols = new Color[0];
			subs = new[] { new int[0] };
			bounds = new Bounds();
		}

		public void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = new Bounds(); return; }
			Vector3 mn = verts[0], mx = verts[0];
			foreach (Vector3 v in verts) { mn = Vector3.Min(mn, v); mx = Vector3.Max(mx, v); }
			Bounds b = new Bounds();
			b.SetMinMax(mn, mx);
			bounds = b;
		}

		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[verts.Length];
			foreach (int[] s in subs)
				for (int i = 0; i + 2 < s.Length; i += 3)
				{
					Vector3 f = Vector3.Cross(verts[s[i + 1]] - verts[s[i]], verts[s[i + 2]] - verts[s[i]]);
					n[s[i]] += f; n[s[i + 1]] += f; n[s[i + 2]] += f;
				}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			norms = n;
		}

		/// <summary>
		/// This does nothing here, whereas Unity's Optimize reorders the vertex and index data for
		/// the GPU.
		/// </summary>
		public void Optimize() { }

		public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { CombineMeshes(combine, mergeSubMeshes, true); }
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			List<Vector3> v = new List<Vector3>(), n = new List<Vector3>();
			List<Vector2> t = new List<Vector2>();
			List<Color> c = new List<Color>();
			List<int[]> parts = new List<int[]>();
			bool hasN = false, hasT = false, hasC = false;
			foreach (CombineInstance ci in combine)
			{
				Mesh m = ci.mesh;
				if (m == null || ci.subMeshIndex < 0 || ci.subMeshIndex >= m.subs.Length) continue;
				Matrix4x4 x = useMatrices ? ci.transform : Matrix4x4.identity;
				int offset = v.Count;
				for (int i = 0; i < m.verts.Length; i++)
				{
					v.Add(x.MultiplyPoint3x4(m.verts[i]));
					n.Add(i < m.norms.Length ? x.MultiplyVector(m.norms[i]).normalized : Vector3.zero);
					t.Add(i < m.uvs.Length ? m.uvs[i] : Vector2.zero);
					c.Add(i < m.cols.Length ? m.cols[i] : Color.white);
				}
				hasN |= m.norms.Length > 0; hasT |= m.uvs.Length > 0; hasC |= m.cols.Length > 0;
				int[] src = m.subs[ci.subMeshIndex], dst = new int[src.Length];
				for (int i = 0; i < src.Length; i++) dst[i] = src[i] + offset;
				parts.Add(dst);
			}
			verts = v.ToArray();
			norms = hasN ? n.ToArray() : new Vector3[0];
			uvs = hasT ? t.ToArray() : new Vector2[0];
			cols = hasC ? c.ToArray() : new Color[0];
			if (mergeSubMeshes)
			{
				List<int> all = new List<int>();
				foreach (int[] p in parts) all.AddRange(p);
				subs = new[] { all.ToArray() };
			}
			else subs = parts.Count > 0 ? parts.ToArray() : new[] { new int[0] };
			RecalculateBounds();
		}

		internal Mesh Copy()
		{
			Mesh m = new Mesh { verts = verts, norms = norms, uvs = uvs, cols = cols, subs = subs, bounds = bounds };
			m.name = name + " Instance";
			return m;
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		public static Shader Find(string name)
		{
			Shader s;
			// Unity returns null for a shader name it cannot find. This stub never does: it makes
			// a Shader for any name and caches it, so a second Find with the same name returns the
			// same object.
			if (!found.TryGetValue(name, out s)) found[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		Dictionary<string, object> props = new Dictionary<string, object>();
		Material propsOwner;
		internal Renderer owner;

		public Material() { propsOwner = this; }
		public Material(Shader shader) : this() { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			props = new Dictionary<string, object>(source.props);
			propsOwner = this;
			name = source.name;
		}

		public Shader shader { get; set; }

		object Get(string key, object fallback) { object v; return props.TryGetValue(key, out v) ? v : fallback; }
		void Set(string key, object value)
		{
			if (propsOwner != this) { props = new Dictionary<string, object>(props); propsOwner = this; }
			props[key] = value;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public void SetColor(string propertyName, Color value) { Set("c" + propertyName, value); }
		public Color GetColor(string propertyName) { return (Color)Get("c" + propertyName, Color.white); }
		public void SetTexture(string propertyName, Texture value) { Set("t" + propertyName, value); }
		public Texture GetTexture(string propertyName) { return (Texture)Get("t" + propertyName, null); }
		public void SetTextureOffset(string propertyName, Vector2 value) { Set("o" + propertyName, value); }
		public Vector2 GetTextureOffset(string propertyName) { return (Vector2)Get("o" + propertyName, Vector2.zero); }
		public void SetTextureScale(string propertyName, Vector2 value) { Set("s" + propertyName, value); }
		public Vector2 GetTextureScale(string propertyName) { return (Vector2)Get("s" + propertyName, Vector2.one); }
	}

	public class Renderer : Component
	{
		Material[] shared = new Material[0];

		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { if (shared.Length == 0) shared = new Material[1]; else shared = (Material[])shared.Clone(); shared[0] = value; }
		}
		public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = value == null ? new Material[0] : (Material[])value.Clone(); } }

		// like Unity, the first access makes this renderer its own copy of a shared material
		Material Instance(int i)
		{
			Material m = shared[i];
			if (m == null || m.owner == this) return m;
			Material copy = new Material(m) { owner = this };
			copy.name = m.name + " (Instance)";
			shared = (Material[])shared.Clone();
			shared[i] = copy;
			return copy;
		}

		public Material material
		{
			get
			{
				if (shared.Length == 0 || shared[0] == null) sharedMaterial = new Material { owner = this, name = "Default-Material (Instance)" };
				return Instance(0);
			}
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get { for (int i = 0; i < shared.Length; i++) Instance(i); return (Material[])shared.Clone(); }
			set { sharedMaterials = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		Mesh shared;

		public Mesh sharedMesh { get { return shared; } set { shared = value; } }

		// like Unity, the first access makes this filter its own copy of a shared mesh
		public Mesh mesh
		{
			get
			{
				if (shared == null) shared = new Mesh { owner = this };
				else if (shared.owner != this) { shared = shared.Copy(); shared.owner = this; }
				return shared;
			}
			set { shared = value; }
		}
	}

	public class ParticleEmitter : Component
	{
		public bool enabled { get; set; } = true;
		public bool emit { get; set; } = true;
		public float minEmission { get; set; } = 50f;
		public float maxEmission { get; set; } = 50f;
		public Vector3 localVelocity { get; set; }
		public int particleCount { get; set; }
		/// <summary>
		/// This only adds to a counter, and no particles are simulated. particleCount keeps growing
		/// until ClearParticles, unlike Unity, where particles expire over time.
		/// </summary>
		public void Emit() { particleCount += (int)maxEmission; }
		public void Emit(int count) { particleCount += count; }
		public void ClearParticles() { particleCount = 0; }
	}

	public class ParticleRenderer : Renderer
	{
		public float maxParticleSize { get; set; } = 0.25f;
	}

	public class ParticleAnimator : Component
	{
		public Vector3 force { get; set; }
		public float sizeGrow { get; set; }
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	[Serializable]
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float speed = 1f, time, weight;
		public bool enabled;
		public WrapMode wrapMode;
		public float length { get { return clip == null ? 0f : clip.length; } }
	}

	public class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();

		public WrapMode wrapMode { get; set; }
		public AnimationClip clip { get; set; }

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = clip, wrapMode = wrapMode });
			if (this.clip == null) this.clip = clip;
		}

		public AnimationState this[string name]
		{
			get { foreach (AnimationState s in states) if (s.name == name) return s; return null; }
		}

		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		/// <summary>
		/// This stub never advances time. A played state stays at time 0 and IsPlaying stays true
		/// until Stop or another Play, whereas Unity advances states each frame and stops clips
		/// that do not loop at their end.
		/// </summary>
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			foreach (AnimationState o in states) if (o != s) { o.enabled = false; o.weight = 0f; }
			if (!s.enabled) s.time = 0f;
			s.enabled = true; s.weight = 1f;
			return true;
		}
		/// <summary>
		/// In Unity, CrossFade blends from the current animation over a fade time. Here it switches
		/// at once, exactly like Play.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.weight = 0f; s.time = 0f; } }
	}

	public class Light : Behaviour
	{
		public LightShadows shadows { get; set; }
	}

	public static class RenderSettings
	{
		public static Material skybox { get; set; }
	}
}
