/*
 * Component carrying a fixed point value for its object.
 */
using UnityEngine;

namespace BugAcademy
{
    public class PointsItem : MyMonoBehaviour
    {
        public int points;
    }
}
