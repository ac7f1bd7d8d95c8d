/*
 * Drives one level of a menu: at start it gives keyboard or gamepad focus to its first usable
 * child, and its button methods forward to delegates set by whoever created the panel. A submenu
 * is instantiated as a child while this panel's own content is hidden. When the submenu closes,
 * the content comes back and selectedItem is reselected. A reset request from a submenu is passed
 * on through this panel's own onReset, so nested submenus reach the outermost handler. GetFullGame
 * opens the store page through SteamManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BugAcademy
{
    public class MenuPanel : MyMonoBehaviour
    {

        public delegate void MenuPanelDelegate();
        public MenuPanelDelegate onClosed;
        public MenuPanelDelegate onRestart;
        public MenuPanelDelegate onExit;
        public MenuPanelDelegate onContinue;
        public MenuPanelDelegate onReset;

        public GameObject content;
        [HideInInspector] public GameObject selectedItem;

        void Start()
        {
            if (content != null)
            {
                foreach (Transform t in content.transform)
                {
                    if (t.gameObject.activeSelf && t.GetComponent<Selectable>() != null)
                    {
                        Selectable sel = t.GetComponent<Selectable>();
                        if (sel != null && sel.navigation.mode != Navigation.Mode.None)
                        {
                            // Only the first active child whose Selectable takes part in
                            // navigation gets focus; the break leaves later children unselected.
                            EventSystem.current.SetSelectedGameObject(t.gameObject);
                            break;
                        }
                    }
                }
            }
        }

        public void AddSubmenuPanel(MenuPanel submenuPanelPrefab)
        {
            // Hidden so that only the submenu's buttons are shown and navigable until
            // onSubmenuPanelClosed reactivates this content.
            content.gameObject.SetActive(false);

            MenuPanel submenu = Instantiate(submenuPanelPrefab, transform);
            submenu.onClosed = onSubmenuPanelClosed;
            // A reset chosen in the submenu runs this panel's ResetGame, which calls this panel's
            // onReset in turn.
            submenu.onReset = ResetGame;
        }

        public void ClosePanel()
        {
            // Unity defers Destroy until the end of the frame, so onClosed still runs after this
            // call.
            Destroy(gameObject);
            if (onClosed != null) onClosed();
        }

        public void ResetGame()
        {
            if (onReset != null) onReset();
        }

        public void Restart()
        {
            if (onRestart != null) onRestart();
        }

        public void Exit()
        {
            if (onExit != null) onExit();
        }

        public void Continue()
        {
            if (onContinue != null) onContinue();
        }

		public void GetFullGame()
		{
			SteamManager.OpenFullVersionStorePage();
		}

		private void onSubmenuPanelClosed()
        {
            content.gameObject.SetActive(true);
            // selectedItem is set from outside the inspector; if it was never assigned, no item is
            // selected after returning.
            EventSystem.current.SetSelectedGameObject(selectedItem);
        }

    }
}
