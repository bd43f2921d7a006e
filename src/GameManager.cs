using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Kept across scenes; a later copy destroys itself. Owns the five decorated nails of fingers
/// "1".."5", made from the prefab "Nail" on the places in NailsManager.Nails.
/// </summary>
public class GameManager : MonoBehaviour {
    public static GameManager instance;
    public NailsManager NailsManager;
    private List<Nail> nails = new List<Nail>();
    private string nailShape;

    private void Awake() {
        if (instance != null && instance != this) {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        Set();
    }

    private void OnDestroy() {
        if (instance == this) instance = null;
    }

    private Nail CurrentNail {
        get { return nails[int.Parse(Progress.game.Finger) - 1]; }
    }

    /// <summary>
    /// Makes five plain nails, one on each place.
    /// </summary>
    public void Set() {
        nailShape = null;
        for (int i = 0; i < NailsManager.Nails.Count; i++) {
            GameObject nail = Instantiate(Resources.Load("Nail")) as GameObject;
            nail.name = (i + 1).ToString();
            nail.transform.SetParent(transform);
            nails.Add(nail.GetComponent<Nail>());
            PutOnPlace(i);
        }
    }

    /// <summary>
    /// Destroys the nails with all they carry.
    /// </summary>
    public void ResetGameManager() {
        nails.ForEach(i => Destroy(i.gameObject));
        nails.Clear();
    }

    /// <summary>
    /// Gives every nail the sprite of the art "nail{name}". Nails that already have this shape are
    /// left alone, so their paint survives a return to the hand.
    /// </summary>
    public void ChangeNails(string name) {
        if (nailShape == name) return;
        nailShape = name;
        Sprite shape = (Resources.Load(string.Format("nail{0}", name)) as GameObject).GetComponent<SpriteRenderer>().sprite;
        nails.ForEach(i => i.GetComponent<SpriteRenderer>().sprite = shape);
    }

    public void SetNandNails() {
        for (int i = 0; i < nails.Count; i++) {
            PutOnPlace(i);
        }
        ShowNail(true);
    }

    public void ShowNail(bool show) {
        nails.ForEach(i => i.gameObject.SetActive(show));
    }

    /// <summary>
    /// Puts the current finger's nail on the big nail t and hides the other four.
    /// </summary>
    public void SetFinderNails(Transform t) {
        ShowNail(false);
        CurrentNail.gameObject.SetActive(true);
        CurrentNail.transform.position = t.position;
        CurrentNail.transform.localScale = t.localScale;
    }

    public void ChangeTool(string name) {
        CurrentNail.ChangeTool(name);
    }

    public void BoxCollider(bool enable) {
        CurrentNail.BoxColider(enable);
    }

    public void BackStep() {
        CurrentNail.BackStep();
    }

    public void SetPatternNails(string name) {
        CurrentNail.SetPattern1(name);
    }

    public void SetPattern2Nails(string name) {
        CurrentNail.SetPattern2(name);
    }

    public void SetStikerNails(string name) {
        CurrentNail.SetStiker(name);
    }

    public void SetJewelryNails(string name) {
        CurrentNail.SetJewelry(name);
    }

    /// <summary>
    /// Replaces nail "to" with a copy of nail "from" (ids 1 to 5), on the place of "to".
    /// </summary>
    public void Copy(int from, int to) {
        Destroy(nails[to - 1].gameObject);
        GameObject copy = Instantiate(nails[from - 1].gameObject);
        copy.name = to.ToString();
        copy.transform.SetParent(transform);
        nails[to - 1] = copy.GetComponent<Nail>();
        PutOnPlace(to - 1);
    }

    private void PutOnPlace(int index) {
        Transform place = NailsManager.Nails[index].transform;
        nails[index].transform.position = place.position;
        nails[index].transform.localScale = place.localScale;
    }
}
