/*
 * Animates an on-screen indicator: each frame it eases a fade value toward the visible flag and
 * pulses the base image's scale, while Rotate turns the whole indicator and counter-rotates the
 * icon so the icon stays upright.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BugAcademy {
    public class MyIndicator : MonoBehaviour {
        public Image imageBase;
        public Image imageIcon;

        [HideInInspector] public bool visible;
        [HideInInspector] public float distance;
        [HideInInspector] public OffScreenTarget target;

        private float visibleValue;
        private float visibleVelocity;

        public bool isReallyVisible {
            get {
                return this.visibleValue > 0.01f;
            }
        }

        private float startTime;

        private void Awake() {
            // Random phase offset, so indicators don't pulse in unison.
            this.startTime = Random.Range(0, Mathf.PI * 2);
        }

        void Update() {
            this.visibleValue = Mathf.SmoothDamp(this.visibleValue, this.visible ? 1 : 0, ref this.visibleVelocity, 0.1f);
            // The sine is doubled, has 1 subtracted and is clamped at zero, so only the part above
            // 0.5 counts: the scale rises to 1.25 once per second and rests at 1 otherwise.
            this.imageBase.transform.localScale = Vector3.one * (1 + Mathf.Max(0.0f, Mathf.Sin(Time.time * Mathf.PI * 2.0f + this.startTime) * 2f - 1) * 0.25f);
            this.imageBase.color = this.imageIcon.color = new Color(1, 1, 1, this.visibleValue * 0.75f);
            this.imageBase.enabled = this.imageIcon.enabled = this.visibleValue > 0.01f; //for performance
        }

        //angle is in degree, based on -z axis
        public void Rotate(float angle) {
            this.transform.eulerAngles = new Vector3(0, 0, angle);
            this.imageIcon.transform.localEulerAngles = new Vector3(0, 0, -angle);
        }
    }
}
