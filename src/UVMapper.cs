/*
 * Gives a copy of originalMesh one uv2 coordinate on every vertex. Setup fills uv2 with
 * ((2x+1)/size, (2y+1)/size) for colorPosition (x, y), which is the centre of that cell in a grid
 * of size/2 cells per side, and assigns the copy. Reset assigns a fresh unmodified copy.
 */
using UnityEngine;

namespace BugAcademy
{
    [RequireComponent(typeof(MeshFilter))]
    public class UVMapper : MyMonoBehaviour
    {

        public Mesh originalMesh;
        public Vector2 colorPosition = Vector2.zero;
        public float size = 16;

        public void Setup()
        {
            MeshFilter meshFilter = GetComponent<MeshFilter>();
            Mesh mesh = Instantiate(originalMesh);
            Vector2[] uv2 = new Vector2[mesh.vertices.Length];
            for (int i = 0; i < uv2.Length; i++)
            {
                // With size 16 and colorPosition (3, 0), the coordinate is (7/16, 1/16).
                uv2[i] = new Vector2((colorPosition.x * 2 + 1) / size, (colorPosition.y * 2 + 1) / size);
            }
            mesh.uv2 = uv2;
            meshFilter.mesh = mesh;
        }

        public void Reset()
        {
            MeshFilter meshFilter = GetComponent<MeshFilter>();
            meshFilter.mesh = Instantiate(originalMesh);
        }
    }
}
