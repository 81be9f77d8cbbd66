/*
 * Scrolls a ScrollRect whose content is laid out by a GridLayoutGroup so that one item sits near
 * the middle of the viewport. CenterOn finds the item's place among the active children and turns
 * it into a row or column. From the cell size and spacing it works out a pixel offset, then
 * converts that offset into the normalized scroll position, clamped to the ends of the list.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.Util
{
    public static class ScrollRectExtension
    {
        /// <summary>
        /// Scrolls the list so that target, an item of grid, is in the middle of the view, as far
        /// as the list goes.
        /// </summary>
        public static void CenterOn(this ScrollRect scrollRect, Transform target, GridLayoutGroup grid)
        {
            RectTransform content = scrollRect.content;
            // Falls back to the ScrollRect's own rect when no viewport is set; with no content
            // nothing moves.
            RectTransform view = scrollRect.viewport != null ? scrollRect.viewport : scrollRect.transform as RectTransform;
            if (content == null || view == null)
            {
                return;
            }

            // Counts only the active children before target, since inactive ones take no grid
            // cell. If target is not a child at all, index ends as the number of active children.
            int index = 0;
            foreach (Transform child in grid.transform)
            {
                if (child == target)
                {
                    break;
                }
                if (child.gameObject.activeSelf)
                {
                    index++;
                }
            }

            Vector2 step = grid.cellSize + grid.spacing;
            // The vertical case is checked first, so a rect that scrolls both ways is only
            // centered vertically.
            if (scrollRect.vertical)
            {
                // Works out how many columns fit the content width. For example, width 500, cell
                // 100 and spacing 10 give (500 + 10) / 110 = 4.6, so 4 columns. Index 9 is then in
                // row 2, with offset 2 × 110 + 50 = 270.
                int columns = Mathf.Max(1, Mathf.FloorToInt((content.rect.width + grid.spacing.x) / step.x));
                float offset = (index / columns) * step.y + grid.cellSize.y / 2f;
                float scrollable = content.rect.height - view.rect.height;
                // When the content fits inside the view there is nothing to scroll, and the
                // position is left as it is.
                if (scrollable > 0f)
                {
                    // A normalized position of 1 is the top. With view height 300 and content
                    // height 1000, scrollable is 700, and offset 270 gives 1 - (270 - 150) / 700 ≈
                    // 0.83.
                    scrollRect.verticalNormalizedPosition = 1f - Mathf.Clamp01((offset - view.rect.height / 2f) / scrollable);
                }
            }
            else if (scrollRect.horizontal)
            {
                int rows = Mathf.Max(1, Mathf.FloorToInt((content.rect.height + grid.spacing.y) / step.y));
                float offset = (index / rows) * step.x + grid.cellSize.x / 2f;
                float scrollable = content.rect.width - view.rect.width;
                if (scrollable > 0f)
                {
                    scrollRect.horizontalNormalizedPosition = Mathf.Clamp01((offset - view.rect.width / 2f) / scrollable);
                }
            }
        }
    }
}
