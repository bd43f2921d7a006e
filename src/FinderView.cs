/*
 * Drives the nail-decorating screen: on enable it wires the tool, pattern, sticker and jewelry
 * buttons to handlers that pass the button's name to GameManager, and on disable it removes those
 * listeners and unsubscribes from the static OnShowTool and OnShowEraserBtn events. Awake
 * activates the hand and nail objects chosen in Progress.game and parks the settings bar
 * off-screen. Start then selects tool "1" without a sound and sends StartColor to the color bar.
 * Choosing a tool stores it in Progress.game.CurentTool and either hides the settings bar (tool
 * "1") or slides it in with that tool's bar as the scroll content.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using FenveFen;

public class FinderView : MonoBehaviour
{
    public Button BtnConfirm;
    public Button BtnBackStep;
    public Button BtnEraser;
    public EventManager eventManager;
    public RectTransform SettingsBar;
    

    /// <summary>
    /// Color sent to the color bar when the eraser button is clicked.
    /// </summary>
    public Color Eras;
    public Color StartColor;
    
    #region FinderGame1

    [Header("Finder Game 1")]
    public GameObject FinderGame1;
    /// <summary>
    /// One object per hand option, picked with a 1-based number string, so "2" activates
    /// Finders[1].
    /// </summary>
    public List<GameObject> Finders = new List<GameObject>();
    public List<GameObject> FindersNails = new List<GameObject>();
    public ScrollRect scroll;
    
    #endregion
    
    #region FinderGame2

    [Header("Finder Game 2")]
 #region Tools

 [Header("Tools")] 
 public List<GameObject> ToolsGameObj = new List<GameObject>();
 /// <summary>
 /// Each button's GameObject name is the tool id passed on; child 0 of each button is turned on
 /// only for the selected tool.
 /// </summary>
 public List<Button> Tools = new List<Button>();
 /// <summary>
 /// Matched to tools by name, so every tool id other than "1" needs an entry with the same name
 /// here, or Find returns null.
 /// </summary>
 public List<GameObject> ToolsBar = new List<GameObject>();
 /// <summary>
 /// Shown and hidden together by ShowTool; it must contain an object named "ButtonEraser".
 /// </summary>
 public List<GameObject> offTool = new List<GameObject>();
 
    #endregion
 

 
 #region BrushPanel

 [Header("ToolsBrush")] 
 public List<Button> ToolsBrush = new List<Button>();
 public List<Image> ImgToolsBrush = new List<Image>();
 
 #endregion

 #region Patterns
 [Header("ToolsPattern1")] 
 public List<Button> Pattern1Buttons = new List<Button>();
  public List<Button> Pattern2Buttons = new List<Button>();
  public List<Button> StikersButtons = new List<Button>();
  public List<Button> JewelrysButtons = new List<Button>();
  #endregion

  #endregion
  
 public GameObject colorPanel;
 
 private GameObject newGameObject;
 
 /// <summary>
 /// Starting with empty lambdas means Invoke always has a delegate to call, even before any
 /// subscriber is added.
 /// </summary>
 public static Action<string> OnChangeTool = a => { };
 public static Action<bool> OnShowTool = a => { };
 public static Action<bool> OnShowEraserBtn = a => { };
 private static int layer = 5;
 private bool showSettings;
 /// <summary>
 /// Starts true, so a first ShowTool(true) call returns early and changes nothing.
 /// </summary>
 private bool isShowTool = true;

 

    


 #region Awake - Start

    private void OnEnable()
    {
        BtnConfirm.onClick.AddListener(OnBtnConfirmClick);
        
        // Each lambda captures its own button i, so a click forwards that button's name rather
        // than the last one in the list.
        Tools.ForEach(i =>
        {
            i.onClick.AddListener(() =>
            {
                OnBtnChangeTool(i.gameObject.name);
            });
        });
        
        Pattern1Buttons.ForEach(i =>
        {
            i.onClick.AddListener(() =>
            {
                OnBtnPattern1Click(i.gameObject.name);
            });
        });
        
        Pattern2Buttons.ForEach(i =>
        {
            i.onClick.AddListener(() =>
            {
                OnBtnPattern2Click(i.gameObject.name);
            });
        });
        
        
       StikersButtons.ForEach(i =>
        {
            i.onClick.AddListener(() =>
            {
                OnBtnStikersClick(i.gameObject.name);
            });
        });
       
       JewelrysButtons.ForEach(i =>
       {
           i.onClick.AddListener(() =>
           {
               OnBtnJewelryClick(i.gameObject.name);
           });
       });
       
       BtnBackStep.onClick.AddListener(OnBtnBackClick);
       
       BtnEraser.onClick.AddListener(OnBtnEraserClick);
       
       OnShowTool += ShowTool;
       OnShowEraserBtn += ShowEraserBtn;
       
       
       
       
    }

    private void OnDisable()
    {
       // RemoveAllListeners also drops any listeners that other code added to these buttons.
       BtnConfirm.onClick.RemoveAllListeners();
       
       Tools.ForEach(i =>
       {
           i.onClick.RemoveAllListeners();
       });
       
       Pattern1Buttons.ForEach(i =>
       {
           i.onClick.RemoveAllListeners();
       });
       
       Pattern2Buttons.ForEach(i =>
       {
           i.onClick.RemoveAllListeners();
       });
       
       StikersButtons.ForEach(i =>
       {
           i.onClick.RemoveAllListeners();
       });
       
       JewelrysButtons.ForEach(i =>
       {
           i.onClick.RemoveAllListeners();
       });
       
       BtnBackStep.onClick.RemoveAllListeners();
       
       BtnEraser.onClick.RemoveAllListeners();
       
       
       // The events are static and outlive this component, so without unsubscribing they would
       // keep calling a disabled view.
       OnShowTool -= ShowTool;
       
       OnShowEraserBtn -= ShowEraserBtn;
    }

    private void Awake()
    {
       
       OnBtnChangeColorHand(Progress.game.Hand);
       OnBtnChangeNails(Progress.game.Nail);
       // -153 is the hidden position, the same target that ShowSettingsBar(false) uses.
       SettingsBar.anchoredPosition = new Vector2(0f, -153f);

    }

    private void Start()
    {
      // start = true skips the click sound for this first selection.
      OnBtnChangeTool("1", true);
      ColorBarView.OnColorChange.Invoke(StartColor, string.Empty);
      AudioController.PlayMusic("Finder");
      AudioController.SetMusicVolume(0.7f);

    }
    
 #endregion
    
 
    public void OnBtnChangeColorHand(string name)
    {
        Finders.ForEach(i=>
        {
            i.SetActive(false);
        });
        // Hides every hand, then activates one; a name that is not an integer makes int.Parse
        // throw, and "0" gives index -1.
        Finders[int.Parse(name) - 1].SetActive(true);
    }
    
    
    public void OnBtnChangeNails(string name)
    {
        FindersNails.ForEach(i=>
        {
            i.SetActive(false);
        });
        FindersNails[int.Parse(name) - 1].SetActive(true);
        // The nail transform that was just activated is handed to GameManager.
        GameManager.instance.SetFinderNails(FindersNails[int.Parse(name) - 1].transform);
    }
    
    
   /// <summary>
   /// Updates the selection markers, stores and broadcasts the tool id, switches the tool object,
   /// then sets up the buttons and settings bar for that tool.
   /// </summary>
   private void  OnBtnChangeTool(string name, bool start = false)
    {
        foreach (var b in Tools)
        {
            if (b.gameObject.name == name)
            {
                b.transform.GetChild(0).gameObject.SetActive(true);
                continue;
            }
            
            b.transform.GetChild(0).gameObject.SetActive(false);
        }
        
        if (!start)
        {
            AudioController.PlaySound("N_2");
        }
        
        OnChangeTool.Invoke(name);
        Progress.game.CurentTool = name;
        GameManager.instance.ChangeTool(name);

        ChangeTools(name);

        // Tool "1" shows the eraser, hides back-step, enables the box collider and slides the
        // settings bar away; any other tool does the reverse and closes the option frame.
        if (name == "1")
        {
            BtnBackStep.gameObject.SetActive(false);
            BtnEraser.gameObject.SetActive(true);
            GameManager.instance.BoxCollider(true);
            ShowSettingsBar(false);
        }
        else
        {
            
            
            BtnBackStep.gameObject.SetActive(true);
            BtnEraser.gameObject.SetActive(false);
            GameManager.instance.BoxCollider(false);
            OptionsPanel.OnFrameShow.Invoke(false);
           
            ToolsBar.ForEach(i=>
            {
                i.gameObject.SetActive(false);
            });

            // Only the bar matching the tool stays active, and the scroll view is given its
            // RectTransform as content.
            ToolsBar.Find(i => i.gameObject.name == name).gameObject.SetActive(true);
            scroll.content = ToolsBar.Find(i => i.gameObject.name == name).gameObject.GetComponent<RectTransform>();
            ShowSettingsBar(true);


        }
    }
   
    
   private void OnBtnEraserClick()
   {
       ColorBarView.OnColorChange.Invoke(Eras, string.Empty);
       // Assumes the first entry in ToolsGameObj carries a Brush component.
       ToolsGameObj[0].GetComponent<Brush>().ShowEraser(true);
   }
   
    private void ShowEraserBtn(bool show)
    {
        BtnEraser.gameObject.SetActive(show);
        // Every change to the eraser button's visibility also sends true to
        // UIBlock.OnCanMoveMouse.
        UIBlock.OnCanMoveMouse.Invoke(true);
    }
    
   private void OnBtnBackClick()
    {
       GameManager.instance.BackStep();
    }
   
   private void OnBtnConfirmClick()
   {
       // Progress.game.Finger is copied to GameView before the scene changes.
       GameView.NailCopyBtn = Progress.game.Finger;
       OptionsPanel.OnFrameShow.Invoke(false);
       // Without a SceneLoader instance the scene is loaded directly through SceneManager, so no
       // transition is played.
       if (SceneLoader.Instance== null)
       {
           SceneManager.LoadScene(Scenes.HandGame.ToString());
       }
       else
       {
           SceneLoader.Instance.SwitchToScene(Scenes.HandGame);
       }
   }
   
    private void OnBtnPattern1Click(string name)
    {
        AudioController.PlaySound("Button_05");

        foreach (var b in Pattern1Buttons)
        {
            if (b.gameObject.name == name)
            {
                // Pattern buttons keep their selection marker at child 1, unlike tool buttons,
                // which use child 0.
                b.transform.GetChild(1).gameObject.SetActive(true);
                continue;
            }
            b.transform.GetChild(1).gameObject.SetActive(false);
        }
        
        
        GameManager.instance.SetPatternNails(name);
    }
    
    private void OnBtnPattern2Click(string name)
    {
        AudioController.PlaySound("Button_05");

        foreach (var b in Pattern2Buttons)
        {
            if (b.gameObject.name == name)
            {
                b.transform.GetChild(1).gameObject.SetActive(true);
                continue;
            }
            b.transform.GetChild(1).gameObject.SetActive(false);
        }
        GameManager.instance.SetPattern2Nails(name);

    }
    
    private void OnBtnStikersClick(string name)
    {
        AudioController.PlaySound("Button_05");

        // Sticker and jewelry buttons have no selection marker; they only play a sound and forward
        // the name.
        GameManager.instance.SetStikerNails(name);

    }
    
    private void OnBtnJewelryClick(string name)
    {
        AudioController.PlaySound("Button_05");

        GameManager.instance.SetJewelryNails(name);


    }

    private void ChangeTools(string name)
    {
        ToolsGameObj.ForEach(i =>
        {
            i.SetActive(false);
        });

        // A tool id with no matching object leaves every tool object inactive.
        if (ToolsGameObj.Find(i => i.name == name) != null)
        {
            ToolsGameObj.Find(i => i.name == name).gameObject.SetActive(true);

        }
        
    }

    private void ShowTool(bool show)
    {
        // Skips repeated calls with the same value, so the lists are not toggled again.
        if (isShowTool == show)
        {
            return;
        }
        
        if (show == true)
        {
            offTool.ForEach(i=>
            {
                i.gameObject.SetActive(show);
            });
            
            // ButtonEraser is switched off again right after the loop, so showing the tools never
            // brings back the eraser button here.
            offTool.Find(i => i.gameObject.name == "ButtonEraser").SetActive(false);
            // For tool "3" the color panel works the other way round: it is hidden when the tools
            // are shown and shown when they are hidden.
            if (Progress.game.CurentTool == "3")
            {
                ColorBarView.OnShowColorPanel.Invoke(false);
            }
        }
        else
        {
            offTool.ForEach(i =>
            {
                i.gameObject.SetActive(show);
            });
            if (Progress.game.CurentTool == "3")
            {
                    ColorBarView.OnShowColorPanel.Invoke(true);    
            }
            
        }
        
        isShowTool = show;
    }

   private void ShowSettingsBar(bool ShowSettingBar, Action action=null)
    {
        // Showing overshoots to y 125.1 over 1 s and then settles at 114.1 over 0.4 s; the exact
        // float check skips this only when the bar already rests at 114.1, so a call made
        // mid-tween starts the sequence again.
        if (ShowSettingBar && SettingsBar.anchoredPosition.y != 114.1f)
        {
            SettingsBar.DOAnchorPos(new Vector2(0f, 125.1f), 1f).OnComplete(()=>
            {
                SettingsBar.DOAnchorPos(new Vector2(0f, 114.1f), 0.4f);
            });
        }
        
        if (ShowSettingBar == false)
        {
            // Hiding slides the bar to y -153 over 1 s, and the optional callback runs only after
            // that tween completes.
            SettingsBar.DOAnchorPos(new Vector2(0f, -153f), 1f).OnComplete(() =>
            {
                action?.Invoke();
            });
        }
        
        showSettings = ShowSettingBar;
    }
}
