/*
 * Draws one continuous world-space line through all child transforms, each child contributing the
 * same local polyline points.
 */
using UnityEngine;

namespace BugAcademy
{
    [RequireComponent(typeof(LineRenderer))]
    public class RopeSegmentsLineRenderer : MyMonoBehaviour
    {
        private LineRenderer lineRenderer;

        public Vector3[] points;
        private Transform[] children;

        private void Awake()
        {
            lineRenderer = GetComponent<LineRenderer>();

            // Each child adds points.Length-1 positions, plus one closing position, so 3 children
            // with 4 points give 10. Children are captured once here, so ones added later are not
            // drawn.
            lineRenderer.positionCount = transform.childCount * (points.Length - 1) + 1;
            lineRenderer.useWorldSpace = true;

            children = new Transform[transform.childCount];
            for (int i = 0; i < transform.childCount; i++)
            {
                children[i] = transform.GetChild(i);
            }
        }

        private void Update()
        {
            for (int i = 0; i < children.Length; i++)
            {
                for (int j = 0; j < points.Length - 1; j++)
                {
                    int index = i * (points.Length - 1) + j;
                    if (j == 0 && i > 0)
                    {
                        // Where two children meet, one shared position at the midpoint of the
                        // previous child's last point and this child's first point is used.
                        lineRenderer.SetPosition(index, (children[i].TransformPoint(points[0]) + children[i - 1].TransformPoint(points[points.Length - 1])) / 2);
                    }
                    else
                    {
                        lineRenderer.SetPosition(index, children[i].TransformPoint(points[j]));
                    }
                }
            }
            // The final position is the last child's last point, the one slot the loops never
            // fill.
            lineRenderer.SetPosition(children.Length * (points.Length - 1), children[children.Length - 1].TransformPoint(points[points.Length - 1]));
        }
    }
}
