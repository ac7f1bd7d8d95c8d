/*
 * Each frame, copies another camera's field of view and transform onto this camera so both render
 * the same view.
 */
using UnityEngine;

namespace BugAcademy
{
    [RequireComponent(typeof(Camera))]
    public class UiCamera : MyMonoBehaviour
    {
        Camera camera;
        public Camera followCamera;

        void Awake()
        {
            camera = GetComponent<Camera>();
        }

        /// <summary>
        /// Runs after every Update, so it copies the follow camera's final pose for this frame.
        /// </summary>
        void LateUpdate()
        {
            camera.fieldOfView = followCamera.fieldOfView;
            camera.transform.position = followCamera.transform.position;
            camera.transform.rotation = followCamera.transform.rotation;
            camera.transform.localScale = followCamera.transform.localScale;
        }
    }
}
