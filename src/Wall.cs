/*
 * Base wall component that reports its world size and collects the first Wall under each of a set
 * of objects.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BugAcademy
{
    public class Wall : MyMonoBehaviour
    {
        public bool colliderEnabled = true;

        public virtual Vector3 GetSize()
        {
            // Size of a unit cube under this transform: with scale (4,2,1) and no rotation the two
            // corners differ by (4,2,1).
            return Helper.Abs(transform.TransformPoint(new Vector3(0.5f, 0.5f, 0.5f)) - transform.TransformPoint(new Vector3(-0.5f, -0.5f, -0.5f)));
        }

        public static List<Wall> GetWalls(GameObject[] gameObjects)
        {
            List<Wall> walls = new List<Wall>();
            foreach (GameObject gameObject in gameObjects)
            {
                Wall wall = gameObject.GetComponentInChildren<Wall>();
                if (wall != null)
                {
                    walls.Add(wall);
                }
            }
            return walls;
        }
    }
}
