/*
 * Shows the localized version label with the application version on a second line, refreshing
 * whenever LanguageChanged fires; the listener added in Awake is removed in OnDestroy so a
 * destroyed text is not updated.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace BugAcademy
{
    [RequireComponent(typeof(TMP_Text))]
    public class VersionText : MyMonoBehaviour
    {
        private TMP_Text text;

        private void Awake()
        {
            text = GetComponent<TMP_Text>();
            EventManager.instance.StartListening(EventManager.EventId.LanguageChanged, UpdateText);
            UpdateText();
        }

        private void OnDestroy()
        {
            EventManager.instance.StopListening(EventManager.EventId.LanguageChanged, UpdateText);
        }

        private void UpdateText()
        {
            text.text = LocalizationManager.instance.GetText(LocalizationManager.TextId.Menu_Version) + "\n" + Application.version;
        }
    }
}
