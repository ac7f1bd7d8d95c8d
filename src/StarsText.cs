/*
 * Shows the player's total collected stars from GameProgress in a text component.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace BugAcademy
{
    [RequireComponent(typeof(TMP_Text))]
    public class StarsText : MyMonoBehaviour 
    {
        public LevelScene.LevelID levelId;
        public int starsCount;
        private TMP_Text text;

        void Awake()
        {
            text = GetComponent<TMP_Text>();
            // Refreshed on every GameProgressChanged event and once here. OnDestroy unsubscribes
            // with a new delegate that compares equal because it wraps the same method on the same
            // instance.
            EventManager.instance.StartListening(EventManager.EventId.GameProgressChanged, new UnityAction(UpdateStars));
            UpdateStars();
        }

        private void OnDestroy()
        {
            EventManager.instance.StopListening(EventManager.EventId.GameProgressChanged, new UnityAction(UpdateStars));
        }

        void UpdateStars()
        {
            text.text = GameProgress.Instance.stars.ToString();
        }
    }
}
