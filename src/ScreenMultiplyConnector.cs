/*
 * Each frame copies the sprite's color into its material's _Color shader property.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenMultiplyConnector : MonoBehaviour
{
    SpriteRenderer sr;

    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        sr.material.SetColor("_Color", sr.color);
    }
}
