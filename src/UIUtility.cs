/*
 * Refreshes layout bottom-up under a RectTransform, children first, so a parent's LayoutGroup and
 * ContentSizeFitter work from sizes that are already updated.
 */
using UnityEngine;
using UnityEngine.UI;

public static class UIUtility
{
    public static void RefreshContentFitter(RectTransform transform)
    {
        // A null or locally inactive (activeSelf false) object is skipped together with its whole
        // subtree.
        if (transform == null || !transform.gameObject.activeSelf)
        {
            return;
        }
        foreach (RectTransform child in transform)
        {
            RefreshContentFitter(child);
        }
        LayoutGroup layoutGroup = transform.GetComponent<LayoutGroup>();
        ContentSizeFitter contentFitter = transform.GetComponent<ContentSizeFitter>();
        if (layoutGroup != null)
        {
            layoutGroup.SetLayoutHorizontal();
            layoutGroup.SetLayoutVertical();
        }
        if (contentFitter != null)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(transform);
        }
    }
}
