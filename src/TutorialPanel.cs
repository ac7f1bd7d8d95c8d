/*
 * Global tutorial banner: Show sets the text and a countdown. Update ticks that countdown and
 * eases the panel between its hidden and shown position, scale and angle over half a second.
 */
using UnityEngine;

using TMPro;

namespace BugAcademy
{
    public class TutorialPanel : MyMonoBehaviour
    {

        public RectTransform rectTransform;
        public TMP_Text text;
        public float positionYShow;
        public float positionYHide;
        public float scaleShow;
        public float scaleHide;
        public float angleShow;
        public float angleHide;

        public static TutorialPanel instance { get; private set; }
        private bool show;
        private float positionVelocity;
        private float time;
        private float showTime;

        void Awake()
        {
            // The most recently awakened panel becomes the shared instance.
            instance = this;
        }

        void Update()
        {
            // The default showTime is infinite, and subtracting from infinity leaves it infinite,
            // so the panel stays up until Hide.
            if (showTime > 0f)
            {
                showTime -= Time.deltaTime;
            }
			else
            {
                show = false;
            }

            // Time runs forward or back between 0 and 0.5 s, so a reversal mid-animation continues
            // from the current pose.
            time = Mathf.Clamp(time + Time.deltaTime * (show ? 1 : -1), 0f, 0.5f);

            float blend = Helper.EaseSineOut(time / 0.5f);

            // Only the y position animates; x keeps its layout value.
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, positionYHide + (positionYShow - positionYHide) * blend);
            rectTransform.localScale = Vector3.one * (scaleHide + (scaleShow - scaleHide) * blend);
            rectTransform.localEulerAngles = new Vector3(0f, 0f, angleHide + (angleShow - angleHide) * blend);
        }

        public void Show(string text, float showTime = float.PositiveInfinity)
        {
            this.text.SetText(text);
            show = true;
            this.showTime = showTime;
        }

        public void Hide()
        {
            show = false;
        }

        /// <summary>
        /// Reports the requested state, not the animation, which may still be moving.
        /// </summary>
        public bool visible { get { return show; } }

    }
}
