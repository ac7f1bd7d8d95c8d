/*
 * Keeps the selected UI element inside the visible part of a ScrollRect by moving the scroll
 * position whenever the selection updates. It compares the selected object's top and bottom edges
 * with the viewport's edges, both in the content's local space. If the item sticks out past either
 * edge, it computes a scroll target that shows the item plus a margin of 30% of its height. It
 * then writes that target back as a clamped vertical normalized position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace BugAcademy
{
    public class AutoScrollRect : MonoBehaviour, IUpdateSelectedHandler
    {
        public ScrollRect sr;
        /// <summary>
        /// Fraction of the selected item's height left as a gap between the item and the viewport
        /// edge after scrolling; for a 100-unit item this is 30 units.
        /// </summary>
        private const float SCROLL_MARGIN = 0.3f;

        public void OnUpdateSelected(BaseEventData eventData)
        {
            Debug.Log("update");

            float contentHeight = sr.content.rect.height;
            float viewportHeight = sr.viewport.rect.height;

            // The selected object's localPosition.y is treated as its centre in the same space as
            // the content, so the item's half height is added or subtracted to get its edges.
            float selectedObjectCenter = eventData.selectedObject.transform.localPosition.y;
            float selectedObjectTop = selectedObjectCenter + eventData.selectedObject.GetComponent<RectTransform>().rect.height / 2;
            float selectedObjectBottom = selectedObjectCenter - eventData.selectedObject.GetComponent<RectTransform>().rect.height / 2;

            // Turns the normalized scroll into the viewport's lower edge in content space; with
            // content 1000 and viewport 400, a normalized y of 1 gives (600 * 1) - 1000 = -400, so
            // the visible span runs from 0 down to -400.
            float viewportCenter = (contentHeight - viewportHeight) * sr.normalizedPosition.y - contentHeight;
            float viewportTop = viewportCenter + viewportHeight;

            float scrollTo;

            // Only one edge is corrected per call; an item already fully inside the span returns
            // early, leaving the scroll position untouched.
            if (selectedObjectTop > viewportTop)
                scrollTo = selectedObjectTop - viewportHeight + eventData.selectedObject.GetComponent<RectTransform>().rect.height * SCROLL_MARGIN;
            else if (selectedObjectBottom < viewportCenter)
                scrollTo = selectedObjectBottom - eventData.selectedObject.GetComponent<RectTransform>().rect.height * SCROLL_MARGIN;
            else
                return;

            float scrollToNormalized = (scrollTo + contentHeight) / (contentHeight - viewportHeight);

            sr.normalizedPosition = new Vector2(0, Mathf.Clamp01(scrollToNormalized));
        }
    }
}
