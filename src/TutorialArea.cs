/*
 * Shows a localised tutorial text when the player's bug or cow enters the trigger. By default the
 * text stays until the player leaves; with showOnlyOnce it appears only on the first entry, for
 * five seconds, and leaving does not hide it.
 */
using UnityEngine;

namespace BugAcademy
{
    public class TutorialArea : Area
    {
        public LocalizationManager.TextId textId;
        public bool showOnlyOnce;

        /// <summary>
        /// Set on the first show and never reset, so a once-only text does not return for this
        /// object's life.
        /// </summary>
        private bool showed;

        private const float showOnlyOnceDuration = 5;

        private void OnTriggerEnter(Collider other)
        {
            if (IsPlayable(other))
            {
                if (!showOnlyOnce)
                {
                    TutorialPanel.instance.Show(LocalizationManager.instance.GetText(textId), float.PositiveInfinity);
                }
                else if (!showed)
                {
                    TutorialPanel.instance.Show(LocalizationManager.instance.GetText(textId), showOnlyOnceDuration);
                    showed = true;
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (IsPlayable(other) && !showOnlyOnce)
            {
                TutorialPanel.instance.Hide();
            }
        }

        /// <summary>
        /// The main Bug, or a ThrowCow or PlayableCow with a player assigned, counts; any other
        /// collider is ignored.
        /// </summary>
        private bool IsPlayable(Collider other)
        {
            Bug bug = other.GetComponentInParent<Bug>();
            if (bug != null && bug.IsMainBug())
            {
                return true;
            }

            ThrowCow throwCow = other.GetComponentInParent<ThrowCow>();
            if (throwCow != null && throwCow.player != null)
            {
                return true;
            }

            PlayableCow playableCow = other.GetComponentInParent<PlayableCow>();
            if (playableCow != null && playableCow.player != null)
            {
                return true;
            }

            return false;
        }
    }
}
