/*
 * Drives the in-game book menu through a single instance that survives scene loads. Opening passes
 * several game-state checks, blurs the background, plays the open animation and sets the main time
 * scale multiplier to zero. AnimationOpenDone then places and slides in the tab buttons and opens
 * the stored tab, and changing tabs plays a flip that AnimationFlipDone finishes by opening the
 * new section. indexSelected, the current tab list and isTransition are shared by these steps, and
 * Update reads no input while isTransition is set.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using InControl;
using TMPro;
using FMODUnity;
using DG.Tweening;

using com.alvaren.asftu;

public class BookMenuUI : MonoBehaviour
{
    private static BookMenuUI instance;
    public static BookMenuUI Instance { get { return instance; } }

    public Image blur; //1
    public float targetBlurSize = 1f;
    public Animator animator;


    public RectTransform mainContainer; //2
    /// <summary>
    /// This indexes menuSelectionList, not the fixed five buttons, so the same number names a
    /// different tab in chapter 6.
    /// </summary>
    int indexSelected;

    [SerializeField] RectTransform menuSelectionContainer;//3
    public BookMenuSelectionButton questSelectionButton;
    public BookMenuSelectionButton mapSelectionButton;
    public BookMenuSelectionButton inventorySelectionButton;
    public BookMenuSelectionButton collectibleSelectionButton;
    public BookMenuSelectionButton storySelectionButton;
    List<BookMenuSelectionButton> menuSelectionList; //3

    [SerializeField] TextMeshProUGUI sectionTitleText;//4
    [SerializeField] Image sectionIcon;//4

    [SerializeField] CanvasGroup bookSeparator;//5

    [SerializeField] RectTransform closeBtn;

    [SerializeField] GameObject buttonLegendSelectionContainer;

    [Header("Button Legend")]
    public Image topButtonLegendIconClose;
    public ButtonLegendUI[] bottomButtonLegendArr;

    bool isOpen = false;
    bool enableControl = true;
    bool isTransition = false;

    [FMODUnity.EventRef]
    [SerializeField] string sfxOpenBook;

    [FMODUnity.EventRef]
    [SerializeField] string sfxFCloseBook;

    [FMODUnity.EventRef]
    [SerializeField] string sfxFlipPage;

    /// <summary>
    /// Decides whether AnimationOpenDone slides the close button in. ShowAnimateCloseButton sets it
    /// and HideCloseButton clears it.
    /// </summary>
    bool showCloseButton;

    [SerializeField] EventSystem eventSystem;

    public bool IsOpen
    {
        get
        {
            return isOpen;
        }
    }

    public bool EnableControl
    {
        get
        {
            return enableControl;
        }

        set
        {
            enableControl = value;
        }
    }

    /// <summary>
    /// Tweened between 0 and targetBlurSize and pushed to the blur material by UpdateBlur.
    /// </summary>
    float blurValue;

    private void Awake()
    {
        Init();
    }

    public void Init()
    {
        instance = this;

        DontDestroyOnLoad(transform.gameObject);
        // This starts as every tab button under the container, and Open rebuilds it from the five
        // named buttons each time.
        menuSelectionList = new List<BookMenuSelectionButton>(menuSelectionContainer.GetComponentsInChildren<BookMenuSelectionButton>());
        foreach (var selectionButton in menuSelectionList)
        {
            selectionButton.Init();
        }
        mainContainer.gameObject.SetActive(false);

        GetComponent<Canvas>().worldCamera = AsftuMainCamera.Instance.UICamera;
    }

    public void Open(bool forceOpen = false)
    {

        // Each refused case returns silently and leaves isOpen false.
        if (AsftuMainManager.IsPrologue || AsftuMainManager.IsChorusDemo || !PauseMenu.enableToOpen || SceneLoad.Instance.IsLoading) return;
        if (AsftuMainManager.NeedToPauseGame || InteractionMenu.Instance.IsOpen) return;

        if(GlobalVariableLibrary.Instance.general_hasMagicRedBook.RuntimeValue == false)
        {
            return;
        }

        // Chapter 6 drops the map and inventory tabs, leaving three entries in the list.
        bool isChorusChapter = (GlobalVariableLibrary.Instance.general_chapter.RuntimeValue == 6);

        mapSelectionButton.gameObject.SetActive(!isChorusChapter);
        inventorySelectionButton.gameObject.SetActive(!isChorusChapter);

        if (!isChorusChapter)
        {
            menuSelectionList = new List<BookMenuSelectionButton>() { questSelectionButton, mapSelectionButton, inventorySelectionButton, collectibleSelectionButton, storySelectionButton };
        }
        else
        {
            menuSelectionList = new List<BookMenuSelectionButton>() { questSelectionButton, collectibleSelectionButton, storySelectionButton };
        }
        // The stored index can be past the end of the shortened list before a section opens.
        if (indexSelected >= menuSelectionList.Count)
        {
            indexSelected = 0;
        }

        EnableControl = true;
        StartCoroutine(OpenCoroutine());

        // The selection button legend is hidden only in trailer builds.
        buttonLegendSelectionContainer.gameObject.SetActive(
            GlobalVariableLibrary.Instance.general_isTrailerBuild.RuntimeValue == false
            );
    }

    /// <summary>
    /// Open only starts the coroutine, so the section is opened before the coroutine's first wait
    /// has passed; no section opens when opening was refused.
    /// </summary>
    public void Open(int indexSection)
    {
        Open(false);
        if (!isOpen) return;

        OpenSection(indexSection);
    }

    public IEnumerator OpenCoroutine()
    {
        AsftuMainManager.SetPlayerControl(false);

        isOpen = true;
        SetTransition(true);

        AudioManager.Instance.PlaySFX(sfxOpenBook);

        blur.gameObject.SetActive(true);
        // The blur tween starts from the current blurValue, which Close leaves at zero, and runs
        // 0.6 s on unscaled time. Meanwhile the book waits 0.25 s of real time before showing.
        DOTween.To(() => blurValue, x => blurValue = x, targetBlurSize, 0.6f).OnUpdate(UpdateBlur).SetUpdate(true).SetEase(Ease.OutQuad);

        yield return new WaitForSecondsRealtime(0.25f);

        mainContainer.gameObject.SetActive(true);
        animator.Play("BookMenu_Open");
        // This also hides any section that Open(int) opened. What lasts from that call is
        // indexSelected, which AnimationOpenDone uses to open the section again.
        foreach (var s in GetComponentsInChildren<BookMenuSection>())
        {
            s.gameObject.SetActive(false);
        }

        TimeManager.Instance.SetMainTimeScaleMultiplier(0f);

        // The tab buttons and close button stay hidden until AnimationOpenDone.
        menuSelectionContainer.gameObject.SetActive(false);

        for (int i = 0; i < menuSelectionList.Count; i++)
        {
            menuSelectionList[i].targetSection.gameObject.SetActive(false);
        }

        closeBtn.gameObject.SetActive(false);


    }

    public void OpenSectionBucketList()
    {
        Open(false);
        // StartCoroutine runs OpenCoroutine up to its first yield before returning, so isOpen is
        // already true here when opening went ahead.
        if (!isOpen) return;

        OpenSection(questSelectionButton.targetSection);
    }

    public void AnimationOpenDone()
    {
        menuSelectionContainer.gameObject.SetActive(true);

        var selectionLayout = menuSelectionContainer.GetComponent<HorizontalLayoutGroup>();
        var selectionFitter = menuSelectionContainer.GetComponent<ContentSizeFitter>();
        // The layout group and fitter are on only long enough to size and place the buttons. They
        // are turned off again so they don't override the position tweens below.
        selectionLayout.enabled = true;
        selectionFitter.enabled = true;

        UIUtility.RefreshContentFitter(menuSelectionContainer);

        selectionLayout.enabled = false;
        selectionFitter.enabled = false;


        // Buttons snap 30 units down, then each rises over 0.15 s, starting 0.03 s apart, from
        // quest at 0 to story at 0.12 s.
        questSelectionButton.SetPosY(-30);
        mapSelectionButton.SetPosY(-30);
        inventorySelectionButton.SetPosY(-30);
        collectibleSelectionButton.SetPosY(-30);
        storySelectionButton.SetPosY(-30);

        questSelectionButton.SetPosY(0,0.15f);
        mapSelectionButton.SetPosY(0, 0.15f,0.03f);
        inventorySelectionButton.SetPosY(0, 0.15f, 0.06f);
        collectibleSelectionButton.SetPosY(0, 0.15f, 0.09f);
        storySelectionButton.SetPosY(0, 0.15f, 0.12f);

        if (showCloseButton)
        {
            // The close button starts at x 40 and slides to 10.
            Vector2 vt = closeBtn.anchoredPosition;
            vt.x = 40;
            closeBtn.anchoredPosition = vt;
            closeBtn.gameObject.SetActive(true);

            closeBtn.DOKill();
            closeBtn.DOAnchorPosX(10, 0.15f).SetUpdate(true);
        }

        // Open has already brought an index past the end of the chapter 6 list back to 0.
        if(indexSelected>= menuSelectionList.Count)
        {
            indexSelected = 0;
        }

        // Forcing reopens the stored tab even though it is already current, and MenuSelectionDown
        // then opens it at once with no flip.
        MenuSelectionDown(menuSelectionList[indexSelected], true);

        SetTransition(false);

        foreach (var t in menuSelectionContainer.GetComponentsInChildren<ButtonLegendUI>())
        {
            t.Refresh();
        }
    }

    public void AnimationFlipDone()
    {
        // MenuSelectionDown has already moved indexSelected to the target and closed the old
        // section, so this opens the target.
        OpenSection(indexSelected);
        SetTransition(false);
    }


    void UpdateBlur()
    {
        blur.material.SetFloat("_Size", blurValue);
    }

    public void Close()
    {
        AudioManager.Instance.PlaySFX(sfxFCloseBook);
        animator.Play("BookMenu_Close");
        // The blur fades to zero over 0.4 s of unscaled time. The transition flag blocks input
        // until ResetInternal clears it.
        DOTween.To(() => blurValue, x => blurValue = x, 0f, 0.4f).OnUpdate(UpdateBlur).SetUpdate(true).OnComplete(CloseComplete);
        SetTransition(true);
    }

    public void CloseComplete()
    {
        PlayerController.Instance.SetControllable(true, true);
        ResetInternal();
        Fungus.FungusManager.Instance.EventDispatcher.Raise<Fungus.BookMenuClosed.Event>();
    }

    void ResetInternal()
    {
        isOpen = false;
        blur.gameObject.SetActive(false);

        menuSelectionList[indexSelected].targetSection.Close();
        menuSelectionList[indexSelected].DeSelect();

        // Restores the main time scale multiplier that OpenCoroutine set to zero.
        TimeManager.Instance.SetMainTimeScaleMultiplier(1f);
        mainContainer.gameObject.SetActive(false);
        SetTransition(false);
    }

    public void Reset()
    {
        ResetInternal();
        // Also forgets the tab and the story page, so the next open shows the first tab and the
        // story section searches for the first collected page again.
        indexSelected = 0;
        (storySelectionButton.targetSection as BookMenuSectionStory).currentPage = -1;
    }

    public void SetSectionTitle(LocalizationGlobalKey textKey, Sprite icon)
    {
        sectionTitleText.text = LocalizationManager.GetLocalizedGlobalValue(textKey).ToUpper();
        sectionIcon.sprite = icon;
    }

    void UpdateSelection()
    {
        GetMenuSelection(indexSelected).Select();
    }

    BookMenuSelectionButton GetMenuSelection(int index)
    {
        if (index >= 0)
        {
            return menuSelectionList[index];
        }

        return null;
    }

    public void MenuSelectionDown(BookMenuSelectionButton target, bool force = false)
    {
        // Without force, choosing the tab already shown does nothing.
        if (force || (menuSelectionList[indexSelected] != target))
        {
            menuSelectionList[indexSelected].targetSection.Close();
            menuSelectionList[indexSelected].DeSelect();

            for (int i = 0; i < menuSelectionList.Count; i++)
            {
                if (menuSelectionList[i] == target)
                {
                    // Direction comes from list position: from index 1, target 3 flips right and
                    // target 0 flips left. Restarting at time 0 replays the flip even if it is
                    // already playing.
                    if (i > indexSelected)
                    {
                        AudioManager.Instance.PlaySFX(sfxFlipPage);
                        animator.Play("BookMenu_FlipRight", 0, 0f);
                    }
                    else if (i < indexSelected)
                    {
                        AudioManager.Instance.PlaySFX(sfxFlipPage);
                        animator.Play("BookMenu_FlipLeft", 0, 0f);
                    }
                    else
                    {
                        // The same tab, reached only when forced, opens at once with no flip.
                        OpenSection(i);
                    }

                    indexSelected = i;
                    break;
                }

            }

            // The flag stays set until AnimationFlipDone, and in the no-flip case
            // AnimationOpenDone clears it straight after.
            SetTransition(true);
            UpdateSelection();


        }
    }

    void OpenSection(int targetIndex)
    {
        BookMenuSelectionButton selection = menuSelectionList[indexSelected];


        // OpenCoroutine hides all sections, so the previous one may already be inactive and is
        // closed only when shown.
        if (selection.targetSection.gameObject.activeInHierarchy)
        {
            selection.targetSection.Close();
        }

        selection.DeSelect();

        indexSelected = targetIndex;

        var targetSection = menuSelectionList[indexSelected].targetSection;
        targetSection.Open(this);


        UpdateSelection();
        
        // Rebuilding now sizes the new section, the page and the tab row in this frame rather than
        // the next.
        LayoutRebuilder.ForceRebuildLayoutImmediate(targetSection.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(mainContainer);
        LayoutRebuilder.ForceRebuildLayoutImmediate(menuSelectionContainer);
    }

    void OpenSection(BookMenuSection section)
    {
        
        // FindIndex searches the current list, which in chapter 6 lacks the map and inventory
        // tabs.
        int index = menuSelectionList.FindIndex(x => x.targetSection == section);
        OpenSection(index);
    }

    public void Update()
    {

        // Nothing reacts while the pause menu is open or an animation is running.
        if (!PauseMenu.Instance.isOpen && !isTransition)
        {
            if (IsOpen)
            {
                // The separator fades with the current section, and SetTransition hides it during
                // animations.
                bookSeparator.alpha = menuSelectionList[indexSelected].targetSection.canvasGroup.alpha;

                if (EnableControl)
                {
                    if (InputManager.Instance.CheckIfInputBookMenuWasPressed())
                    {
                        Close();
                    }
                    else if (InputManager.Instance.CheckIfInputCancelWasPressed())
                    {
                        Close();
                    }
                    else if (InputManager.Instance.CheckIfInputBookMenuLeftWasPressed())
                    {
                        PrevSection();
                    }
                    else if (InputManager.Instance.CheckIfInputBookMenuRightWasPressed())
                    {
                        NextSection();
                    }
                    else
                    {

                        menuSelectionList[indexSelected].targetSection.UpdateDefault();
                    }
                }


            }
            else
            {
                // When the book is closed, only the book key opens it, and only while the player
                // is controllable.
                if (InputManager.Instance.CheckIfInputBookMenuWasPressed() && PlayerController.Instance.isControllable)
                {
                    Open();
                }
            }
        }

        // This runs every frame, so UI events are off whenever the pause menu is open.
        eventSystem.gameObject.SetActive(!PauseMenu.Instance.isOpen);
    }

    public void PrevSection()
    {
        // Wraps around: from index 0 of five tabs this gives 4, and since 4 is past 0,
        // MenuSelectionDown plays the right flip.
        int index = indexSelected - 1;
        if (index < 0)
        {
            index += menuSelectionList.Count;
        }

        MenuSelectionDown(menuSelectionList[index]);
    }

    public void NextSection()
    {
        // Wraps the other way: from index 2 of three tabs this gives 0, which plays the left flip.
        int index = indexSelected + 1;
        if (index >= menuSelectionList.Count)
        {
            index -= menuSelectionList.Count;
        }

        MenuSelectionDown(menuSelectionList[index]);
    }

    void SetTransition(bool transition)
    {
        isTransition = transition;


        if (transition)
        {
            bookSeparator.alpha = 0f;
        }
    }

    public void HideBottomButtonLegends()
    {
        for (int i=0;i<bottomButtonLegendArr.Length; i++)
        {
            bottomButtonLegendArr[i].gameObject.SetActive(false);
        }
    }

    public void HideCloseButton()
    {
        closeBtn.gameObject.SetActive(false);
        topButtonLegendIconClose.gameObject.SetActive(false);
        // Also stops AnimationOpenDone from showing the close button on later opens.
        showCloseButton = false;
        
    }

    public void ShowAnimateCloseButton()
    {
        closeBtn.gameObject.SetActive(true);

        RectTransform rt = closeBtn.GetComponent<RectTransform>();

        // From() slides the button in from 50 units right of its set position over 0.4 s, and the
        // top icon appears only once it arrives.
        rt.DOAnchorPosX(rt.anchoredPosition.x + 50, 0.4f).From().SetUpdate(true).OnComplete(() =>
        {
            topButtonLegendIconClose.gameObject.SetActive(true);
        });

        showCloseButton = true;

    }

}
