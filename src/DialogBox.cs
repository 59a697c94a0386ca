/*
 * Fungus SayDialog subclass that places a speech box in world space, keeps it inside the screen
 * margins and shows a pointer toward the speaker. The first instance to wake becomes the static
 * mainDialogBox and persists across scenes. Callers set a position, then call UpdatePosition,
 * which rebuilds the layout so the expander rect fits the text before clamping it against the
 * screen edges. While LockPosition is true, Update reapplies the stored position every frame and,
 * if clamping was requested, repeats the rebuild, the clamping, the rounding and the pointer
 * check.
 */
using System;
using DG.Tweening;
using Fungus;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using com.alvaren.asftu;

public class DialogBox : SayDialog
{
    /// <summary>
    /// Margins in a 480 by 270 reference resolution, scaled to the real screen by
    /// ScaledMinDistanceX and ScaledMinDistanceY.
    /// </summary>
    private const float MIN_DISTANCE_FROM_EDGE_X = 10f;
    private const float MIN_DISTANCE_FROM_EDGE_Y = 35f;
    public static DialogBox mainDialogBox;

    public RectTransform pointer;
    public RectTransform dialogPanel;
    public RectTransform expander;
    [SerializeField] private Image pointerColor;
    [SerializeField] private Image box;
    private bool pointerShouldbeVisible = true;

    private bool lockPosition = false;
    /// <summary>
    /// Remembered from the last UpdatePosition call so Update knows whether to keep clamping.
    /// </summary>
    private bool clampPosition = false;
    /// <summary>
    /// Last position set through SetWorldPosition; Update snaps back to it while locked.
    /// </summary>
    private Vector2 position;
    private float containerAlpha = 1;

    public bool LockPosition { get { return lockPosition; } set { lockPosition = value; } }

    public CanvasGroup container;
    private Canvas canvas;

    protected override void Awake()
    {
        // Later instances keep running but never replace the static reference or get
        // DontDestroyOnLoad.
        if (mainDialogBox == null)
        {
            mainDialogBox = this;
            DontDestroyOnLoad(this.gameObject);
        }

        canvas = GetComponent<Canvas>();
        base.Awake();
    }

    public void Say(string characterName, string text, bool clearPrevious, bool waitForInput, bool fadeWhenDone, bool stopVoiceover, bool waitForVO, AudioClip voiceOverClip, Action onComplete)
    {
        nameText.text = characterName;

        StartCoroutine(DoSay(text, clearPrevious, waitForInput, fadeWhenDone, stopVoiceover, waitForVO, voiceOverClip, onComplete));
    }

    /// <summary>
    /// Writes the text with no name and without waiting for input; the box stays until hidden.
    /// </summary>
    public void Say(string text)
    {
        Say("", text, true, false, false, true, false, null, null);
    }

    public void SetWorldPosition(Vector2 pos)
    {
        position = transform.position = pos;
    }

    public void SetCamPosition(Vector2 pos)
    {
        if (canvas.renderMode == RenderMode.WorldSpace)
        {
            // World-space canvas: pos is an offset from the camera's x and y, and the result is
            // also stored for locking.
            Vector2 cameraPos = new Vector2(AsftuMainCamera.Instance.transform.position.x, AsftuMainCamera.Instance.transform.position.y);
            SetWorldPosition(cameraPos + pos);
        }
        else
        {
            // Other render modes: pos is treated as local to the camera transform and projected to
            // screen pixels. The result moves only the container, leaving the stored position
            // unchanged.
            Vector3 worldPos = Camera.main.transform.TransformPoint(pos);
            Vector2 popupPos = Camera.main.WorldToScreenPoint(worldPos);

            container.transform.position = popupPos;
        }
    }

    public void SetPointer(float xPos)
    {
        Vector3 newPointerPos = pointer.position;
        newPointerPos.x = xPos;
        pointer.position = newPointerPos;
    }

    public void SetColor(Color color)
    {
        nameText.color = color;
        box.color = color;
        pointerColor.color = color;
    }

