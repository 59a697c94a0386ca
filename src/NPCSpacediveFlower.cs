using UnityEngine;

/// <summary>
/// The flower over an NPC that can be dived into, a child of the NPC: SpacediveManager brings it to
/// the front and blooms it as the dive starts, and reads its x offset from the NPC.
/// </summary>
public class NPCSpacediveFlower : MonoBehaviour
{
    public Vector3 Position
    {
        get { return transform.localPosition; }
    }

    public void SetVisibility(bool visible)
    {
        gameObject.SetActive(visible);
    }

    public void MoveFlowerToFront()
    {
        GetComponent<SpriteRenderer>().sortingOrder = SpacediveManager.FLOWER_SPRITE_ORDER;
    }

    public void Bloom()
    {
        GetComponent<Animator>().Play("bloom");
    }
}
