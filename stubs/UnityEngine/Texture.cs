// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture, TextureFormat, Graphics.Blit and ImageConversion (engine
// rendering placeholders): textures keep their pixels as Color[] (row 0 at the bottom, as in Unity); nothing is drawn,
// ReadPixels copies from RenderTexture.active, and EncodeToPNG writes real PNG bytes.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4
	}

	public class Texture : Object
	{
		protected Color[] m_Pixels = new Color[0];
		protected int m_Width;
		protected int m_Height;

		public virtual int width { get { return m_Width; } set { Resize(value, m_Height); } }
		public virtual int height { get { return m_Height; } set { Resize(m_Width, value); } }

		protected void Resize(int newWidth, int newHeight)
		{
			m_Width = Math.Max(0, newWidth);
			m_Height = Math.Max(0, newHeight);
			m_Pixels = new Color[m_Width * m_Height];
		}

		internal Color[] pixels => m_Pixels;

		/// <summary>Pixel at (x, y), clamped to the edges.</summary>
		internal Color PixelAt(int x, int y)
		{
			if (m_Pixels.Length == 0)
				return Color.clear;
			x = Mathf.Clamp(x, 0, m_Width - 1);
			y = Mathf.Clamp(y, 0, m_Height - 1);
			return m_Pixels[y * m_Width + x];
		}
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			format = textureFormat;
			Resize(width, height);
		}

		public TextureFormat format { get; private set; }

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < m_Width && y < m_Height)
				m_Pixels[y * m_Width + x] = color;
		}

		/// <summary>Copies the source rectangle of RenderTexture.active into this texture at (destX, destY).</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture active = RenderTexture.active;
			if (active == null)
				return;
			int sx = Mathf.RoundToInt(source.x), sy = Mathf.RoundToInt(source.y);
			int w = Mathf.RoundToInt(source.width), h = Mathf.RoundToInt(source.height);
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					int rx = sx + x, ry = sy + y;
					if (rx >= 0 && ry >= 0 && rx < active.width && ry < active.height)
						SetPixel(destX + x, destY + y, active.pixels[ry * active.width + rx]);
				}
			}
		}

		/// <summary>Uploads to the graphics card in Unity; the pixels here are already the texture's own, so nothing is left to do.</summary>
		public void Apply()
		{
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.depth = depth;
			Resize(width, height);
		}

		public int depth { get; set; }

		/// <summary>The render texture ReadPixels reads from.</summary>
		public static RenderTexture active { get; set; }
	}

	public static class Graphics
	{
		/// <summary>Copies source into dest, scaled to dest's size (nearest pixel).</summary>
		public static void Blit(Texture source, RenderTexture dest)
		{
			for (int y = 0; y < dest.height; y++)
			{
				for (int x = 0; x < dest.width; x++)
				{
					int sx = source.width > 0 ? x * source.width / dest.width : 0;
					int sy = source.height > 0 ? y * source.height / dest.height : 0;
					dest.pixels[y * dest.width + x] = source.PixelAt(sx, sy);
				}
			}
		}
	}

	public static class ImageConversion
	{
		private static uint[] crcTable;

		/// <summary>PNG bytes of the texture: 8 bits per channel, RGB for RGB24 and RGBA otherwise, top row first.</summary>
		public static byte[] EncodeToPNG(this Texture2D tex)
		{
			bool alpha = tex.format != TextureFormat.RGB24;
			int channels = alpha ? 4 : 3;
			int w = tex.width, h = tex.height;
			byte[] raw = new byte[h * (1 + w * channels)];
			int i = 0;
			for (int y = h - 1; y >= 0; y--)
			{
				raw[i++] = 0; // filter: none
				for (int x = 0; x < w; x++)
				{
					Color c = tex.pixels[y * w + x];
					raw[i++] = ToByte(c.r);
					raw[i++] = ToByte(c.g);
					raw[i++] = ToByte(c.b);
					if (alpha)
						raw[i++] = ToByte(c.a);
				}
			}
			byte[] compressed;
			using (MemoryStream zipped = new MemoryStream())
			{
				using (ZLibStream z = new ZLibStream(zipped, CompressionLevel.Optimal, true))
					z.Write(raw, 0, raw.Length);
				compressed = zipped.ToArray();
			}
			using (MemoryStream png = new MemoryStream())
			{
				png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
				byte[] header = new byte[13];
				WriteUInt(header, 0, (uint)w);
				WriteUInt(header, 4, (uint)h);
				header[8] = 8;
				header[9] = (byte)(alpha ? 6 : 2);
				WriteChunk(png, "IHDR", header);
				WriteChunk(png, "IDAT", compressed);
				WriteChunk(png, "IEND", new byte[0]);
				return png.ToArray();
			}
		}

		private static byte ToByte(float f) => (byte)Mathf.RoundToInt(Mathf.Clamp01(f) * 255f);

		private static void WriteUInt(byte[] buffer, int offset, uint value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		private static void WriteChunk(Stream stream, string type, byte[] data)
		{
			byte[] chunk = new byte[12 + data.Length];
			WriteUInt(chunk, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++)
				chunk[4 + i] = (byte)type[i];
			Array.Copy(data, 0, chunk, 8, data.Length);
			WriteUInt(chunk, 8 + data.Length, Crc32(chunk, 4, 4 + data.Length));
			stream.Write(chunk, 0, chunk.Length);
		}

		/// <summary>CRC-32 (polynomial 0xEDB88320) over the chunk type and data, as PNG requires.</summary>
		private static uint Crc32(byte[] data, int offset, int count)
		{
			if (crcTable == null)
			{
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					table[n] = c;
				}
				crcTable = table;
			}
			uint crc = 0xFFFFFFFFu;
			for (int i = offset; i < offset + count; i++)
				crc = crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			return crc ^ 0xFFFFFFFFu;
		}
	}
}
