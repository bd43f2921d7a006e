using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The scene names.
/// </summary>
public enum Scenes { Menu, HandGame, FinderGame }

/// <summary>
/// Kept across scenes; a later copy destroys itself.
/// </summary>
public class SceneLoader : MonoBehaviour {
    public static SceneLoader Instance;

    private void Awake() {
        if (Instance != null && Instance != this) {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void OnDestroy() {
        if (Instance == this) Instance = null;
    }

    public void SwitchToScene(Scenes scene) {
        SceneManager.LoadScene(scene.ToString());
    }
}
