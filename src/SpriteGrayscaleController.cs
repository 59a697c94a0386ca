/*
 * Holds a grayscale amount that TweenGrayscale animates with DOTween and that LateUpdate writes
 * into the sprite material's _GrayscaleValue property every frame.
 */
using DG.Tweening;
using UnityEngine;

public class SpriteGrayscaleController : MonoBehaviour
{
    SpriteRenderer sr;
    public float grayscaleValue;

    public void TweenGrayscale(float to, float duration)
    {
        DG.Tweening.DOTween.To(()=> grayscaleValue, x=> grayscaleValue = x, to, duration);
    }

    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
    }

    void LateUpdate()
    {
        sr.material.SetFloat("_GrayscaleValue", grayscaleValue);
    }
}
