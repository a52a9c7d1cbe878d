/*
 * A pair of ints: a tile of the village grid or a size in tiles.
 */
using System;
using UnityEngine;

[Serializable]
public struct int2
{
	public int x;
	public int y;

	public int2(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public static int2 operator -(int2 a, int2 b)
	{
		return new int2(a.x - b.x, a.y - b.y);
	}

	public static int2 operator *(int2 a, int factor)
	{
		return new int2(a.x * factor, a.y * factor);
	}

	public static implicit operator Vector2(int2 value)
	{
		return new Vector2(value.x, value.y);
	}
}
