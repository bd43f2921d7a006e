using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The colour bar of FinderGame. Each colour button sends its own colour with an empty name.
/// </summary>
public class ColorBarView : MonoBehaviour {
    public static Action<Color, string> OnColorChange = (c, s) => { };
    public static Action<bool> OnShowColorPanel = a => { };

    public GameObject panel;
    public List<Button> ColorButtons = new List<Button>();

    private void OnEnable() {
        ColorButtons.ForEach(i => {
            i.onClick.AddListener(() => {
                OnColorChange.Invoke(i.GetComponent<Image>().color, string.Empty);
            });
        });
        OnShowColorPanel += ShowPanel;
    }

    private void OnDisable() {
        ColorButtons.ForEach(i => i.onClick.RemoveAllListeners());
        OnShowColorPanel -= ShowPanel;
    }

    private void ShowPanel(bool show) {
        panel.SetActive(show);
    }
}
