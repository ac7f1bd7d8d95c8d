/*
 * Base for score sources; GetPoints returns the current score.
 */
using UnityEngine;

namespace BugAcademy
{
    public abstract class PointsCounter : MyMonoBehaviour
    {
        [HideInInspector]
        public int costPoints = 0;

        public abstract float GetPoints();

    }
}
