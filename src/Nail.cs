/*
 * Manages the decorations on one nail: two pattern layers, plus stickers and jewelry placed
 * freely. Each pattern manager is loaded from Resources the first time it is needed and placed at
 * the nail's origin. Each sticker and jewel is built from a frame prefab, given a sprite and added
 * to a list, and a per-kind counter sets its depth, sorting order and name. While the nail is
 * enabled, color bar changes go to the visible pattern of the tool named in
 * Progress.game.CurentTool ("2" for pattern 1, "3" for pattern 2). ChangeTool and BackStep also
 * handle "4" for stickers and "5" for jewelry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;
using UnityEngine;
using DG.Tweening;

public class Nail : MonoBehaviour {
    public Pattern1Manager pattern1Manager;
    public Pattern2Manager pattern2Manager;
    public List<OptionsPanel> pattert2Options = new List<OptionsPanel>();
    public List<OptionsPanel> stikersOptions = new List<OptionsPanel>();
    public List<OptionsPanel> jewelryOptions = new List<OptionsPanel>();
    /// <summary>
    /// Holds the last color that ColorChange applied to either pattern layer.
    /// </summary>
    private Color curenntPattern1Color = Color.white;

    /// <summary>
    /// Each placement raises its counter twice. The first sticker gets z = 200 - 11 = 189, a
    /// sorting offset of 12 and the name "13_ds"; the next gets z = 187, an offset of 14 and the
    /// name "15_ds". Jewelry starts at 100, so its offsets stay above the stickers' while the
    /// sticker counter is lower.
    /// </summary>
    private int stikerslayer = 11;
    private int jewelrylayer = 100;
    /// <summary>
    /// The subscription exists only while the nail is enabled, so a disabled nail ignores the color
    /// bar.
    /// </summary>
    private void OnEnable(){
        ColorBarView.OnColorChange += ColorChange;
    }
    private void OnDisable(){
        ColorBarView.OnColorChange -= ColorChange;
    }
    public void SetPattern1(string name){
        if(IsPattern1Manager()){
            // All patterns are hidden, then the one named "pattern" + name is shown, so "3" shows
            // "pattern3". If no child matches, Find returns null and the call throws. The color is
            // reset to white afterwards.
            pattern1Manager.Patterns.ForEach(i=>i.gameObject.SetActive(false));
            pattern1Manager.Patterns.Find(i=>i.gameObject.name==string.Format("pattern{0}",name)).gameObject.SetActive(true);
            ColorChange(Color.white);
        }
    }
    public void SetPattern2(string name){
        if(IsPattern2Manager()){
            pattern2Manager.Patterns.ForEach(i=>i.gameObject.SetActive(false));
            // The sprite comes from the Resources prefab "2patt_" + name and goes onto the child
            // named "p2_" + name, which gets sorting order 10, becomes visible and shows its
            // frame.
            GameObject textureSpriteSource = Resources.Load(string.Format("2patt_{0}",name)) as GameObject;
            pattern2Manager.Patterns.Find(i=>i.gameObject.name==string.Format("p2_{0}",name)).sprite.sprite = textureSpriteSource.GetComponent<SpriteRenderer>().sprite;
            pattern2Manager.Patterns.Find(i => i.gameObject.name == string.Format("p2_{0}", name)).sprite.sortingOrder = 10;
            pattern2Manager.Patterns.Find(i=>i.gameObject.name==string.Format("p2_{0}",name)).gameObject.SetActive(true);
            pattern2Manager.Patterns.Find(i=>i.gameObject.name==string.Format("p2_{0}",name)).ShowFrame();
            ColorChange(Color.white);
        }
    }
    public void SetStiker(string name){
            // Painting and its collider are removed before the new decoration is created.
            BoxColider(false);
            // OnFrameShow is broadcast with false before the new frame is instantiated.
            OptionsPanel.OnFrameShow.Invoke(false);
            GameObject nailStikers = Instantiate(Resources.Load(string.Format("FrameStikers"))) as GameObject;
            nailStikers.transform.SetParent(transform);
            OptionsPanel options = nailStikers.GetComponent<OptionsPanel>();
            options.nail = this; 
            options.RandomScale();
            // A higher counter gives a smaller local z, so later stickers get different depths.
            options.transform.localPosition = new Vector3(0,0, 200 - stikerslayer);
            GameObject textureSpriteSource = Resources.Load(string.Format("sticker{0}",name)) as GameObject;
            options.sprite.sprite = textureSpriteSource.GetComponent<SpriteRenderer>().sprite;
            // This increment feeds the sorting order; the second increment below feeds the name,
            // so the name is always one above.
            options.sprite.sortingOrder = options.sprite.sortingOrder + (stikerslayer+=1);
            nailStikers.SetActive(true);
            nailStikers.name = (stikerslayer+=1) + "_ds";
            stikersOptions.Add(options);
    }
    public void SetJewelry(string name){
            BoxColider(false);
            OptionsPanel.OnFrameShow.Invoke(false);
            GameObject JewelryObject = Instantiate(Resources.Load(string.Format("FrameJewelry"))) as GameObject;
            JewelryObject.transform.SetParent(transform);
            OptionsPanel options = JewelryObject.GetComponent<OptionsPanel>();
            options.nail = this; 
            options.RandomScale();
            // Same depth and ordering scheme as stickers, but driven by the jewelry counter.
            options.transform.localPosition = new Vector3(0,0, 200 - jewelrylayer);
            GameObject texturJewelryeSource = Resources.Load(string.Format("Jewelry{0}",name)) as GameObject;
            options.sprite.sprite = texturJewelryeSource.GetComponent<SpriteRenderer>().sprite;
            options.sprite.sortingOrder = options.sprite.sortingOrder + (jewelrylayer+=1);
            JewelryObject.SetActive(true);
            JewelryObject.name = (jewelrylayer+=1) + "_dj";
            jewelryOptions.Add(JewelryObject.GetComponent<OptionsPanel>());  
    }
    /// <summary>
    /// Any non-empty arg2 makes the call do nothing. Otherwise it tints only the active pattern of
    /// the current tool. The checks can create a missing pattern manager as a side effect.
    /// </summary>
    private void ColorChange(Color color, string arg2 = "")
    {
        if (IsPattern1Manager() && Progress.game.CurentTool == "2" && string.IsNullOrEmpty(arg2))
        {
            curenntPattern1Color = color;
            if (pattern1Manager.Patterns.Find(i => i.gameObject.activeInHierarchy) != null)
            {
                pattern1Manager.Patterns.Find(i => i.gameObject.activeInHierarchy).gameObject.GetComponent<SpriteRenderer>().color = color;
            }
        }
        if (IsPattern2Manager() && Progress.game.CurentTool == "3" && string.IsNullOrEmpty(arg2))
        {
            curenntPattern1Color = color;
            if (pattern2Manager.Patterns.Find(i => i.gameObject.activeInHierarchy) != null)
            {
                pattern2Manager.Patterns.Find(i => i.gameObject.activeInHierarchy).GetComponent<OptionsPanel>().sprite.color = color;
            }
        }
    }

    /// <summary>
    /// This never returns false. A missing manager is loaded from the Resources prefab "Pattern1",
    /// then parented and centred on the nail.
    /// </summary>
    private bool IsPattern1Manager()
    {
        if (pattern1Manager != null)
        {
            return true;
        }
        else
        {
            pattern1Manager = (Instantiate(Resources.Load("Pattern1")) as GameObject).GetComponent<Pattern1Manager>();
            pattern1Manager.transform.SetParent(transform);
            pattern1Manager.transform.localPosition = Vector3.zero;
            return true;
        }
    }

    /// <summary>
    /// Same lazy loading as pattern 1, using the Resources prefab "Pattern2".
    /// </summary>
    private bool IsPattern2Manager()
    {
        if (pattern2Manager != null)
        {
            return true;
        }
        else
        {
            pattern2Manager = (Instantiate(Resources.Load("Pattern2")) as GameObject).GetComponent<Pattern2Manager>();
            pattern2Manager.transform.SetParent(transform);
            pattern2Manager.transform.localPosition = Vector3.zero;
            return true;
        }
    }

    /// <summary>
    /// Every panel must have a first child with at least three children. The third one is hidden on
    /// all stickers, jewels and pattern-2 panels, then shown again only for the group that matches
    /// the tool.
    /// </summary>
    public void ChangeTool (string tool){
        stikersOptions.ForEach(i => i.transform.GetChild(0).transform.GetChild(2).gameObject.SetActive(false));
        jewelryOptions.ForEach(i => i.transform.GetChild(0).transform.GetChild(2).gameObject.SetActive(false));
        if(IsPattern2Manager()){
            pattern2Manager.Patterns.ForEach(i => i.transform.GetChild(0).transform.GetChild(2).gameObject.SetActive(false));
        }
        if (tool == "3"){
            if(IsPattern2Manager()){
                pattern2Manager.Patterns.ForEach(i => i.transform.GetChild(0).transform.GetChild(2).gameObject.SetActive(true));
            }
        }
        else if (tool == "4"){
            stikersOptions.ForEach(i => i.transform.GetChild(0).transform.GetChild(2).gameObject.SetActive(true));
        }
        else if (tool == "5"){
            jewelryOptions.ForEach(i => i.transform.GetChild(0).transform.GetChild(2).gameObject.SetActive(true));
        }
    }
    /// <summary>
    /// The lists are searched in this order: pattern 2, stickers, jewelry. Only the first match is
    /// removed. Removing a sticker or jewel lowers its counter by one.
    /// </summary>
    public void RemoveInListtObject(string name){
        if(pattert2Options.Find(i=> i.gameObject.name == name) != null){
            pattert2Options.Remove(pattert2Options.Find(i=> i.gameObject.name == name));
        }
        else if(stikersOptions.Find(i=> i.gameObject.name == name)!=null){
            stikersOptions.Remove(stikersOptions.Find(i=> i.gameObject.name == name));
            stikerslayer--;
        }
        else if(jewelryOptions.Find(i=> i.gameObject.name == name)!=null){
            jewelryOptions.Remove(jewelryOptions.Find(i=> i.gameObject.name == name));
            jewelrylayer--;
        }
    }
    /// <summary>
    /// The pattern tools hide every pattern in that layer. The sticker and jewelry tools destroy
    /// the most recently placed item and drop it from its list, and the layer counters are left
    /// unchanged. This method uses the manager fields directly, without the lazy loading.
    /// </summary>
    public void BackStep()
    {
        if (Progress.game.CurentTool == "2")
        {
            pattern1Manager.Patterns.ForEach(i => i.gameObject.SetActive(false));
        }
        else if(Progress.game.CurentTool == "3")
        {
            pattern2Manager.Patterns.ForEach(i => i.gameObject.SetActive(false));
        }
        else if (Progress.game.CurentTool == "4")
        {
            if (stikersOptions.Count > 0)
            {
                Destroy(stikersOptions.Last().gameObject);
                stikersOptions.Remove(stikersOptions.Last());            
            }
        }
        else if(Progress.game.CurentTool == "5")
        {
            if (jewelryOptions.Count > 0)
            {
                Destroy(jewelryOptions.Last().gameObject);
                jewelryOptions.Remove(jewelryOptions.Last());
            }
        }

    }
    /// <summary>
    /// false removes the painting component and collider, and true adds each one back only if
    /// missing. Destroy takes effect at the end of the frame, so calling true in the same frame
    /// still sees the old components.
    /// </summary>
    public void BoxColider(bool enable){
        if(!enable){
            if(GetComponent<PaintingTexture>()!=null){
                Destroy(GetComponent<PaintingTexture>());
            }
            if(GetComponent<BoxCollider2D>()!=null){
                Destroy(GetComponent<BoxCollider2D>());
            }
        }
        else{
            if(GetComponent<BoxCollider2D>()==null){
                this.gameObject.AddComponent<BoxCollider2D>();
            }
            if(GetComponent<PaintingTexture>()==null){
                this.gameObject.AddComponent<PaintingTexture>();
            }
        }
    }
}
