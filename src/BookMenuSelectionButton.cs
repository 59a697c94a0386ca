/*
 * A tab button of the book menu that swaps its icon between selected and deselected sprites and
 * shows or hides a new-content marker. It also moves along one axis, either at once or by tween.
 * Init must run before SetPosX or SetPosY, because it fetches the RectTransform those methods
 * move.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class BookMenuSelectionButton : MonoBehaviour
{
    public Image icon;
    public Sprite selectedIcon;
    public Sprite deselectedIcon;
    public BookMenuSection targetSection;

    static Color HIGHLIGHT_COLOR = new Color(0.75f, 0.75f, 0.75f);

    [SerializeField] Image newIcon;

    Vector3 initialPos;

    public RectTransform rectTransform;


    public void Init()
    {
        
        initialPos = this.transform.position;
        rectTransform = GetComponent<RectTransform>();
    }

    public void SetPosX(float posX,float timer = 0f, float delay = 0)
    {
        if (timer == 0f)
        {
            Vector2 vector = rectTransform.anchoredPosition;
            vector.x = posX;
            rectTransform.anchoredPosition = vector;
            return;
        }

        // A zero timer snaps at once. Otherwise, tweens already running on this rect are killed so
        // they don't fight the new one, and SetUpdate(true) keeps the tween moving while the time
        // scale is zero.
        rectTransform.DOKill();

        rectTransform.DOAnchorPosX(posX, timer).SetDelay(delay).SetUpdate(true);
    }

    public void SetPosY(float posY, float timer = 0f, float delay = 0)
    {
        if(timer == 0f)
        {
            Vector2 vector = rectTransform.anchoredPosition;
            vector.y = posY;
            rectTransform.anchoredPosition = vector;
            return;
        }

        rectTransform.DOKill();

        rectTransform.DOAnchorPosY(posY, timer).SetDelay(delay).SetUpdate(true);
    }

    public void DeSelect()
    {
        icon.sprite = deselectedIcon;
    }

    public void Select()
    {
        icon.sprite = selectedIcon;
    }

    public void UpdateNewIconVisibility(bool visible)
    {
        newIcon.gameObject.SetActive(visible);
    }
}
