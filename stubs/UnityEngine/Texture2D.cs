// Stand-in for the Unity engine: an RGBA32 texture that keeps its pixels (row 0 at the bottom, as in
// the engine). PNG encoding and decoding are handed on to BigGustave.
using System;
using BigGustave;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		private int mWidth;
		private int mHeight;
		private Color32[] mPixels;

		public Texture2D(int width, int height)
		{
			Init(width, height);
		}

		public override int width { get { return mWidth; } }
		public override int height { get { return mHeight; } }

		private void Init(int width, int height)
		{
			mWidth = width;
			mHeight = height;
			mPixels = new Color32[width * height];
		}

		#region Pixels

		// Out-of-range coordinates are clamped to the edge.
		public Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, mWidth - 1);
			y = Mathf.Clamp(y, 0, mHeight - 1);
			return mPixels[y * mWidth + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && x < mWidth && y >= 0 && y < mHeight)
			{
				mPixels[y * mWidth + x] = color;
			}
		}

		public Color[] GetPixels()
		{
			return GetPixels(0, 0, mWidth, mHeight);
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > mWidth || y + blockHeight > mHeight)
			{
				throw new ArgumentException("Texture rectangle is out of bounds");
			}
			Color[] block = new Color[blockWidth * blockHeight];
			for (int row = 0; row < blockHeight; row++)
			{
				for (int col = 0; col < blockWidth; col++)
				{
					block[row * blockWidth + col] = mPixels[(y + row) * mWidth + x + col];
				}
			}
			return block;
		}

		public void SetPixels(Color[] colors)
		{
			SetPixels(0, 0, mWidth, mHeight, colors);
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors.Length < blockWidth * blockHeight)
			{
				throw new ArgumentException("Array size must be at least width*height");
			}
			for (int row = 0; row < blockHeight; row++)
			{
				for (int col = 0; col < blockWidth; col++)
				{
					SetPixel(x + col, y + row, colors[row * blockWidth + col]);
				}
			}
		}

		// Like the engine, a resize drops the old pixels.
		public bool Resize(int width, int height)
		{
			Init(width, height);
			return true;
		}

		public void Apply()
		{
		}

		#endregion

		#region PNG

		public byte[] EncodeToPNG()
		{
			PngBuilder builder = PngBuilder.Create(mWidth, mHeight, true);
			for (int y = 0; y < mHeight; y++)
			{
				for (int x = 0; x < mWidth; x++)
				{
					Color32 c = mPixels[y * mWidth + x];
					builder.SetPixel(new Pixel(c.r, c.g, c.b, c.a, false), x, mHeight - 1 - y);
				}
			}
			return builder.Save(new PngBuilder.SaveOptions());
		}

		// Replaces size and pixels with the PNG's; answers false and keeps the texture on bad data.
		public bool LoadImage(byte[] data)
		{
			Png png;
			try
			{
				png = Png.Open(data, (IChunkVisitor)null);
			}
			catch (Exception)
			{
				return false;
			}
			Init(png.Width, png.Height);
			for (int y = 0; y < mHeight; y++)
			{
				for (int x = 0; x < mWidth; x++)
				{
					Pixel p = png.GetPixel(x, mHeight - 1 - y);
					mPixels[y * mWidth + x] = new Color32(p.R, p.G, p.B, p.A);
				}
			}
			return true;
		}

		#endregion
	}
}
