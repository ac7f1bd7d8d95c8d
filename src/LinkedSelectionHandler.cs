/*
 * Passes select and deselect events on to every listed Selectable, so several controls show the
 * selected state together; null entries are skipped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace BugAcademy
{
    public class LinkedSelectionHandler : MyMonoBehaviour, ISelectHandler, IDeselectHandler
    {
        public List<Selectable> selectables;

        public void OnSelect(BaseEventData eventData)
        {
            // The same event data is handed to each target in list order.
            foreach (var selectable in this.selectables)
            {
                if (selectable != null)
                    selectable.OnSelect(eventData);
            }
        }

        public void OnDeselect(BaseEventData eventData)
        {
            foreach (var selectable in this.selectables)
            {
                if (selectable != null)
                    selectable.OnDeselect(eventData);
            }
        }
    }
}
