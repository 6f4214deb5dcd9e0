/*
 * Lays children out left to right in rows, wrapping to a new row when the next child's preferred
 * width would pass the right padding, and reports the summed row heights as the group's preferred
 * height. CalculateLayout both positions children and sets _totalHeight, so
 * CalculateLayoutInputVertical runs it before reporting, SetLayoutVertical has nothing left to do,
 * and enable and resize rerun it.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteAlways]
public class CustomWrapGrid : LayoutGroup
{
    public float spacingX;
    public float spacingY;

    private float _containerWidth;
    private Vector2 _currentPos;
    private float _totalHeight;

    protected override void OnEnable()
    {
        base.OnEnable();
        CalculateLayout();
    }

public override void SetLayoutHorizontal() => CalculateLayout();
    public override void SetLayoutVertical() { /* 空实现 */ }

    public override void CalculateLayoutInputVertical()
    {
        CalculateLayout();
        float layoutHeight = _totalHeight;
        SetLayoutInputForAxis(layoutHeight, layoutHeight, 0, 1);
    }

    private void CalculateLayout()
    {
        _totalHeight = 0;

        // With no children _totalHeight stays 0, so the reported height leaves out the padding
        // too.
        if (rectChildren.Count == 0) return;

        _containerWidth = rectTransform.rect.width;
        _currentPos = new Vector2(padding.left, padding.top);
        float currentRowHeight = 0;

        foreach (RectTransform child in rectChildren)
        {
            if (!child.gameObject.activeSelf) continue;

            float childWidth = LayoutUtility.GetPreferredWidth(child);
            float childHeight = LayoutUtility.GetPreferredHeight(child);

            // 换行检查
            if (_currentPos.x + childWidth > _containerWidth - padding.right)
            {
                // Example: width 300, padding 10 each side, spacingX 5, three children 100 wide:
                // they start at x 10 and 115, then 220 + 100 > 290 sends the third to a new row.
                StartNewRow(ref _currentPos, ref currentRowHeight);
            }

            SetChildAlongAxis(child, 0, _currentPos.x, childWidth);
            SetChildAlongAxis(child, 1, _currentPos.y, childHeight);

            _currentPos.x += childWidth + spacingX;
            currentRowHeight = Mathf.Max(currentRowHeight, childHeight);
        }

        _totalHeight = _currentPos.y + currentRowHeight + padding.bottom;
    }

    private void StartNewRow(ref Vector2 pos, ref float rowHeight)
    {
        pos.x = padding.left;
        pos.y += rowHeight + spacingY;
        rowHeight = 0;
    }

    protected override void OnRectTransformDimensionsChange()
    {
        base.OnRectTransformDimensionsChange();
        CalculateLayout();
    }
}
