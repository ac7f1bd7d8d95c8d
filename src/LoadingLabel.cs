/*
 * Sets its TMP_Text to the localized loading text once in Awake and does not update on language
 * changes.
 */
using UnityEngine;

namespace BugAcademy
{
    public class LoadingLabel : MyMonoBehaviour
    {
        public int funFactIndex;

        void Awake()
        {
            this.GetComponent<TMPro.TMP_Text>().text = LocalizationManager.instance.GetText(LocalizationManager.TextId.Menu_Loading);
        }
    }
}
