/*
 * Makes a dragged panel that slides smoothly and snaps to evenly spaced slots. Dragging moves only
 * targetPos, clamped to the rectangle the content may occupy. FixedUpdate eases currentPos toward
 * that target, and Update copies currentPos to content.localPosition. When a drag ends, and in
 * MoveTo and JumpTo, each axis is snapped to one of rowCount or columnCount slots, and the chosen
 * index is kept in currentVerticalId or currentHorizontalId.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MyScrollView : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public bool horizontal = true;
    public bool vertical = true;
    public RectTransform content;
    public RectOffset padding;
    public int rowCount;
    public int columnCount;
    /// <summary>
    /// targetPos is where the content is heading; currentPos is where it is drawn this frame.
    /// </summary>
    Vector2 targetPos;
    Vector2 currentPos;

    public int currentHorizontalId;
    public int currentVerticalId;

    #region LifeCycle
    void Start()
    {
        // Starts with no motion: current and target both take the content's position pulled inside
        // the allowed area, and the slot indices are derived from that position.
        var area = contentArea;
        Vector2 currentPos = content.localPosition;
        if (!horizontal)
        {
            currentPos.x = content.localPosition.x;
        }
        if (!vertical)
        {
            currentPos.y = content.localPosition.y;
        }
        if (area.Contains(currentPos))
        {
            this.currentPos = targetPos = currentPos;
        }
        else
        {
            this.currentPos = targetPos = new Vector2(
                Mathf.Clamp(currentPos.x, area.xMin, area.xMax),
                Mathf.Clamp(currentPos.y, area.yMin, area.yMax));
        }

        if (rowCount > 1)
        {
            var unitHeight = (area.height - padding.bottom - padding.top) / (rowCount - 1);
            int y = Mathf.CeilToInt((targetPos.y - area.yMin - padding.bottom) / unitHeight);
            y = Mathf.Clamp(y, 0, rowCount - 1);
            currentVerticalId = y;
        }

        if (columnCount > 1)
        {
            var unitWidth = (area.width - padding.left - padding.right) / (columnCount - 1);
            int x = Mathf.CeilToInt((targetPos.x - area.xMin - padding.left) / unitWidth);
            x = Mathf.Clamp(x, 0, columnCount - 1);
            currentHorizontalId = x;
        }
    }
    /// <summary>
    /// The allowed rectangle, in the content's local space, is centred on this object and spans, on
    /// each axis, the difference between the content's size and this object's size.
    /// </summary>
    Rect contentArea
    {
        get
        {
            RectTransform selfRT = transform as RectTransform;
            Vector2 p1, p2;
            p1 = new Vector2(selfRT.sizeDelta.x / 2 - content.sizeDelta.x / 2, selfRT.sizeDelta.y / 2 - content.sizeDelta.y / 2);
            p2 = new Vector2(-selfRT.sizeDelta.x / 2 + content.sizeDelta.x / 2, -selfRT.sizeDelta.y / 2 + content.sizeDelta.y / 2);
            return new Rect(p1, p2 - p1);
        }
    }
    #endregion

    #region Touch
    public void OnBeginDrag(PointerEventData eventData)
    {

    }

    public void OnDrag(PointerEventData eventData)
    {
        // Deltas of one unit or less are ignored, and larger ones are multiplied by five before
        // clamping.
        if (eventData.delta.magnitude > 1)
        {
            var area = contentArea;
            Vector2 currentPos = content.localPosition + (Vector3)(eventData.delta * 5);
            if (!horizontal)
            {
                currentPos.x = content.localPosition.x;
            }
            if (!vertical)
            {
                currentPos.y = content.localPosition.y;
            }
            if (area.Contains(currentPos))
            {
                targetPos = currentPos;
            }
            else
            {
                targetPos = new Vector2(
                    Mathf.Clamp(currentPos.x, area.xMin, area.xMax),
                    Mathf.Clamp(currentPos.y, area.yMin, area.yMax));
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        var area = contentArea;
        if (rowCount > 1)
        {
            // Slots are spread evenly over the area height minus padding, and the target is
            // rounded up to a slot. For example, height 400, no padding and rowCount 5 give 100
            // per slot, so a target 130 above yMin rounds up to slot 2 and snaps to yMin plus 200.
            // The index is clamped to 0..rowCount - 1.
            var unitHeight = (area.height - padding.bottom - padding.top) / (rowCount - 1);//有几行，就均分几份
            int y = Mathf.CeilToInt((targetPos.y - area.yMin - padding.bottom) / unitHeight);
            y = Mathf.Clamp(y, 0, rowCount - 1);
            targetPos.y = area.yMin + padding.bottom + y * unitHeight;
            currentVerticalId = y;
        }
        else if (rowCount > 0)
        {
            // A single row leaves no slot to choose, so the content is centred and shifted by half
            // the padding difference.
            targetPos.y = area.center.y + (padding.bottom - padding.top) / 2f;
        }

        if (columnCount > 1)
        {
            var unitWidth = (area.width - padding.left - padding.right) / (columnCount - 1);
            int x = Mathf.CeilToInt((targetPos.x - area.xMin - padding.left) / unitWidth);
            x = Mathf.Clamp(x, 0, columnCount - 1);
            targetPos.x = area.xMin + padding.left + x * unitWidth;
            currentHorizontalId = x;
        }
        else if (columnCount > 0)
        {
            targetPos.x = area.center.x + (padding.left - padding.right) / 2f;
        }


    }
    #endregion

    #region Update
    void Update()
    {
        content.localPosition = currentPos;
    }

    void FixedUpdate()
    {
        // Each fixed step removes 10% of the remaining gap, so a 100-unit gap becomes 90 after one
        // step and about 35 after ten.
        currentPos = Vector3.Lerp(currentPos, targetPos, 0.1f);
    }
    #endregion

    #region Custom
    /// <summary>
    /// Sets only the target, so the content glides to slot id; v selects the vertical axis. Nothing
    /// happens on an axis with fewer than two slots.
    /// </summary>
    public void MoveTo(int id, bool v = false)
    {
        Rect area = contentArea;
        if (v)
        {
            if (rowCount > 1)
            {
                var unitHeight = (area.height - padding.bottom - padding.top) / (rowCount - 1);//有几行，就均分几份
                id = Mathf.Clamp(id, 0, rowCount - 1);
                targetPos.y = area.yMin + padding.bottom + id * unitHeight;
                currentVerticalId = id;
            }
        }
        else
        {
            if (columnCount > 1)
            {
                var unitWidth = (area.width - padding.left - padding.right) / (columnCount - 1);
                id = Mathf.Clamp(id, 0, columnCount - 1);
                targetPos.x = area.xMin + padding.left + id * unitWidth;
                currentHorizontalId = id;
            }
        }
    }

    /// <summary>
    /// Works like MoveTo but also sets currentPos, so the content lands on the slot at the next
    /// Update with no easing.
    /// </summary>
    public void JumpTo(int id, bool v = false)
    {
        Rect area = contentArea;
        if (v)
        {
            if (rowCount > 1)
            {
                var unitHeight = (area.height - padding.bottom - padding.top) / (rowCount - 1);//有几行，就均分几份
                id = Mathf.Clamp(id, 0, rowCount - 1);
                currentPos.y = targetPos.y = area.yMin + padding.bottom + id * unitHeight;
                currentVerticalId = id;
            }
        }
        else
        {
            if (columnCount > 1)
            {
                var unitWidth = (area.width - padding.left - padding.right) / (columnCount - 1);
                id = Mathf.Clamp(id, 0, columnCount - 1);
                currentPos.x = targetPos.x = area.xMin + padding.left + id * unitWidth;
                currentHorizontalId = id;
            }
        }
    }
    #endregion
}
