/*
 * Component with an empty Awake, so adding it changes no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace BugAcademy
{
    public class DirectionIndicatorObject : MonoBehaviour
    {
        public void Awake()
        {
        }
    }
}
