/*
 * Builds a one-quad wall mesh of wallSize with two UV sets and adds a child copy that only casts
 * shadows. Setup replaces the mesh and the children each time it runs; GetSize reports world size,
 * widened by one unit on each side in x and y when extendCollider is set.
 */
using UnityEngine;

namespace BugAcademy
{
    [RequireComponent(typeof(MeshFilter))]
    public class WallFull : Wall
    {
        public Vector3 wallSize;
        public Rect uv1Rect;
        public Rect uv2Rect;

        public bool extendCollider = true;

        public override Vector3 GetSize()
        {
            // Half-extents plus the margin: wallSize (4,2,0) with extendCollider gives (3,2,0), so
            // at unit scale the size is (6,4,0).
            Vector3 adjust = wallSize / 2 + (extendCollider ? new Vector3(1, 1, 0) : Vector3.zero);
            return Helper.Abs(transform.TransformPoint(adjust) - transform.TransformPoint(-adjust));
        }

        public void Setup()
        {
            MeshFilter meshFilter = GetComponent<MeshFilter>();
            if (meshFilter != null)
            {
                Mesh mesh = new Mesh();
                mesh.name = "wall mesh";
                meshFilter.mesh = mesh;

                // The quad lies in the plane z = -wallSize.z/2 and faces -z, matching the normals
                // below.
                mesh.vertices = new Vector3[]
                {
                    new Vector3(-wallSize.x / 2, -wallSize.y / 2, -wallSize.z / 2),
                    new Vector3(+wallSize.x / 2, -wallSize.y / 2, -wallSize.z / 2),
                    new Vector3(-wallSize.x / 2, +wallSize.y / 2, -wallSize.z / 2),
                    new Vector3(+wallSize.x / 2, +wallSize.y / 2, -wallSize.z / 2),
                };

                mesh.uv = new Vector2[]
                {
                    new Vector2(uv1Rect.xMin, uv1Rect.yMin),
                    new Vector2(uv1Rect.xMax, uv1Rect.yMin),
                    new Vector2(uv1Rect.xMin, uv1Rect.yMax),
                    new Vector2(uv1Rect.xMax, uv1Rect.yMax),
                };

                mesh.uv2 = new Vector2[]
                {
                    new Vector2(uv2Rect.xMin, uv2Rect.yMin),
                    new Vector2(uv2Rect.xMax, uv2Rect.yMin),
                    new Vector2(uv2Rect.xMin, uv2Rect.yMax),
                    new Vector2(uv2Rect.xMax, uv2Rect.yMax),
                };

                mesh.triangles = new int[]
                {
                    0, 2, 1,
                    2, 3, 1
                };

                mesh.normals = new Vector3[]
                {
                    -Vector3.forward,
                    -Vector3.forward,
                    -Vector3.forward,
                    -Vector3.forward,
                };

                // Destroys every old child (from the last, so none is skipped).
                RemoveChildren();

                // RemoveChildren ran first, so the copy carries no old children; its WallFull is
                // removed at once, leaving the mesh and renderer.
                GameObject wallShadow = Instantiate(gameObject, transform);
                wallShadow.name = "wall shadow";
                wallShadow.transform.localPosition = Vector3.zero;
                wallShadow.transform.localScale = new Vector3(1.35f, 1.35f, 1.1f);
                // Turned 180 degrees and scaled up, the copy faces away and outgrows the wall,
                // casting a shadow without being drawn.
                wallShadow.transform.localEulerAngles = new Vector3(0, 180, 0);
                MeshRenderer wallShadowRenderer = wallShadow.GetComponent<MeshRenderer>();
                wallShadowRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly;
                DestroyImmediate(wallShadow.GetComponent<WallFull>());
            }
        }
    }
}
