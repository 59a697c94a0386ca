/*
 * Fades groups of UI Text by how far the player has walked across this object's sprite. Start
 * caches the sprite's world bounds once. The trigger callbacks mark whether the player is inside.
 * While the player is inside, Update turns the player's x position into an alpha for each group. A
 * group can be reversed so that it fades out while the others fade in.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class uiTextProperty
{
    public UnityEngine.UI.Text[] text;
    public bool reversed;

    [HideInInspector]
    public float alpha;
}
public class UItextColorSlider : MonoBehaviour
{
    [SerializeField]
    List<uiTextProperty> group;

    private bool playerInRange;
    private SpriteRenderer sr;
    private Transform player;
    private Vector3 minbound, maxbound;
    // Start is called before the first frame update, so muncul yang mana di awal. Awake di awal sekali
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        sr = GetComponent<SpriteRenderer>();
        // The bounds are read only once, so moving or resizing the sprite afterwards does not move
        // the fade range.
        minbound = sr.bounds.min;       //left point in world space
        maxbound = sr.bounds.max;       //right point in world space
    }

    private void Update()
    {
        if (playerInRange)
        {
            for (int i = 0; i < group.Count; i++)
            {
                if (group[i].reversed)
                {
                    // The alpha is a linear fraction of the bounds. With minbound.x 0, maxbound.x
                    // 10 and the player at 2.5, a normal group gets 0.25 and a reversed group gets
                    // (2.5-10)/(0-10) = 0.75. After the player leaves, the last alpha stays as it
                    // was.
                    group[i].alpha = (player.position.x - maxbound.x) / (minbound.x - maxbound.x);
                }
                else
                {
                    group[i].alpha = (player.position.x - minbound.x) / (maxbound.x - minbound.x);
                }

                for (int j = 0; j < group[i].text.Length; j++)
                {
                    group[i].text[j].color = new Color(1, 1, 1, group[i].alpha);
                }
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            playerInRange = true;
            
            
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        
        if (collision.CompareTag("Player"))
        {
            playerInRange = false;
        }
    }
}
