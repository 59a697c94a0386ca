/*
 * Sets only the alpha of a SpriteRenderer or Image color; Color is a struct, so it is copied,
 * edited and assigned back.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ExtensionMethod {
    public static void SetAlpha(this SpriteRenderer obj, float alpha) {
        Color col = obj.color;
        col.a = alpha;
        obj.color = col;
    }
    public static void SetAlpha(this Image obj, float alpha) {
        Color col = obj.color;
        col.a = alpha;
        obj.color = col;
    }
}
