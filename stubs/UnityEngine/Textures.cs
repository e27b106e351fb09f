// Stand-in for UnityEngine.Texture, Texture2D and TextureFormat: pixels are held in memory (row 0 at
// the bottom, like Unity); LoadImage reads only the image size, EncodeToPNG writes a real PNG.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12 }

	public class Texture : Object
	{
		internal int w, h;

		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	public class Texture2D : Texture
	{
		private Color[] px;
		private TextureFormat fmt;
		private static uint[] crcTable;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			fmt = format;
			Resize(width, height);
		}

		// A new texture is opaque white.
		private void Resize(int width, int height)
		{
			w = Math.Max(0, width);
			h = Math.Max(0, height);
			px = new Color[w * h];
			Array.Fill(px, Color.white);
		}

		/// <summary>
		/// Only RGB24 loses anything here, with its alpha forced to 1; Unity also rounds each
		/// channel to the format's precision (for example 4 bits in ARGB4444).
		/// </summary>
		private Color Stored(Color c)
		{
			return fmt == TextureFormat.RGB24 ? new Color(c.r, c.g, c.b, 1f) : c;
		}

		// Out-of-range coordinates repeat, as with Unity's default wrap mode.
		public Color GetPixel(int x, int y)
		{
			if (px.Length == 0) return Color.white;
			return px[((y % h) + h) % h * w + ((x % w) + w) % w];
		}

		public void SetPixel(int x, int y, Color color)
		{
			// Coordinates outside the texture are ignored here; Unity repeats or clamps them by
			// the wrap mode, as GetPixel does.
			if (x >= 0 && y >= 0 && x < w && y < h) px[y * w + x] = Stored(color);
		}

		public Color[] GetPixels()
		{
			return (Color[])px.Clone();
		}

		// A block outside the texture logs an error and gives an empty array.
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight, int miplevel = 0)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > w || y + blockHeight > h)
			{
				Debug.LogError("Texture rectangle is out of bounds");
				return new Color[0];
			}
			Color[] r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				Array.Copy(px, (y + j) * w + x, r, j * blockWidth, blockWidth);
			return r;
		}

		public void SetPixels(Color[] colors, int miplevel = 0)
		{
			if (colors == null || colors.Length < px.Length)
			{
				Debug.LogError("SetPixels: size of data to be filled was larger than array");
				return;
			}
			for (int i = 0; i < px.Length; i++) px[i] = Stored(colors[i]);
		}

		/// <summary>
		/// Empty here: Unity uploads the changes to the GPU, and with makeNoLongerReadable true
		/// stops later pixel reads; here the texture stays readable.
		/// </summary>
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
		{
		}

		// The screen is blank: the read area becomes opaque black.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			int rw = (int)source.width, rh = (int)source.height;
			for (int y = Math.Max(0, destY); y < Math.Min(h, destY + rh); y++)
				for (int x = Math.Max(0, destX); x < Math.Min(w, destX + rw); x++)
					px[y * w + x] = Color.black;
		}

		// Takes the size from a PNG or JPEG header; the pixels become opaque white.
		public bool LoadImage(byte[] data)
		{
			int iw, ih;
			bool png;
			if (!ImageSize(data, out iw, out ih, out png)) return false;
			fmt = png ? TextureFormat.ARGB32 : TextureFormat.RGB24;
			Resize(iw, ih);
			return true;
		}

		private static bool ImageSize(byte[] d, out int iw, out int ih, out bool png)
		{
			iw = ih = 0;
			png = d != null && d.Length >= 24 && d[0] == 137 && d[1] == 80 && d[2] == 78 && d[3] == 71
				&& d[12] == 'I' && d[13] == 'H' && d[14] == 'D' && d[15] == 'R';
			if (png)
			{
				iw = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				ih = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return iw > 0 && ih > 0;
			}
			if (d == null || d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
			int i = 2;
			while (i + 3 < d.Length)
			{
				if (d[i] != 0xFF) return false;
				int m = d[i + 1];
				if (m == 0xFF) { i++; continue; }
				if (m == 0x01 || (m >= 0xD0 && m <= 0xD8)) { i += 2; continue; }
				if (m == 0xD9 || m == 0xDA) return false;
				if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
				{
					if (i + 8 >= d.Length) return false;
					ih = (d[i + 5] << 8) | d[i + 6];
					iw = (d[i + 7] << 8) | d[i + 8];
					return iw > 0 && ih > 0;
				}
				i += 2 + ((d[i + 2] << 8) | d[i + 3]);
			}
			return false;
		}

		// RGB24 gives an RGB PNG, other formats RGBA; the top image row is pixel row height-1.
		public byte[] EncodeToPNG()
		{
			bool rgb = fmt == TextureFormat.RGB24;
			int ch = rgb ? 3 : 4, k = 0;
			byte[] raw = new byte[(w * ch + 1) * h];
			for (int y = h - 1; y >= 0; y--)
			{
				raw[k++] = 0;
				for (int x = 0; x < w; x++)
				{
					Color c = px[y * w + x];
					raw[k++] = ToByte(c.r);
					raw[k++] = ToByte(c.g);
					raw[k++] = ToByte(c.b);
					if (!rgb) raw[k++] = ToByte(c.a);
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
			byte[] ihdr = new byte[13];
			PutInt(ihdr, 0, w);
			PutInt(ihdr, 4, h);
			ihdr[8] = 8;
			ihdr[9] = (byte)(rgb ? 2 : 6);
			MemoryStream o = new MemoryStream();
			o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			Chunk(o, "IHDR", ihdr);
			Chunk(o, "IDAT", z.ToArray());
			Chunk(o, "IEND", new byte[0]);
			return o.ToArray();
		}

		private static byte ToByte(float f)
		{
			return (byte)(Mathf.Clamp01(f) * 255f + 0.5f);
		}

		private static void PutInt(byte[] b, int at, int v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		private static void Chunk(Stream o, string type, byte[] data)
		{
			byte[] head = new byte[8];
			PutInt(head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			o.Write(head, 0, 8);
			o.Write(data, 0, data.Length);
			uint c = Crc(Crc(0xFFFFFFFFu, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFFu;
			byte[] t = new byte[4];
			PutInt(t, 0, (int)c);
			o.Write(t, 0, 4);
		}

		private static uint Crc(uint c, byte[] b, int at, int n)
		{
			if (crcTable == null)
			{
				uint[] t = new uint[256];
				for (uint i = 0; i < 256; i++)
				{
					uint v = i;
					for (int j = 0; j < 8; j++) v = (v & 1) != 0 ? 0xEDB88320u ^ (v >> 1) : v >> 1;
					t[i] = v;
				}
				crcTable = t;
			}
			for (int i = at; i < at + n; i++) c = crcTable[(c ^ b[i]) & 0xFF] ^ (c >> 8);
			return c;
		}

		protected internal override void EngineCloned(Object original)
		{
			px = (Color[])px.Clone();
		}
	}
}
