/*
 * Sways an object around its starting rotation and position along two sine waves, each with its
 * own amplitude and period. Both are set absolutely every frame, overriding other movement of this
 * transform.
 */
using UnityEngine;

namespace BugAcademy
{
    public class SelectLevelCameraPivot : MyMonoBehaviour
    {
        [Header("Rotate")]
        public Vector3 rotateAmplitude;
        public float rotatePeriod;
        private float rotateTime;
        private Vector3 originalAngles;
        [Header("Move")]
        public Vector3 moveAmplitude;
        public float movePeriod;
        private float moveTime;
        private Vector3 originalPosition;

        private void Awake()
        {
            // A random phase within one period, so several instances do not move in step.
            rotateTime = Random.Range(0f, rotatePeriod);
            originalAngles = transform.eulerAngles;
            moveTime = Random.Range(0f, movePeriod);
            originalPosition = transform.position;
        }

        private void Start()
        {
            Set();
        }

        private void Update()
        {
            Set();
        }

        private void Set()
        {
            // A period of zero or less falls back to 1 second; for example, rotateAmplitude
            // (0,5,0) with period 4 swings yaw ±5 degrees every 4 seconds.
            transform.eulerAngles = originalAngles + rotateAmplitude * Mathf.Sin((Time.time + rotateTime) * Mathf.PI * 2.0f / (rotatePeriod > 0 ? rotatePeriod : 1.0f));
            transform.position = originalPosition + moveAmplitude * Mathf.Sin((Time.time + moveTime) * Mathf.PI * 2.0f / (movePeriod > 0 ? movePeriod : 1.0f));
        }
    }
}
