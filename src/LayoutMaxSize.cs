/*
 * LayoutElement that caps its preferred size at maxHeight and maxWidth, where -1 means no cap.
 * Whenever layout input is computed, the RectTransform changes size or inspector values change,
 * UpdateMaxSizes sets the preferred size to the cap once the current size exceeds it. It drops the
 * preferred size back to -1 once the children's combined extent fits below it again.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class LayoutMaxSize : LayoutElement
{
    /// <summary>
    /// -1 disables the cap on that axis; the same -1 serves as the unset value of preferredHeight
    /// and preferredWidth.
    /// </summary>
    public float maxHeight = -1;
    public float maxWidth = -1;

    public override void CalculateLayoutInputHorizontal()
    {
        base.CalculateLayoutInputHorizontal();
        UpdateMaxSizes();
    }

    public override void CalculateLayoutInputVertical()
    {
        base.CalculateLayoutInputVertical();
        UpdateMaxSizes();
    }

    protected override void OnRectTransformDimensionsChange()
    {
        base.OnRectTransformDimensionsChange();
        UpdateMaxSizes();
    }

    protected void OnValidate()
    {
        UpdateMaxSizes();
    }

    /// <summary>
    /// Each axis switches between two states, unset (-1) and capped. Example with maxHeight 200:
    /// preferredHeight -1 and sizeDelta.y 250 sets preferredHeight to 200; if the children later
    /// span only 150, RoundToInt(200) &gt; 150 resets it to -1 so the element can shrink back.
    /// </summary>
    void UpdateMaxSizes()
    {
        if (this.maxHeight != -1)
        {
            // The cap is applied only when the current height exceeds it; at or below the cap
            // nothing changes.
            if (this.preferredHeight == -1 && this.maxHeight < GetComponent<RectTransform>().sizeDelta.y)
            {
                this.preferredHeight = maxHeight;
            }
            else if (this.preferredHeight != -1)
            {
                // Without children the cap stays in place, since there is nothing to measure.
                if (this.transform.childCount > 0)
                {
                    bool first = true;
                    float maximum = 0;
                    float minimum = 0;
                    for (int i = 0; i < this.transform.childCount; i++)
                    {
                        RectTransform rectTransform = this.transform.GetChild(i).GetComponent<RectTransform>();
                        if (rectTransform != null)
                        {
                            Vector3 position = rectTransform.localPosition;
                            Vector2 size = rectTransform.sizeDelta;
                            Vector2 pivot = rectTransform.pivot;
                            if (first)
                            {
                                // A child's top edge is y plus the part of its height above the
                                // pivot, and its bottom edge is y minus the part below: a child at
                                // y 10, height 40, pivot 0.5 spans -10 to 30.
                                maximum = position.y + size.y * (1 - pivot.y);
                                minimum = position.y - size.y * pivot.y;
                                first = false;
                            }
                            else
                            {
                                maximum = Mathf.Max(maximum, position.y + size.y * (1 - pivot.y));
                                minimum = Mathf.Min(minimum, position.y - size.y * pivot.y);
                            }
                        }
                    }

                    // No child has a RectTransform, so the extent is unknown; returning here also
                    // skips the width pass below.
                    if (first)
                    {
                        return;
                    }

                    // Total span of all children; both sides are rounded so sub-pixel differences
                    // do not flip the state.
                    int neededHeight = Mathf.RoundToInt(Mathf.Abs(maximum - minimum));
                    if (Mathf.RoundToInt(this.preferredHeight) > neededHeight)
                    {
                        this.preferredHeight = -1;
                    }
                }
            }
        }

        // Width follows the same logic as height, using x coordinates.
        if (this.maxWidth != -1)
        {
            if (this.preferredWidth == -1 && this.maxWidth < GetComponent<RectTransform>().sizeDelta.x)
            {
                this.preferredWidth = maxWidth;
            }
            else if (this.preferredWidth != -1)
            {
                if (this.transform.childCount > 0)
                {
                    bool first = true;
                    float maximum = 0;
                    float minimum = 0;
                    for (int i = 0; i < this.transform.childCount; i++)
                    {
                        RectTransform rectTransform = this.transform.GetChild(i).GetComponent<RectTransform>();
                        if (rectTransform != null)
                        {
                            Vector3 position = rectTransform.localPosition;
                            Vector2 size = rectTransform.sizeDelta;
                            Vector2 pivot = rectTransform.pivot;
                            if (first)
                            {
                                maximum = position.x + size.x * (1 - pivot.x);
                                minimum = position.x - size.x * pivot.x;
                                first = false;
                            }
                            else
                            {
                                maximum = Mathf.Max(maximum, position.x + size.x * (1 - pivot.x));
                                minimum = Mathf.Min(minimum, position.x - size.x * pivot.x);
                            }
                        }
                    }

                    // Returning here ends the method; height was already handled above.
                    if (first)
                    {
                        return;
                    }

                    int neededWidth = Mathf.RoundToInt(Mathf.Abs(maximum - minimum));
                    if (Mathf.RoundToInt(this.preferredWidth) > neededWidth)
                    {
                        this.preferredWidth = -1;
                    }
                }
            }
        }
    }
}
