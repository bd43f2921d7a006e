/*
 * Runs the nail salon game screen: it wires UI buttons to hand, nail and finger choices kept in
 * Progress, takes and shows a photo of the result, and saves, shares or opens it on Android.
 * OnEnable subscribes every button and the static ScreenshotManager and AndroidPluginCallback
 * events, and OnDisable removes the same handlers. Start restores the saved hand and nail and sets
 * up panels and buttons from static flags that survive scene reloads. Taking a photo runs
 * FlashPhoto, which starts ShowPhoto, which starts CaptureScreenshotCoroutine, and the captured
 * texture is then used by Save and Share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using DG.Tweening;
using FenveFen;
using UnityEngine.SceneManagement;
using System;

public class GameView : MonoBehaviour {
    [Header("Elemens Game")]
    public List<Button> ButtonsColorHand = new List<Button>();
    public List<GameObject> Hands = new List<GameObject>();
    public List<GameObject> Nails = new List<GameObject>();
    public List<ButtonCollider> ButtonsNails = new List<ButtonCollider>();
    [Header("Elemens UI")]
    public List<Button> ButtonsNailsUI = new List<Button>();

    public GameObject tutorial;
    public GameObject HandGame;
    public GameObject panelButton;
    public RectTransform NailPanel;
    public Button btnResetNails;
    public Button btnConfirmNails;
    public Button btnSreenshoot;


    //Photo
    [Header("Photo")]
    public GameObject PhotoPanel;
    public GameObject BtnPanel;
    public Image img;
    public Image Flash;
    public Button btnShare;
    public Button btnSave;
    public Button btnBack;
    public Button btnMenu;
    public Button btnGallery;
    public Button btnPermisson;
    public Button btnCopy;
    public Transform tranHand;
    public GameObject backPhoto;
    public GameObject backPhotoFaska;
    public Platform.Android.PermissionProvider Permission;

    public AnimationCurve CurveButton;
    [Header("PanelChackCopy")]
    public GameObject panel;
    public Button bntYesPanelCopy;
    public Button bntNOPanelCopy;

    private string filename;
    /// <summary>
    /// Last captured photo, shared by the save and share paths; it is replaced on each capture and
    /// the old one destroyed first.
    /// </summary>
    private Texture2D tex;
    string folderName = "Nail Salon";
    public List<EventManager> btnCopyList = new List<EventManager>();
    // The handler added to each copy button, kept so that OnDisable removes the same one.
    private Dictionary<EventManager, Action> copyClicks = new Dictionary<EventManager, Action>();
    public List<GameObject> offObjects = new List<GameObject>();

    /// <summary>
    /// Length of one Blick animation in seconds.
    /// </summary>
    float timeBlickButton = 1.5f;
    /// <summary>
    /// Name of the copy button last pressed, read when the confirm panel's Yes is pressed.
    /// </summary>
    private string NameClickCopy = string.Empty;
    enum GameType { Choose = 0, Copy = 1 }
    GameType gameType;
    /// <summary>
    /// Static, so it persists across scene loads; while true, Start keeps the nail panel raised and
    /// the action panel hidden.
    /// </summary>
    public static bool firstNail = true;
    /// <summary>
    /// Names of copy buttons to re-show on the next Start; each name is parsed as a 1-based index
    /// into btnCopyList.
    /// </summary>
    public static List<string> nailCopyList = new List<string>();

    private static string nailCopyBtn = string.Empty;
    /// <summary>
    /// Setting a non-empty value also appends it to nailCopyList, so the same name can be added
    /// more than once; setting empty clears only this value, not the list.
    /// </summary>
    public static string NailCopyBtn {
        get {
            return nailCopyBtn;
        }
        set {
            nailCopyBtn = value;
            if (!string.IsNullOrEmpty(value)) {
                nailCopyList.Add(value);
            }
        }
    }
    /// <summary>
    /// Static guard so the permission prompt in Start shows at most once per app run.
    /// </summary>
    private static bool OneShowToast = false;
    /// <summary>
    /// Set when storage permission is granted during this run; it hides the permission button and
    /// makes the screenshot button ask for a restart.
    /// </summary>
    private static bool IsGamePermission = false;
    /// <summary>
    /// Each lambda captures its own button so the handler receives that button's GameObject name,
    /// which the handlers parse as a number.
    /// </summary>
    private void OnEnable() {
        //ButtonsColorHand
        ButtonsColorHand.ForEach(i => {
            i.onClick.AddListener(() => {
                OnBtnChangeColorHand(i.gameObject.name);
            });
        });
        //ButtonsNails
        ButtonsNailsUI.ForEach(i => {
            i.onClick.AddListener(() => {
                OnBtnChangeNails(i.gameObject.name);
            });
        });
        ButtonsNails.ForEach(i => {
            i.onClick += OnBtnNailsClick;
        });
        btnResetNails.onClick.AddListener(OnBtnResetNailsClick);
        btnConfirmNails.onClick.AddListener(OnBtnConfirmNailsClick);
        btnSreenshoot.onClick.AddListener(OnBtnSreenshootClick);
        btnBack.onClick.AddListener(() => {
            HidePhoto();
        });
        btnSave.onClick.AddListener(OnBtnSaveClick);
        btnShare.onClick.AddListener(OnBtnShareClick);
        btnMenu.onClick.AddListener(OnBtnMenuClick);
        btnGallery.onClick.AddListener(OnBtnGalerryClick);
        btnPermisson.onClick.AddListener(onBtnPermissionClick);

        //Copy Btn 
        btnCopyList.ForEach(i => {
            // The assignment stores the lambda and yields the same delegate for +=, so OnDisable
            // can unsubscribe exactly this instance.
            i.MouseDown += copyClicks[i] = () => {
                OnBtnCopyClick(i.gameObject.name);
            };
        });
        bntNOPanelCopy.onClick.AddListener(() => {
            panel.gameObject.SetActive(false);
        });
        bntYesPanelCopy.onClick.AddListener(OnbntYesPanelCopyClick);

        ScreenshotManager.ScreenshotFinishedSaving += ScreenshotManager_ScreenshotFinishedSaving;
        ScreenshotManager.OnSaveFile += SaveFile;
        AndroidPluginCallback.OnRequastPermision += RequastPermision;

    }

    /// <summary>
    /// RemoveAllListeners drops only listeners added from script; the static events are
    /// unsubscribed so they no longer call into this disabled view.
    /// </summary>
    void OnDisable() {
        //ButtonsColorHand
        ButtonsColorHand.ForEach(i => {
            i.onClick.RemoveAllListeners();
        });
        //ButtonsNails
        ButtonsNailsUI.ForEach(i => {
            i.onClick.RemoveAllListeners();
        });
        ButtonsNails.ForEach(i => {
            i.onClick -= OnBtnNailsClick;
        });
        btnResetNails.onClick.RemoveAllListeners();
        btnConfirmNails.onClick.RemoveAllListeners();
        btnSreenshoot.onClick.RemoveAllListeners();
        btnBack.onClick.RemoveAllListeners();
        btnSave.onClick.RemoveAllListeners();
        btnShare.onClick.RemoveAllListeners();
        btnMenu.onClick.RemoveAllListeners();
        btnPermisson.onClick.RemoveAllListeners();
        btnGallery.onClick.RemoveAllListeners();


        btnCopyList.ForEach(i => {
            // A fresh lambda would not match the subscribed one, so the stored delegate is used.
            i.MouseDown -= copyClicks[i];
        });
        bntNOPanelCopy.onClick.RemoveAllListeners();
        bntYesPanelCopy.onClick.RemoveAllListeners();

        ScreenshotManager.ScreenshotFinishedSaving -= ScreenshotManager_ScreenshotFinishedSaving;
        ScreenshotManager.OnSaveFile -= SaveFile;
        AndroidPluginCallback.OnRequastPermision -= RequastPermision;
    }

    void Start() {
        if (!Progress.game.IsPermission && !OneShowToast) {
            OneShowToast = true;
            ShowPermission();
        }

        // The button is visible only when no saved permission exists and none was granted in this
        // run.
        if (!Progress.game.IsPermission && !IsGamePermission) { btnPermisson.gameObject.SetActive(true); } else { btnPermisson.gameObject.SetActive(false); }

        if (!string.IsNullOrEmpty(NailCopyBtn)) {
            nailCopyList.ForEach(i => {
                // Names are 1-based: "3" turns on btnCopyList[2].
                btnCopyList[int.Parse(i) - 1].gameObject.SetActive(true);
            });
        }

        // Until the arrow tutorial is done, screenshot and gallery are hidden; afterwards gallery
        // shows only when saved PNGs exist.
        if (!Progress.tutorial.IsArrowTutorial) {
            tutorial.gameObject.SetActive(true);
            btnSreenshoot.gameObject.SetActive(false);
            btnGallery.gameObject.SetActive(false);
        } else {
            btnSreenshoot.gameObject.SetActive(true);
            tutorial.gameObject.SetActive(false);
            btnGallery.gameObject.SetActive(IsShowGallety());
        }
        if (firstNail) {
            // Raised position of the nail panel; -153 below is the position ShowSettingsBar(false)
            // moves it to.
            NailPanel.anchoredPosition = new Vector2(0, 125.1f);
            panelButton.SetActive(false);
        } else {
            panelButton.SetActive(true);
            NailPanel.anchoredPosition = new Vector2(0, -153);
        }

        // start = true restores the saved choices without sounds or turning the tutorial on.
        OnBtnChangeColorHand(Progress.game.Hand, true);
        OnBtnChangeNails(Progress.game.Nail, true);
        GameManager.instance.ShowNail(true);
        AudioController.PlayMusic("Game");
        AudioController.SetMusicVolume(0.7f);
    }
    void OnBtnMenuClick() {
        GameManager.instance.ShowNail(false);
    }

    /// <summary>
    /// Records the chosen finger and leaves for the FinderGame scene; it also clears firstNail and
    /// completes the arrow tutorial.
    /// </summary>
    void OnBtnNailsClick(string finger) {
        if (firstNail) {
            firstNail = false;
        }
        Progress.game.Finger = finger;
        if (!Progress.tutorial.IsArrowTutorial) {
            tutorial.gameObject.SetActive(false);
            Progress.tutorial.IsArrowTutorial = true;
        }
        // Falls back to a direct SceneManager load when no SceneLoader instance exists.
        if (SceneLoader.Instance == null) {
            SceneManager.LoadScene(Scenes.FinderGame.ToString());
        } else {
            SceneLoader.Instance.SwitchToScene(Scenes.FinderGame);
        }
    }
    /// <summary>
    /// name is a 1-based index: "2" hides all hands and then shows Hands[1]; a non-numeric name
    /// makes int.Parse throw.
    /// </summary>
    public void OnBtnChangeColorHand(string name, bool start = false) {
        if (!start) AudioController.PlaySound("N_2");
        Progress.game.Hand = name;
        Hands.ForEach(i => {
            i.SetActive(false);
        });
        Hands[int.Parse(name) - 1].SetActive(true);
    }
    /// <summary>
    /// Child 1 of each UI nail button is its selection mark, shown only on the button whose name
    /// matches.
    /// </summary>
    public void OnBtnChangeNails(string name, bool start = false) {
        if (!start) { AudioController.PlaySound("Button_05"); tutorial.gameObject.SetActive(true); }
        foreach (var item in ButtonsNailsUI) {
            if (item.gameObject.name == name) {
                item.transform.GetChild(1).gameObject.SetActive(true);
            } else {
                item.transform.GetChild(1).gameObject.SetActive(false);
            }
        }
        Progress.game.Nail = name;
        GameManager.instance.ChangeNails(name);
        GameManager.instance.SetNandNails();
    }

    void OnBtnConfirmNailsClick() {
    }

    /// <summary>
    /// Clears copy buttons, resets the GameManager, raises the settings bar and reapplies nail "8"
    /// and hand "1" with their sounds.
    /// </summary>
    void OnBtnResetNailsClick() {
        OffCopyBtn();
        GameManager.instance.ResetGameManager();
        GameManager.instance.Set();
        panelButton.SetActive(false);
        ShowSettingsBar(true);
        OnBtnChangeNails("8");
        OnBtnChangeColorHand("1");
    }

    /// <summary>
    /// Showing moves the panel to 125.1 in 1 s and then settles it at 114.1 in 0.4 s; hiding moves
    /// it to -153 in 1 s and then runs action, which the show path ignores.
    /// </summary>
    void ShowSettingsBar(bool ShowSettingBar, Action action = null) {
        if (ShowSettingBar) {
            NailPanel.DOAnchorPos(new Vector2(0, 125.1f), 1).OnComplete(() => {
                NailPanel.DOAnchorPos(new Vector2(0, 114.1f), 0.4f);
            });
        } else if (!ShowSettingBar) {
            NailPanel.DOAnchorPos(new Vector2(0, -153), 1).OnComplete(() => {
                if (action != null) {
                    action();
                }
            });
        }
    }

    /// <summary>
    /// Asks the Android plugin to open the last saved image.
    /// </summary>
    void OnBtnGalerryClick() {
        OffCopyBtn();
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass cls = new AndroidJavaClass("com.example.unityplagin.PlaginClass");
        // The folder lies four directory levels above persistentDataPath; pathImg is the value
        // last stored by SaveFile.
        cls.CallStatic("Call", currentActivity, Application.persistentDataPath + "/../../../../" + folderName + "/" + Progress.game.pathImg);
    }
    void onBtnPermissionClick() {
        // On grant the button hides and the user is told to restart, since this run treats the
        // permission as still pending.
        Permission.VerifyStorage(hasBeenGranted => {
            if (hasBeenGranted) {
                UnityAndroidExtras.instance.makeToast("please restart the game.", 1);
                IsGamePermission = true;
                btnPermisson.gameObject.SetActive(false);
            } else {
                UnityAndroidExtras.instance.makeToast("no permission.", 1);
            }
        });
    }

    void OnBtnSreenshootClick() {
        tutorial.gameObject.SetActive(false);
        OffCopyBtn();
        // Checks run in order: granted this run asks for a restart, no permission at all shows the
        // prompt, otherwise the photo is taken.
        if (IsGamePermission) { UnityAndroidExtras.instance.makeToast("please restart the game.", 1); return; }
        if (!Progress.game.IsPermission && !IsGamePermission) { ShowPermission(); return; }
        AudioController.PlaySound("camera_1");
        StartCoroutine(FlashPhoto());
    }

    /// <summary>
    /// Starts the flash and capture whatever value the callback reports.
    /// </summary>
    private void RequastPermision(bool obj) {
        Debug.Log("222" + obj);
        StartCoroutine(FlashPhoto());
    }

    void OnBtnSaveClick() {
        // Saves tex, the texture from the last CaptureScreenshotCoroutine.
        StartCoroutine(ScreenshotManager.Save("Nail Salon Photo ", folderName, true, tex));
    }

    void OnBtnShareClick() {
        StartCoroutine(ShareScreenshot());
    }

    /// <summary>
    /// Waits for the end of frame, renders the main camera into a temporary render texture and
    /// reads it into tex; target and active texture are reset afterwards so the camera draws to the
    /// screen again.
    /// </summary>
    IEnumerator CaptureScreenshotCoroutine(int width, int height) {
        yield return new WaitForEndOfFrame();
        RenderTexture rt = new RenderTexture(width, height, 24);
        Camera.main.targetTexture = rt;
        if (tex != null) Destroy(tex);
        tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        Camera.main.Render();
        RenderTexture.active = rt;
        tex.ReadPixels(new UnityEngine.Rect(0, 0, width, height), 0, 0);
        Camera.main.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);
    }

    IEnumerator ShareScreenshotCoroutine(int width, int height) {
        yield return new WaitForEndOfFrame();
        RenderTexture rt = new RenderTexture(width, height, 24);
        Camera.main.targetTexture = rt;
        Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
        Camera.main.Render();
        RenderTexture.active = rt;
        screenShot.ReadPixels(new UnityEngine.Rect(0, 0, width, height), 0, 0);
        Camera.main.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);
    }
    /// <summary>
    /// The overlay starts at alpha 0.6 and loses 0.5 per real second, so it fades in about 1.2 s
    /// even when timeScale is 0.
    /// </summary>
    IEnumerator FlashPhoto() {
        Flash.gameObject.SetActive(true);
        Flash.color = new Color(255, 255, 255, 0.6f);
        var tempColor = Flash.color;
        StartCoroutine(ShowPhoto());
        while (tempColor.a > 0) {
            tempColor.a -= 0.5f * Time.unscaledDeltaTime;
            Flash.color = tempColor;
            yield return null;
        }
        Flash.gameObject.SetActive(false);
    }
    /// <summary>
    /// The capture runs at the end of this frame, before the one-frame yield below, so it records
    /// the scene before hand and nails are moved and offObjects hidden.
    /// </summary>
    IEnumerator ShowPhoto() {
        backPhoto.SetActive(true);
        StartCoroutine(CaptureScreenshotCoroutine(Screen.width, Screen.height));
        yield return null;
        backPhotoFaska.SetActive(true);
        tranHand.localPosition = new Vector3(0, 0, 0);
        tranHand.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        // These transforms must match the values HidePhoto restores.
        GameManager.instance.transform.localPosition = new Vector3(-0.26f, 0.53f, 0);
        GameManager.instance.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        offObjects.ForEach(i => {
            i.gameObject.SetActive(false);
        });

        PhotoPanel.SetActive(true);
        BtnPanel.SetActive(true);
    }
    /// <summary>
    /// Undoes ShowPhoto: restores hand and GameManager transforms, re-shows offObjects and hides
    /// the photo panels.
    /// </summary>
    void HidePhoto() {
        tranHand.localPosition = new Vector3(0, 0, 0);
        tranHand.localScale = new Vector3(1, 1, 1);
        GameManager.instance.transform.localPosition = new Vector3(-0.3435138f, 0.95f, 0);
        GameManager.instance.transform.localScale = new Vector3(1f, 1f, 1);
        offObjects.ForEach(i => {
            i.gameObject.SetActive(true);
        });

        PhotoPanel.SetActive(false);
        BtnPanel.SetActive(false);
        backPhoto.SetActive(false);
        backPhotoFaska.SetActive(false);
    }

    public IEnumerator ShareScreenshot() {
        // The button is disabled while the file is written and the intent sent, then re-enabled.
        btnShare.enabled = false;
        yield return new WaitForEndOfFrame();
        #region Share
        byte[] dataToSave = tex.EncodeToPNG();
        // The name has second resolution, so two shares in the same second write the same file.
        string destination = Path.Combine(Application.persistentDataPath, System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");
        File.WriteAllBytes(destination, dataToSave);
        if (!Application.isEditor) {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            // The file is in app-private storage, so it is shared as a content URI from the app's
            // FileProvider (authority "<app id>.fileprovider"), readable by the target app.
            AndroidJavaClass uriClass = new AndroidJavaClass("androidx.core.content.FileProvider");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("getUriForFile", currentActivity, Application.identifier + ".fileprovider", new AndroidJavaObject("java.io.File", destination));
            intentObject.Call<AndroidJavaObject>("addFlags", intentClass.GetStatic<int>("FLAG_GRANT_READ_URI_PERMISSION"));
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            // setType replaces the type, so the later "image/png" is the one sent.
            intentObject.Call<AndroidJavaObject>("setType", "text/plain");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "Nail Salon");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "SUBJECT");
            intentObject.Call<AndroidJavaObject>("setType", "image/png");
            currentActivity.Call("startActivity", intentObject);
        }
        #endregion
        btnShare.enabled = true;
    }

    /// <summary>
    /// After a save finishes, plays a sound, shows a toast and rechecks whether the gallery button
    /// should appear.
    /// </summary>
    void ScreenshotManager_ScreenshotFinishedSaving() {
        AudioController.PlaySound("Save");
        UnityAndroidExtras.instance.makeToast("Save.", 1);
        btnGallery.gameObject.SetActive(IsShowGallety());
    }

    /// <summary>
    /// Stores the saved path reported by ScreenshotManager so the gallery button can open that
    /// image.
    /// </summary>
    void SaveFile(string path) {
        Progress.game.pathImg = path;
    }

    /// <summary>
    /// True only when the folder exists and holds at least one file counted by DirCount.
    /// </summary>
    bool IsShowGallety() {
        if (Directory.Exists(Application.persistentDataPath + "/../../../../" + folderName)) {
            if (DirCount(new DirectoryInfo(Application.persistentDataPath + "/../../../../" + folderName)) > 0) {
                return true;
            } else {
                return false;
            }
        } else {
            return false;
        }
    }
    /// <summary>
    /// Counts files directly in d whose extension contains "png"; the check is case-sensitive, so
    /// ".PNG" is not counted, and subfolders are not searched.
    /// </summary>
    public int DirCount(DirectoryInfo d) {
        int i = 0;
        FileInfo[] fis = d.GetFiles();
        foreach (FileInfo fi in fis) {
            if (fi.Extension.Contains("png")) {
                i++;
            }
        }
        return i;
    }

    void ShowPermission() {
        UnityAndroidExtras.instance.makeToast("you need permission to save the image.", 2);
        StartCoroutine(Blick());
    }

    /// <summary>
    /// t grows by deltaTime / 1.5 each frame, so the curve runs over about 1.5 s; at 0.02 s per
    /// frame that is about 75 frames, scaling x and y equally.
    /// </summary>
    IEnumerator Blick() {
        float t = 0;
        while (t <= 1) {
            t += Time.deltaTime / timeBlickButton;
            btnPermisson.gameObject.transform.GetComponent<RectTransform>().localScale = new Vector3(CurveButton.Evaluate(t), CurveButton.Evaluate(t), 1);
            yield return null;
        }
    }
    void OnbntYesPanelCopyClick() {
        panel.SetActive(false);
        // Copies nail id to every other nail from 1 to 5: id 3 calls Copy(3,1), Copy(3,2),
        // Copy(3,4) and Copy(3,5).
        int id = int.Parse(NameClickCopy);
        for (int i = 1; i < 6; i++) {
            if (i != id) {
                GameManager.instance.Copy(id, i);
            }
        }
        OffCopyBtn();
    }

    /// <summary>
    /// Only stores the name and opens the confirm panel; the copy happens on Yes.
    /// </summary>
    void OnBtnCopyClick(string name) {
        NameClickCopy = name;
        panel.SetActive(true);
    }
    /// <summary>
    /// Clears both the static value and the list, so the next Start turns no copy buttons back on.
    /// </summary>
    void OffCopyBtn() {
        NailCopyBtn = string.Empty;
        foreach (var item in btnCopyList) {
            item.gameObject.SetActive(false);
        }
        nailCopyList.Clear();
    }
}
