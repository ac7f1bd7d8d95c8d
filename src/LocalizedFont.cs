/*
 * Swaps the TMP_Text font to chineseFont while the language is Chinese and to defaultFont
 * otherwise, on Start and on every language change.
 */
using UnityEngine;
using TMPro;

namespace BugAcademy
{
    public class LocalizedFont : MonoBehaviour
    {
        protected TMP_Text text;
        public TMP_FontAsset defaultFont;
        public TMP_FontAsset chineseFont;

        void Awake()
        {
            this.text = this.GetComponent<TMP_Text>();
            // Subscribes in Awake; the first font is applied in Start.
            EventManager.instance.StartListening(EventManager.EventId.LanguageChanged, this.UpdateFont);
        }

        void Start()
        {
            this.UpdateFont();
        }

        public virtual void UpdateFont()
        {
            // Only Chinese picks chineseFont; every other language gets defaultFont.
            switch (LocalizationManager.instance.language)
            {
                case LocalizationManager.Language.Chinese:
                    this.text.font = this.chineseFont;
                    break;
                default:
                    this.text.font = this.defaultFont;
                    break;
            }
        }

        void OnDestroy()
        {
            EventManager.instance.StopListening(EventManager.EventId.LanguageChanged, this.UpdateFont);
        }
    }
}
