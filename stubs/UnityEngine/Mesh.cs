// Stand-in for the Unity engine: a mesh that keeps its vertices and triangles.
using System;

namespace UnityEngine
{
	public class Mesh : Object
	{
		private Vector3[] mVertices = new Vector3[0];

		public Vector3[] vertices
		{
			get { return (Vector3[])mVertices.Clone(); }
			set { mVertices = (Vector3[])value.Clone(); }
		}

		/// <summary>
		/// Unity's triangles getter and setter copy the array; this stub keeps and returns the
		/// caller's own array, so later edits to it change the mesh.
		/// </summary>
		public int[] triangles { get; set; } = new int[0];
		public Vector3[] normals { get; private set; } = new Vector3[0];

		public Bounds bounds
		{
			get
			{
				if (mVertices.Length == 0)
				{
					return new Bounds(Vector3.zero, Vector3.zero);
				}
				Vector3 lo = mVertices[0], hi = mVertices[0];
				foreach (Vector3 v in mVertices)
				{
					lo = new Vector3(Math.Min(lo.x, v.x), Math.Min(lo.y, v.y), Math.Min(lo.z, v.z));
					hi = new Vector3(Math.Max(hi.x, v.x), Math.Max(hi.y, v.y), Math.Max(hi.z, v.z));
				}
				return new Bounds((lo + hi) * 0.5f, hi - lo);
			}
		}

		public void Clear()
		{
			mVertices = new Vector3[0];
			triangles = new int[0];
			normals = new Vector3[0];
		}

		// Each vertex gets the normalised sum of the normals of the triangles that use it.
		public void RecalculateNormals()
		{
			Vector3[] sums = new Vector3[mVertices.Length];
			int[] tris = triangles;
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				Vector3 a = mVertices[tris[i]], b = mVertices[tris[i + 1]], c = mVertices[tris[i + 2]];
				Vector3 n = Vector3.Cross(b - a, c - a);
				sums[tris[i]] += n;
				sums[tris[i + 1]] += n;
				sums[tris[i + 2]] += n;
			}
			for (int i = 0; i < sums.Length; i++)
			{
				sums[i] = sums[i].normalized;
			}
			normals = sums;
		}
	}
}
