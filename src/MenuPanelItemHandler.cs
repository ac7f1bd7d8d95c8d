/*
 * Forwards UI select and cancel events from a menu item to its parent MenuPanel, either recording
 * the item as selected or closing the panel, each only when its own flag is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BugAcademy {
    public class MenuPanelItemHandler : MyMonoBehaviour, ISelectHandler, ICancelHandler {

        MenuPanel menuPanel;

        public bool select = true;
        public bool cancel = true;

        public void Awake() {
            // Looked up once; if no ancestor has a MenuPanel, both handlers do nothing.
            this.menuPanel = GetComponentInParent<MenuPanel>();
        }

        public void OnSelect(BaseEventData eventData) {
            if(this.menuPanel != null && this.select) {
                this.menuPanel.selectedItem = this.gameObject;
            }
        }

        public void OnCancel(BaseEventData eventData) {
            if(this.menuPanel != null && this.cancel) {
                this.menuPanel.ClosePanel();
            }
        }

    }
}
