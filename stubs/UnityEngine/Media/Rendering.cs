// Stand-in for the Unity engine (not rebuilt here): renderers, materials and textures as plain state; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] Material m_SharedMaterial;

		public Material sharedMaterial { get { return m_SharedMaterial; } set { m_SharedMaterial = value; } }

		// This renderer's own copy, made on first access.
		public Material material
		{
			get
			{
				if (m_SharedMaterial == null || m_SharedMaterial.owner != this)
				{
					m_SharedMaterial = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material();
					m_SharedMaterial.owner = this;
				}
				return m_SharedMaterial;
			}
		}
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

		Shader() { }

		public static int PropertyToID(string name)
		{
			lock (ids)
			{
				// Ids are 1, 2, 3 and so on, in the order names are first asked for; Unity assigns
				// ids its own way.
				if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
				return id;
			}
		}
	}

	// A property bag: colours and textures by property id, and keywords.
	public class Material : Object
	{
		readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();
		readonly Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
		readonly HashSet<string> keywords = new HashSet<string>();
		internal Renderer owner;  // the renderer this copy was made for by Renderer.material

		/// <summary>
		/// Unity has no parameterless Material constructor; it takes a shader or a material to
		/// copy.
		/// </summary>
		public Material() { }

		public Material(Material source)
		{
			name = source.name + " (Instance)";
			colors = new Dictionary<int, Color>(source.colors);
			textures = new Dictionary<int, Texture>(source.textures);
			keywords = new HashSet<string>(source.keywords);
		}

		public Color color { get { return GetColor(Shader.PropertyToID("_Color")); } set { SetColor(Shader.PropertyToID("_Color"), value); } }
		public Texture mainTexture { get { return GetTexture(Shader.PropertyToID("_MainTex")); } set { SetTexture(Shader.PropertyToID("_MainTex"), value); } }

		public Color GetColor(int nameID) { return colors.TryGetValue(nameID, out Color c) ? c : default(Color); }
		public void SetColor(int nameID, Color value) { colors[nameID] = value; }
		public Texture GetTexture(int nameID) { return textures.TryGetValue(nameID, out Texture t) ? t : null; }
		public void SetTexture(int nameID, Texture value) { textures[nameID] = value; }
		public void EnableKeyword(string keyword) { keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
		public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
	}

	public class Texture : Object
	{
		protected Texture() { }

		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public enum TextureFormat { RGB24 = 3 }

	public class Texture2D : Texture
	{
		Texture2D() : this(2, 2) { }

		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		/// <summary>
		/// The format and the mip chain are ignored here, unlike Unity, which builds the texture in
		/// that format.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

		// Nothing is rendered, so the pixels read stay blank.
		public void ReadPixels(Rect source, int destX, int destY) { }

		/// <summary>
		/// Does nothing, unlike Unity, which uploads the pixel changes to the GPU.
		/// </summary>
		public void Apply() { }

		// True; a PNG's size is read from its header, other image data leaves the size as it is.
		public bool LoadImage(byte[] data)
		{
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
			{
				width = ReadInt(data, 16);
				height = ReadInt(data, 20);
			}
			// Always true, even for data that is no image, where Unity returns false.
			return true;
		}

		// A real PNG of this size with blank (transparent) pixels.
		public byte[] EncodeToPNG()
		{
			int w = Math.Max(width, 1), h = Math.Max(height, 1);
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
			var header = new byte[13];
			WriteInt(header, 0, w);
			WriteInt(header, 4, h);
			header[8] = 8;  // bit depth
			// Always 8-bit RGBA here, whatever format was asked for; Unity encodes the texture's
			// own format and pixels.
			header[9] = 6;  // RGBA
			WriteChunk(png, "IHDR", header);
			var data = new MemoryStream();
			using (var z = new ZLibStream(data, CompressionLevel.Optimal, true))
			{
				var row = new byte[1 + w * 4];  // filter byte 0, then zero pixels
				for (int y = 0; y < h; y++) z.Write(row);
			}
			WriteChunk(png, "IDAT", data.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static int ReadInt(byte[] b, int at) { return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3]; }

		static void WriteInt(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			var bytes = new byte[8 + data.Length + 4];
			WriteInt(bytes, 0, data.Length);
			for (int i = 0; i < 4; i++) bytes[4 + i] = (byte)type[i];
			Array.Copy(data, 0, bytes, 8, data.Length);
			WriteInt(bytes, 8 + data.Length, (int)Crc32(bytes, 4, 4 + data.Length));
			s.Write(bytes);
		}

		static uint[] crcTable;

		static uint Crc32(byte[] b, int start, int count)
		{
			if (crcTable == null)
			{
				var table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					table[n] = c;
				}
				crcTable = table;
			}
			uint crc = 0xFFFFFFFFu;
			for (int i = start; i < start + count; i++) crc = crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}
	}

	public class Sprite : Object
	{
		// Nothing reads a sprite's texture back, so it is not kept.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite();
		}
	}
}
