using UnityEngine;

/// <summary>
/// Added to a nail for tool "1". On start the nail gets its own copy of its sprite's texture, so
/// paint never reaches another nail; pressing or dragging paints a round dot in the brush colour.
/// </summary>
public class PaintingTexture : MonoBehaviour {
    public int radius = 4;
    private SpriteRenderer spriteRenderer;

    private void Start() {
        spriteRenderer = GetComponent<SpriteRenderer>();
        Sprite source = spriteRenderer.sprite;
        Texture2D texture = new Texture2D(source.texture.width, source.texture.height, TextureFormat.RGBA32, false);
        for (int y = 0; y < texture.height; y++) {
            for (int x = 0; x < texture.width; x++) {
                texture.SetPixel(x, y, source.texture.GetPixel(x, y));
            }
        }
        texture.Apply();
        texture.name = source.texture.name;
        spriteRenderer.sprite = Sprite.Create(texture, source.rect, new Vector2(source.pivot.x / source.rect.width, source.pivot.y / source.rect.height), source.pixelsPerUnit);
    }

    private void OnMouseDown() {
        Paint();
    }

    private void OnMouseDrag() {
        Paint();
    }

    private void Paint() {
        if (spriteRenderer == null) return;
        Sprite sprite = spriteRenderer.sprite;
        Vector3 local = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position;
        int cx = Mathf.RoundToInt(local.x / transform.lossyScale.x * sprite.pixelsPerUnit + sprite.pivot.x);
        int cy = Mathf.RoundToInt(local.y / transform.lossyScale.y * sprite.pixelsPerUnit + sprite.pivot.y);
        if (cx < 0 || cy < 0 || cx >= sprite.texture.width || cy >= sprite.texture.height) return;
        for (int y = -radius; y <= radius; y++) {
            for (int x = -radius; x <= radius; x++) {
                if (x * x + y * y <= radius * radius) sprite.texture.SetPixel(cx + x, cy + y, Brush.color);
            }
        }
        sprite.texture.Apply();
    }
}
