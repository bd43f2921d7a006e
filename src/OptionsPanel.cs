using System;
using UnityEngine;

/// <summary>
/// A sticker, jewel or pattern-2 item on a nail: content > sprite, frame, handles (move, scale and,
/// for stickers and jewels, delete).
/// </summary>
public class OptionsPanel : MonoBehaviour {
    public static Action<bool> OnFrameShow = a => { };

    public Nail nail;
    public SpriteRenderer sprite;
    public GameObject frame;
    public EventManager delete;
    public float minScale = 0.7f;
    public float maxScale = 1.3f;

    private void OnEnable() {
        OnFrameShow += ShowFrame;
        if (delete != null) delete.MouseDown += Delete;
    }

    private void OnDisable() {
        OnFrameShow -= ShowFrame;
        if (delete != null) delete.MouseDown -= Delete;
    }

    private void ShowFrame(bool show) {
        frame.SetActive(show);
    }

    /// <summary>
    /// Hides every other item's frame and shows this one's.
    /// </summary>
    public void ShowFrame() {
        OnFrameShow.Invoke(false);
        frame.SetActive(true);
    }

    public void RandomScale() {
        float s = UnityEngine.Random.Range(minScale, maxScale);
        transform.localScale = new Vector3(s, s, 1);
    }

    private void Delete() {
        nail.RemoveInListtObject(gameObject.name);
        Destroy(gameObject);
    }
}