    public void UpdatePosition(bool clamp = true)
    {
        if (canvas.renderMode == RenderMode.WorldSpace)
        {
            // The panel's x and the parent's local offset are reset first, so shifts from earlier
            // clamps do not accumulate.
            Vector2 pos = dialogPanel.transform.localPosition;
            pos.x = 0;
            dialogPanel.transform.localPosition = pos;

            Vector2 panelPos = dialogPanel.transform.parent.localPosition;
            panelPos.x = 0;
            panelPos.y = 0;
            dialogPanel.transform.parent.localPosition = panelPos;

            LayoutRebuilder.MarkLayoutForRebuild(dialogPanel);

            // Forced rebuilds make the expander rect reflect the new text size before the clamps
            // read it.
            foreach (RectTransform rect in transform.GetComponentsInChildren<RectTransform>())
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
            }
            LayoutRebuilder.ForceRebuildLayoutImmediate(dialogPanel);

            Canvas.ForceUpdateCanvases();

            clampPosition = clamp;

            if (clamp)
            {
                // If the box is wider than the allowed span, the last clamp to run wins: the left
                // clamp here, the right clamp in Update.
                ClampPositionRight();
                ClampPositionLeft();
                ClampPositionTop();
            }
        }
    }

    void ClampPositionRight()
    {
        // World x of the right limit; a negative difference is the overshoot, e.g. a limit of 5.0
        // and a box edge at 5.4 give -0.4, which moves the panel 0.4 to the left.
        Vector3 minPos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width - ScaledMinDistanceX, 0, 0));

        Vector3 expanderMax = dialogPanel.TransformPoint(expander.rect.max);

        float xPos = minPos.x - expanderMax.x;

        if (xPos < 0)
        {
            Vector2 pos = dialogPanel.transform.position;
            pos.x += xPos;
            dialogPanel.transform.position = pos;
        }
    }

    void ClampPositionLeft()
    {
        Vector3 maxPos = Camera.main.ScreenToWorldPoint(new Vector3(ScaledMinDistanceX, 0, 0));

        Vector3 expanderMin = dialogPanel.TransformPoint(expander.rect.min);

        float xPos = expanderMin.x - maxPos.x;

        if (xPos < 0)
        {
            Vector2 pos = dialogPanel.transform.position;
            pos.x -= xPos;
            dialogPanel.transform.position = pos;
        }
    }

    void ClampPositionTop()
    {
        Vector3 maxPos = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height - ScaledMinDistanceY, 0));

        Vector3 expanderMax = dialogPanel.TransformPoint(expander.rect.max);

        float yPos = maxPos.y - expanderMax.y;

        if (yPos < 0)
        {
            // Unlike the side clamps, this moves the panel's parent, shifting it down by the
            // overshoot.
            Vector2 pos = dialogPanel.transform.parent.position;
            pos.y += yPos;
            dialogPanel.transform.parent.position = pos;
        }
    }

    float ScaledMinDistanceX
    {
        get
        {
            // Screen.width / Screen.height is integer division, so the bar term is nonzero only
            // when the width is at least twice the height. E.g. 2560x1080 gives a bar of (2560 -
            // 1920) / 2 = 320 and a margin of 53.3 + 320 pixels, while 1920x1080 gives 40.
            float barWidth = Screen.width / Screen.height > 1 ? (Screen.width - (16 * Screen.height / 9)) / 2 : 0;
            return ((MIN_DISTANCE_FROM_EDGE_X * Screen.width) / 480f) + barWidth;
        }
    }

    float ScaledMinDistanceY { get { return (MIN_DISTANCE_FROM_EDGE_Y * Screen.height) / 270f; } }

    /// <summary>
    /// Snaps y to steps of 0.1 and x to steps of 0.03; e.g.
    /// x 0.50 gives 50 % 3 = 2, which rounds up to 51, so 0.51.
    /// </summary>
    void RoundPosition()
    {
        Vector3 pos = transform.position;

        pos.y = Mathf.Round(pos.y * 10f) / 10f;

        float x = pos.x;
        x *= 100;
        // C# % keeps the sign of x, so a negative remainder always takes the first branch; e.g.
        // -0.50 gives -2 and becomes -0.48.
        float remainder = x % 3;

        if (remainder < 1.5f)
        {
            x -= remainder;
        }
        else
        {
            x = x - remainder + 3;
        }

        pos.x = x / 100;

        transform.position = pos;
    }

    public void UpdatePointerVisibility(bool visible = true)
    {
        pointerShouldbeVisible = visible;
    }

    public void AnimateIn()
    {
        // Killing tweens on the panel first lets a repeated call restart the pop from zero instead
        // of overlapping the previous one.
        DG.Tweening.DOTween.Kill(dialogPanel);
        dialogPanel.transform.localScale = Vector3.zero;
        // SetUpdate(true) runs the tween on unscaled time, so the pop still plays when
        // Time.timeScale is 0.
        DG.Tweening.ShortcutExtensions.DOScale(dialogPanel.transform, Vector3.one, 0.25f).SetEase(DG.Tweening.Ease.OutBack).SetUpdate(true);
    }

    public void SetVisibility(bool visible)
    {
        container.gameObject.SetActive(visible);
    }

    public void SetAlpha(float value)
    {
        containerAlpha = value;
    }

    protected override void UpdateAlpha()
    {
        base.UpdateAlpha();
        // Multiplies whatever the base computed; e.g. a base of 0.8 and SetAlpha(0.5) give 0.4.
        GetCanvasGroup().alpha *= containerAlpha;
    }

    public void Update()
    {
        pointer.gameObject.SetActive(pointerShouldbeVisible);

        if (lockPosition)
        {
            transform.position = position;

            if (clampPosition)
            {
                Vector2 pos = dialogPanel.transform.localPosition;
                pos.x = 0;
                dialogPanel.transform.localPosition = pos;

                Vector2 panelPos = dialogPanel.transform.parent.localPosition;
                panelPos.x = 0;
                panelPos.y = 0;
                dialogPanel.transform.parent.localPosition = panelPos;

                LayoutRebuilder.MarkLayoutForRebuild(dialogPanel);

                foreach (RectTransform rect in transform.GetComponentsInChildren<RectTransform>())
                {
                    LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
                }

                Canvas.ForceUpdateCanvases();

                ClampPositionLeft();
                ClampPositionRight();
                ClampPositionTop();
                RoundPosition();

                float pointerXPos = pointer.transform.position.x;
                float expanderMinXPos = dialogPanel.TransformPoint(expander.rect.min).x;
                float expanderMaxXPos = dialogPanel.TransformPoint(expander.rect.max).x;

                // Hides the pointer within 0.135 world units of either box edge; e.g. a box from
                // 1.0 to 3.0 hides it left of 1.135 or right of 2.865.
                if (pointerXPos < expanderMinXPos + 0.135f || pointerXPos > expanderMaxXPos - 0.135f)
                {
                    pointer.gameObject.SetActive(false);
                }
            }
        }
    }
}
