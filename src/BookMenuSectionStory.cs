/*
 * Shows one story page at a time in the book menu. Each story image gets a bullet that jumps to
 * its page, and there is a page counter and description text that scrolls while up or down is
 * held. InitOverride builds the bullets and picks the first collected page, and OpenOverride
 * repaints the bullets as locked or unlocked before showing the stored page again. currentPage is
 * the state shared by all of this, with -1 meaning no page has been chosen yet.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BookMenuSectionStory : BookMenuSection
{
    public float speedScroll = 15;
    public Image imageContent;
    public TextMeshProUGUI descText;
    public ScrollRect scrollRect;
    public TextMeshProUGUI pageText;
    public RectTransform bulletContainer;
    public GameObject bulletPrefab;
    public Sprite bulletSpriteLocked;
    public Sprite bulletSpriteUnLocked;
    public Image bulletCursor;

    public int currentPage = -1;
    public Image[] bulletList;

    bool sfxPlayed = false;

    protected override void InitOverride()
    {
        // There is one bullet per story image, and the prefab object itself serves as bullet 0, so
        // at least one image is needed.
        bulletList = new Image[NirmalaStoryManager.library.imageArr.Length];
        bulletList[0] = bulletPrefab.GetComponent<Image>();

        for (int i = 1; i < bulletList.Length; i++)
        {
            // A copy is taken on each pass because a lambda capturing i would share the single
            // loop variable, and every button would then select page bulletList.Length.
            int iCopy = i;
            var targetObj = Instantiate(bulletPrefab, bulletContainer);
            bulletList[i] = targetObj.GetComponent<Image>();

            var btn = bulletList[i].GetComponent<Button>();
            
            
            btn.onClick.AddListener(delegate ()
            {
                SelectPage(iCopy);
            });
            

        }
        bulletList[0].GetComponent<Button>().onClick.AddListener(delegate ()
        {
            SelectPage(0);
        });

        // Starting from -1 makes MovePageForward scan from index 0, so the first collected page is
        // selected without sound. If no page has been collected, currentPage stays -1.
        currentPage = -1;
        MovePageForward(false);

        base.InitOverride();
    }

    protected override void OpenOverride()
    {
        bookMenu.SetSectionTitle(LocalizationGlobalKey.tales, sectionIcon);

        base.OpenOverride();

        for (int i = 0; i < bulletList.Length; i++)
        {
            if (NirmalaStoryManager.CheckIfPageUnlocked(i))
            {
                bulletList[i].sprite = bulletSpriteUnLocked;
            }
            else
            {
                bulletList[i].sprite = bulletSpriteLocked;
            }
        }

        // Bullets are placed by their container's layout, so the layout is rebuilt first; the
        // cursor copied from a bullet position in SelectPage then lands in the right place.
        LayoutRebuilder.ForceRebuildLayoutImmediate(bulletList[0].transform.parent.GetComponent<RectTransform>());

        // Pages may have been collected since Init, so an unset page is searched for again.
        if (currentPage < 0)
        {
            MovePageForward(false);
        }

        // With no page collected yet, the first page shows locked.
        SelectPage(Mathf.Max(currentPage, 0), false);

    }

    public void SelectPage(int page, bool playSFX = true)
    {
        if (playSFX)
        {
            AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_Select");
        }

        currentPage = page;
        scrollRect.verticalScrollbar.value = 1;

        if (NirmalaStoryManager.CheckIfPageUnlocked(currentPage))
        {
            imageContent.sprite = NirmalaStoryManager.library.imageArr[currentPage];
            imageContent.SetNativeSize();

            string trimmedText = NirmalaStoryManager.GetDesc(currentPage).TrimEnd();

            // Trailing whitespace is cut first, then text that does not end in a break gets two.
            // For example "Tale" becomes "Tale<br><br>", while "Tale<br>" is kept as is.
            if (!trimmedText.EndsWith(@"<br>"))
            {
                trimmedText += @"<br><br>";
            }

            descText.text = trimmedText;
        }
        else
        {
            // A locked page shows no image and no text, but the counter and cursor still move to
            // it.
            imageContent.sprite = null;
            descText.text = "";
        }

        UIUtility.RefreshContentFitter(descText.GetComponent<RectTransform>());
        // Pages count from one, so index 0 of five bullets shows "1 / 5".
        pageText.text = (currentPage + 1).ToString() + " / " + bulletList.Length.ToString();
        bulletCursor.transform.position = bulletList[currentPage].transform.position;
    }

    void MovePageForward(bool playSFX = true)
    {
        // Finds the nearest collected page to the right and does nothing if there is none. Bullet
        // clicks call SelectPage directly and are not limited to collected pages.
        for (int i = currentPage+1; i < bulletList.Length; i++)
        {
            if (AsftuMainManager.CurrentSessionData.collectedNirmalaStoryList[i] == true)
            {
                SelectPage(i, playSFX);
                return;
            }
        }
    }

    void MovePageBackward()
    {
        for (int i = currentPage - 1; i >= 0; i--)
        {
            if (AsftuMainManager.CurrentSessionData.collectedNirmalaStoryList[i] == true)
            {
                SelectPage(i);
                return;
            }
        }
    }

    public override void UpdateDefault()
    {
        if (InputManager.Instance.CheckIfInputLeftWasPressed())
        {
            // A page move returns early, so a left or right press never also scrolls in the same
            // frame.
            MovePageBackward();
            return;
        }
        else if (InputManager.Instance.CheckIfInputRightWasPressed())
        {
            MovePageForward();
            return;
        }

        if(InputManager.Instance.CheckIfInputUpIsPressed())
        {
            UpdateStoryPosition(-speedScroll);
        }
        else if (InputManager.Instance.CheckIfInputDownIsPressed())
        {
            UpdateStoryPosition(speedScroll);
        }
        else
        {
            // Releasing both keys re-arms the scroll sound, so it plays once per hold.
            sfxPlayed = false;
        }
        

    }

    void UpdateStoryPosition(float speed)
    {
        if(sfxPlayed==false)
        {
            AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_Select");
            sfxPlayed = true;
        }

        RectTransform rt = descText.GetComponent<RectTransform>();

        Vector2 vector = rt.anchoredPosition;
        // Unscaled delta time keeps the rate at speed units per second whatever the time scale.
        // For example, 15 over a 0.02 s frame moves the text 0.3 units, and Up passes a negative
        // speed, which lowers it.
        vector.y += speed * Time.unscaledDeltaTime;
        rt.anchoredPosition = vector;
    }

}
