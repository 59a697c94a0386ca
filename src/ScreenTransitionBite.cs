/*
 * After other updates, keeps the object centred on the main camera in x and y. It tweens the top
 * and bottom panels to anchored y 0 to close them, or to plus and minus 370 to open them.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScreenTransitionBite : MonoBehaviour
{
    public RectTransform transitionTop, transitionBottom;
    private float outerlimit = 370f;

    private void LateUpdate()
    {
        //update position
        Vector3 pos = transform.position;
        Vector3 camPos = Camera.main.transform.position;

        pos.x = camPos.x;
        pos.y = camPos.y;
        transform.position = pos;
    }

    public void TransitionClose(float time)
    {
        transitionTop.DOAnchorPosY(0, time).SetEase(Ease.InOutQuart);
        transitionBottom.DOAnchorPosY(0, time).SetEase(Ease.InOutQuart);
    }

    public void TransitionOpen(float time)
    {
        transitionTop.DOAnchorPosY(outerlimit, time).SetEase(Ease.InOutQuad);
        transitionBottom.DOAnchorPosY(-outerlimit, time).SetEase(Ease.InOutQuad);
    }


}
