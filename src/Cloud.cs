/*
 * Holds a cloud's drift speed and a SpriteRenderer that is fetched from the same GameObject in
 * Awake. It swaps in sprites that are then drawn in tiled mode.
 */
using UnityEngine;

public class Cloud : MonoBehaviour {
    public float speed = 0;
    public SpriteRenderer spriteRenderer;

    void Awake() {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void SetSpeed(float speed) {
        this.speed = speed;
    }

    public void SetSprite(Sprite sprite) {
        // https://answers.unity.com/questions/861307/change-size-of-repeated-sprite.html
        spriteRenderer.drawMode = SpriteDrawMode.Simple;
        // The draw mode is set to Simple before the sprite is assigned and back to Tiled after it,
        // so the new sprite ends up drawn tiled.
        spriteRenderer.sprite = sprite;
        spriteRenderer.drawMode = SpriteDrawMode.Tiled;
    }

    public float GetSpriteSize() {
        return spriteRenderer.sprite.texture.width * spriteRenderer.sprite.pixelsPerUnit;
    }
}
