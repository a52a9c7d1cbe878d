/*
 * Resizes a texture in place, point sampled: each new pixel takes the colour of the nearest old
 * one.
 */
using System;
using UnityEngine;

public static class TextureScale
{
	public static void Point(Texture2D texture, int newWidth, int newHeight, Action onFinished)
	{
		int width = texture.width;
		int height = texture.height;
		Color[] pixels = texture.GetPixels(0, 0, width, height);
		Color[] newPixels = new Color[newWidth * newHeight];

		float ratioX = (float)width / newWidth;
		float ratioY = (float)height / newHeight;
		for (int y = 0; y < newHeight; y++)
		{
			int row = Mathf.FloorToInt(y * ratioY) * width;
			for (int x = 0; x < newWidth; x++)
			{
				newPixels[y * newWidth + x] = pixels[row + Mathf.FloorToInt(x * ratioX)];
			}
		}

		texture.Resize(newWidth, newHeight);
		texture.SetPixels(newPixels);
		texture.Apply();

		if (onFinished != null)
		{
			onFinished();
		}
	}
}
