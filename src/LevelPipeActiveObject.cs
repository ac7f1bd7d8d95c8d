/*
 * Each physics step puts the pipe in exit mode when activated or when something is in
 * exitCountArea. Otherwise it uses enter mode if the idle or enter areas hold colliders, or closes
 * when all are empty. It shows exitObject or enterObject and opens or closes the lid to match.
 * Objects removed by destroyArea are passed with this pipe to onExit. Update sets the light
 * brightness from the lid's rotation.
 */
using UnityEngine;

namespace BugAcademy
{
    public class LevelPipeActiveObject : ActiveObject
    {
        [Header("Components")]
        public DestroyActivator destroyArea;
        public Vector3 localSpawnPoint;
        public GameObject exitObject, enterObject;
        public ActiveObject lidObject;
        public ColliderCountArea exitCountArea, enterCountArea, iddleCountArea;
        public AudioActiveObject audioOn, audioOff;
        [Header("Light")]
        public Light pipeLight;
        public float lightIntensityOn;
        public float lightIntensityOff;
        public float lightIntensitySpeed;
        [Header("Level pipe")]
        public LevelScene.LevelID levelId = LevelScene.LevelID.None;
        /// <summary>
        /// Recomputed on every read, so it follows the pipe if it moves.
        /// </summary>
        public Vector3 worldSpawnPoint { get { return this.transform.TransformPoint(localSpawnPoint); } }
        public delegate void ExitDelegate(LevelPipeActiveObject pipe, DynamicObject obj);

        public ExitDelegate onExit;

        private void Awake()
        {
            if (destroyArea != null)
                destroyArea.onDestroyed = OnDestroyed;
            // Both markers start hidden, so the first FixedUpdate shows the right one and the exit
            // sound plays only on a real change.
            exitObject.SetActive(false);
            enterObject.SetActive(false);
        }

        private void OnDestroyed(DynamicObject obj)
        {
            if (onExit != null)
                onExit(this, obj);
        }

        private void FixedUpdate()
        {
            if (IsActivated() || exitCountArea.collidersCount > 0)
            {
                // The activeSelf checks make audioOn and audioOff play once per transition, not
                // every step; lid Activate likewise runs only on a change.
                if (!exitObject.activeSelf)
                {
                    exitObject.SetActive(true);
                    if (audioOn != null)
                        audioOn.Play();
                }
                if (enterObject.activeSelf)
                    enterObject.SetActive(false);
                if (!lidObject.IsActivated())
                    lidObject.Activate(true);
            }
            else
            {
                if (exitObject.activeSelf)
                {
                    exitObject.SetActive(false);
                    if (audioOff != null)
                        audioOff.Play();
                }
                if (iddleCountArea.collidersCount > 0 || enterCountArea.collidersCount > 0)
                {
                    if (!enterObject.activeSelf)
                        enterObject.SetActive(true);
                    if (!lidObject.IsActivated())
                        lidObject.Activate(true);
                }
                else
                {
                    if (enterObject.activeSelf)
                        enterObject.SetActive(false);
                    if (lidObject.IsActivated())
                        lidObject.Activate(false);
                }
            }
        }

        protected override void Update()
        {
            base.Update();
            if (pipeLight != null && lidObject != null)
            {
                float angleX = Helper.Loop(lidObject.transform.localEulerAngles.x, -180.0f, 180.0f);
                // Lid angle -90° gives lightIntensityOff and 45° gives lightIntensityOn, clamped
                // outside that range; -22.5° gives (67.5)/135 = 0.5, halfway between.
                pipeLight.intensity = lightIntensityOff + (lightIntensityOn - lightIntensityOff) * Mathf.Clamp01((angleX + 90.0f) / 135.0f);
            }
        }
    }
}
