/*
 * Builds a flat mesh of two triangles around each cell's local position and uses it as a
 * MeshCollider, which is what IsoGrid's touch raycasts hit.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class IsoMesh : MonoBehaviour {

    Mesh isoMesh;

    List<Vector3> vertices;
    List<int> triangles;

    MeshCollider meshCollider;

	void Awake () {
		isoMesh = GetComponent<MeshFilter>().mesh = new Mesh();
        meshCollider = gameObject.AddComponent<MeshCollider>();
        isoMesh.name = "Iso Mesh";
        vertices = new List<Vector3>();
        triangles = new List<int>();
	}

    public void Triangulate(IsoGrid grid, IsoCell[] cells) {
        // Rebuilds from scratch, so a second call replaces the geometry rather than appending;
        // vertices are assigned before triangles so every index is valid when set.
        isoMesh.Clear();
        vertices.Clear();
        triangles.Clear();
        for (int i = 0 ; i < cells.Length ; i++) {
            Triangulate(grid, cells[i]);
        }
        isoMesh.vertices = vertices.ToArray();
        isoMesh.triangles = triangles.ToArray();
        isoMesh.RecalculateNormals();
        // Assigned once the mesh is complete so the collider uses the final geometry.
        meshCollider.sharedMesh = isoMesh;
    }

    void Triangulate(IsoGrid grid, IsoCell cell) {
        var center = (Vector2)cell.transform.localPosition;
        AddTriangle(center + grid.corners[0], center + grid.corners[1], center + grid.corners[2]);
        AddTriangle(center + grid.corners[0], center + grid.corners[2], center + grid.corners[3]);
    }

    void AddTriangle(Vector2 v1, Vector2 v2, Vector3 v3) {
        // Vertices are not shared between triangles, so each cell adds six; an 8 by 8 grid gives
        // 384.
        int vertexIndex = vertices.Count;
        vertices.Add(v1);
        vertices.Add(v2);
        vertices.Add(v3);
        triangles.Add(vertexIndex);
        triangles.Add(vertexIndex + 1);
        triangles.Add(vertexIndex + 2);
    }
}
