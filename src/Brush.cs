using UnityEngine;

/// <summary>
/// Tool "1". While enabled it keeps the colour sent through ColorBarView, which PaintingTexture
/// paints with. Picking a colour shows the brush icon again.
/// </summary>
public class Brush : MonoBehaviour {
    public static Color color = Color.white;
    public GameObject brushIcon;
    public GameObject eraserIcon;

    private void OnEnable() {
        ColorBarView.OnColorChange += ColorChange;
    }

    private void OnDisable() {
        ColorBarView.OnColorChange -= ColorChange;
    }

    private void ColorChange(Color color, string arg2) {
        Brush.color = color;
        ShowEraser(false);
    }

    public void ShowEraser(bool show) {
        eraserIcon.SetActive(show);
        brushIcon.SetActive(!show);
    }
}
