/*
 * Holds camera and canvas references set in the Inspector; its Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace BugAcademy
{
    public class DirectionIndicator : MyMonoBehaviour
    {
        public Camera camera;
        public Canvas canvas;

        void Start()
        {
        }

        void Update()
        {
        }
    }
}
