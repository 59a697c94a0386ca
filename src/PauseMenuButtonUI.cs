/*
 * MenuButton that tints its text light blue-grey while pressed and resets it to white on exit or
 * release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using TMPro;

using UnityEngine.UI;
public class PauseMenuButtonUI : MenuButton
{
    [SerializeField]
    TextMeshProUGUI text;

    /// <summary>
    /// Falls back to the TextMeshProUGUI on this object when no text is assigned.
    /// </summary>
    public TextMeshProUGUI Text
    {
        get
        {
            if (this.text == null)
            {
                this.text = this.GetComponent<TextMeshProUGUI>();
            }
            return this.text;
        }
    }

    public PauseMenuCursor menuCursor;

    /// <summary>
    /// Replaces any serialized text reference with the component on this object.
    /// </summary>
    void Awake()
    {
        this.text = this.GetComponent<TextMeshProUGUI>();
    }

    protected override void OnPointerDownOverride()
    {
        this.text.color = new Color(0.8f, 0.85f, .9f);
    }

    protected override void OnPointerExitOverride()
    {
        this.text.color = Color.white;
    }

    protected override void OnPointerUpOverride()
    {
        this.text.color = Color.white;
    }

}
