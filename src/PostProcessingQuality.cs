/*
 * Chooses a post-processing profile from a list indexed by Unity's current quality level, at Start
 * and again on each QualityChanged event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.PostProcessing;
using System.Collections.Generic;

namespace BugAcademy
{
    [RequireComponent(typeof(PostProcessingBehaviour))]
    public class PostProcessingQuality : MyMonoBehaviour 
    {
        PostProcessingBehaviour behavior;

        public List<PostProcessingProfile> profiles;

        private void Awake()
        {
            behavior = GetComponent<PostProcessingBehaviour>();
            EventManager.instance.StartListening(EventManager.EventId.QualityChanged, new UnityAction(OnQualityChanged));
        }

        private void Start()
        {
            if (behavior != null && profiles.Count > 0)
            {
                // The level is capped at the last entry, so three profiles and quality level 5
                // pick index 2; an empty list leaves the profile unchanged.
                behavior.profile = profiles[Mathf.Min(profiles.Count - 1, QualitySettings.GetQualityLevel())];
            }
        }

        private void OnDestroy()
        {
            EventManager.instance.StopListening(EventManager.EventId.QualityChanged, new UnityAction(OnQualityChanged));
        }

        void OnQualityChanged()
        {
            if (behavior != null && profiles.Count > 0)
            {
                behavior.profile = profiles[Mathf.Min(profiles.Count - 1, QualitySettings.GetQualityLevel())];
                // Disabling and re-enabling the behaviour makes Unity run its OnDisable and
                // OnEnable again after the profile swap.
                behavior.enabled = false;
                behavior.enabled = true;
            }
        }
    }
}
