/*
 * Sets a TMP_Text to the localized text for textId on Start and again on every language change.
 * UpdateTexts is virtual so subclasses can build their own text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

namespace BugAcademy
{
    public class LocalizedText : MonoBehaviour
    {
        protected TMP_Text text;
        public LocalizationManager.TextId textId;

        void Awake()
        {
            this.text = this.GetComponent<TMP_Text>();
            // Subscribed in Awake and removed in OnDestroy; the first update waits until Start.
            EventManager.instance.StartListening(EventManager.EventId.LanguageChanged, this.UpdateTexts);
        }

        void Start()
        {
            this.UpdateTexts();
        }

        public virtual void UpdateTexts()
        {
            // Passes the current text along with textId to GetText and shows whatever it returns.
            text.text = LocalizationManager.instance.GetText(textId, text.text);
        }

        void OnDestroy()
        {
            EventManager.instance.StopListening(EventManager.EventId.LanguageChanged, this.UpdateTexts);
        }
    }
}
