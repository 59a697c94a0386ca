/*
 * Timing-bar minigame where randomly placed safe areas sit on a bar and a cursor sweeps back and
 * forth. Each confirm press must land inside an area. A hit removes that area, clearing all of
 * them succeeds, and a miss fails. An area that shrinks to nothing also fails. Areas are kept as
 * fractions of bar width and turned into pixels by DrawBars every frame. While the result icon
 * shows, area movement and input both stop, so one press or failure is handled once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using com.alvaren.asftu;
using DG.Tweening;

public class MinigameTimingBarBase : Minigame
{
    /// <summary>
    /// Hidden template; every area is a clone of it under the same parent.
    /// </summary>
    [UnityEngine.SerializeField]
    protected Image safeArea;
    protected float safeAreaStart;
    protected float safeAreaEnd;
    public Image cursor;
    public Image mainBar;
    public AnimationCurve speedCurve;

    private const float BAR_PADDING_PERCENTAGE = 0.025f;

    private float barReductionSpeed;
    private float barMovingSpeed;

    public float[] safeAreaPercentages;
    protected List<BarArea> safeAreas = new List<BarArea>();
    /// <summary>
    /// Hit tolerance in pixels on each side of an area, turned into a fraction in CheckInput.
    /// </summary>
    private float safeAreaOffset = 2f;

    [SerializeField]
    protected Image resultIcon;
    [SerializeField]
    protected Sprite spriteResulSuccess, spriteResulFail;

    private State state;
    public enum State
    {
        WaitingForInput,
        ResultAnimation
    }

    /// <summary>
    /// Usable bar width in pixels; every fraction is multiplied by it, and the cursor sweeps up to
    /// it.
    /// </summary>
    private float GetMainBarSizeDeltaX()
    {
        return mainBar.rectTransform.sizeDelta.x - 4;
    }

    protected override void StartMinigameOverride()
    {
        InitBars(safeAreaPercentages);

        // Each child canvas gets a component assigning it to the UI camera.
        foreach(Canvas c in this.GetComponentsInChildren<Canvas>())
        {
            c.gameObject.AddComponent<SetCanvasToCamera>().CameraType = AsftuMainCamera.CameraType.UI;
        }
    }

    protected void InitBars(float[] safeAreaPercentages)
    {
        resultIcon.gameObject.SetActive(false);

        // Clones from an earlier start are destroyed before new ones are laid out.
        foreach (BarArea area in safeAreas)
        {
            Destroy(area.image.gameObject);
        }
        safeArea.gameObject.SetActive(false);

        safeAreas = new List<BarArea>();

        System.Random rnd = new System.Random();
        // OrderBy with ToArray builds a new shuffled array, so the field passed in keeps its
        // order.
        safeAreaPercentages = safeAreaPercentages.OrderBy(x => rnd.Next()).ToArray();

        float total = 0f;
        float maxSize = 1f;
        for (int i = 0; i < safeAreaPercentages.Length; i++)
        {
            // Each size gets 0.025 padding and total becomes their sum; the padded sizes need to
            // fit in 1 for the ranges below to stay ordered.
            safeAreaPercentages[i] += BAR_PADDING_PERCENTAGE;
            total += safeAreaPercentages[i];
        }

        float lastPercentage = 0f;
        for (int i = 0; i < safeAreaPercentages.Length; i++)
        {
            float size = safeAreaPercentages[i];
            // Total now holds only the areas still to place, so each start leaves room for them.
            // For example, sizes 0.2 and 0.1 pad to 0.225 and 0.125. The first start falls in 0 to
            // 0.65, say 0.4, which becomes 0.4125 with width 0.2. The second then falls in 0.6375
            // to 0.875.
            total -= size;
            BarArea area = new BarArea();
            area.image = Instantiate(safeArea, safeArea.transform.parent);
            area.image.gameObject.SetActive(true);
            area.start = Random.Range(lastPercentage, maxSize - (total + size));
            area.start += BAR_PADDING_PERCENTAGE * .5f;
            area.percentage = size - BAR_PADDING_PERCENTAGE;
            lastPercentage = area.start + size;
            // Each area slides at barMovingSpeed in a random direction; the speed is read here, so
            // SetBarMovingSpeed must be called before the areas are built.
            area.speed = Random.value < .5f ? barMovingSpeed : -barMovingSpeed;
            safeAreas.Add(area);

        }

        cursor.rectTransform.DOKill();
        cursor.rectTransform.anchoredPosition = new Vector2(2f, 0f);

        // The cursor runs from x 2 to the usable width in 1 s and back, forever, from a random
        // phase. Moving it to the last sibling draws it above the clones.
        cursor.rectTransform.DOAnchorPosX(GetMainBarSizeDeltaX(), 1f).SetEase(speedCurve).SetLoops(-1, LoopType.Yoyo).fullPosition = Random.Range(0f, 1f);
        cursor.rectTransform.SetAsLastSibling();

        DrawBars();
    }

    protected void InitBar(float safeAreaPercentage)
    {
        InitBars(new float[] { safeAreaPercentage });
    }

    protected void DrawBars()
    {
        float barSize = GetMainBarSizeDeltaX();

        for (int i = 0; i < safeAreas.Count; i++)
        {
            BarArea barArea = safeAreas[i];

            Vector2 size = barArea.image.rectTransform.sizeDelta;
            size.x = barSize * barArea.percentage;
            barArea.image.rectTransform.sizeDelta = size;

            Vector2 pos = barArea.image.rectTransform.anchoredPosition;
            pos.x = barArea.start * barSize;
            barArea.image.rectTransform.anchoredPosition = pos;
        }

    }


    /// <summary>
    /// Each area shrinks at barReductionSpeed and slides, reversing when its right end reaches 1 or
    /// its start drops below 0. Any area reaching zero width starts the fail sequence. That
    /// sequence shows the result icon at once, which stops these updates from the next frame.
    /// </summary>
    private void UpdateBars()
    {
        bool fail = false;
        for (int i = 0; i < safeAreas.Count; i++)
        {
            BarArea barArea = safeAreas[i];

            barArea.percentage -= barReductionSpeed * Time.deltaTime;
            barArea.start += barArea.speed * Time.deltaTime;
            if (barArea.speed > 0)
            {
                if (barArea.start + barArea.percentage >= 1)
                {
                    barArea.speed *= -1;
                }
            }
            else if (barArea.speed < 0)
            {
                if (barArea.start < 0)
                {
                    barArea.speed *= -1;
                }
            }

            if (barArea.percentage <= 0)
                fail = true;
        }

        if (fail)
        {
            StartCoroutine(PlayFailAnimation());
        }
    }

    private void Update()
    {
        // Nothing moves or redraws while the game is paused.
        if (!AsftuMainManager.NeedToPauseGame)
        {
            DrawBars();

            if (!resultIcon.gameObject.activeInHierarchy)
                UpdateBars();
        }
    }

    private void FixedUpdate()
    {
        if (AsftuMainManager.NeedToPauseGame)
            return;

        if (!resultIcon.gameObject.activeInHierarchy)
        {
            if (InputManager.Instance.CheckIfInputConfirmWasPressed())
            {
                // The cursor pauses during the result animation; only a hit that leaves areas
                // behind resumes it.
                cursor.rectTransform.DOPause();
                CheckInput();
            }
        }
    }

    protected virtual void CheckInput()
    {
        float maxSize = GetMainBarSizeDeltaX();
        // For example, with a usable width of 200, an area at start 0.4 and width 0.2 accepts
        // cursor x from 78 to 122.
        float cursorPos = cursor.rectTransform.anchoredPosition.x / maxSize;
        float safeOffset = safeAreaOffset / maxSize;

        bool success = false;
        for (int i = 0; i < safeAreas.Count; i++)
        {
            BarArea barArea = safeAreas[i];
            // Only the first matching area is removed.
            if (cursorPos >= barArea.start - safeOffset && cursorPos <= barArea.start + barArea.percentage + safeOffset)
            {
                //hit
                safeAreas.RemoveAt(i);
                Destroy(barArea.image.gameObject);
                success = true;
                break;
            }
        }

        if (success)
            StartCoroutine(PlaySuccessAnimation());
        else
            StartCoroutine(PlayFailAnimation());
    }

    /// <summary>
    /// Start and width are fractions of bar width; speed is a signed fraction per second.
    /// </summary>
    protected class BarArea
    {
        public float start;
        public float percentage;
        public float speed;
        public Image image;

        public void UpdateBar(float mainBarSize)
        {
        }
    }

    /// <summary>
    /// The icon pops from scale 0 to 1 in 0.3 s, holds for waitDuration, then hides; its active
    /// state is what gates input and bar updates.
    /// </summary>
    private IEnumerator PlayResultAnimation(float waitDuration) 
    {
        resultIcon.gameObject.SetActive(true);
        resultIcon.transform.localScale = Vector3.zero;
        yield return resultIcon.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return new WaitForSeconds(waitDuration);
        resultIcon.gameObject.SetActive(false);
    }

    private string sfxSuccess = "event:/SFX/Generic/SFX_Emote_GetIdea";

    private IEnumerator PlaySuccessAnimation()
    {
        AudioManager.Instance.PlaySFX(sfxSuccess);
        resultIcon.sprite = spriteResulSuccess;

        // With areas left, a 0.1 s hold follows and the cursor resumes. With none left, a 0.5 s
        // hold follows, then the minigame stops and Success runs.
        if (safeAreas.Count > 0)
        {
            yield return StartCoroutine(PlayResultAnimation(0.1f));
            cursor.rectTransform.DOPlay();
        }
        else
        {
            yield return StartCoroutine(PlayResultAnimation(0.5f));
            StopMinigame();
            Success();
        }

        
    }

    protected virtual void Success()
    {

    }

    private string sfxFail = "event:/SFX/Generic/SFX_FightCommand_Wrong";
    private IEnumerator PlayFailAnimation()
    {

        AudioManager.Instance.PlaySFX(sfxFail);
        resultIcon.sprite = spriteResulFail;
        // A miss or a vanished area ends the minigame after a 0.5 s hold and calls Fail.
        yield return StartCoroutine(PlayResultAnimation(0.5f));
        StopMinigame();
        Fail();
    }

    protected virtual void Fail()
    {

    }

    protected override void StopMinigameOverride()
    {
        base.StopMinigameOverride();
        // The whole object is deactivated when the minigame stops.
        this.gameObject.SetActive(false);
    }

    public void ChangeAnimation(string animation)
    {
        PlayerController.Instance.SetAnimation(animation);
    }

    public void SetBarMovingSpeed(float speed)
    {
        barMovingSpeed = speed;
    }
    public void SetBarReductionSpeed(float speed)
    {
        barReductionSpeed = speed;
    }
    /// <summary>
    /// New sizes take effect the next time InitBars runs.
    /// </summary>
    public void ChangeSafeAreaPercentage(float percentage)
    {
        safeAreaPercentages = new float[] { percentage };
    }
    public void ChangeSafeAreaPercentages(params float[] percentages)
    {
        safeAreaPercentages = percentages;
    }
}
