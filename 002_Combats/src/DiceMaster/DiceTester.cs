/*
 * Adds an inspector context-menu command that fetches the normals of this object's MeshCollider
 * shared mesh and walks through them.
 */
using UnityEngine;

namespace DiceMaster
{
    /// <summary>
    /// 骰子tester
    /// </summary>
    public class DiceTester : MonoBehaviour
    {

        [ContextMenu("Check Normals")]
        void CheckNormals()
        {
            // The object needs a MeshCollider with an assigned mesh, or the next line has nothing
            // to read.
            MeshCollider mc = GetComponent<MeshCollider>();

            Vector3[] normals = mc.sharedMesh.normals;

            foreach (Vector3 n in normals)
            {
            }
        }
    }
}
