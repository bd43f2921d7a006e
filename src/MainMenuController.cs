/*
 * Runs the main menu. On wake it clears GameView's copy-button value and records write-storage
 * permission in saved progress. On start it plays the menu music at 0.7 volume and begins lighting
 * stars. A coroutine lights at most one hidden star every 0.8 to 2.5 seconds, and Update counts
 * each lit star's time and hides it after four seconds. Each item's time field is shared by both,
 * with zero meaning the star is free again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
public class MainMenuController : MonoBehaviour
{
    public List<GameObject> stars = new List<GameObject>();
    List<item> starsItem = new List<item>();
    class item
    {
        public GameObject star;
        public float time;
    }
    float time;
    List<GameObject> useList = new List<GameObject>();
    string BackMusic = "Menu";

    private void Awake()
    {
        GameView.NailCopyBtn = string.Empty;



        // The permission check runs only while the saved flag is false, and nothing here sets it
        // back to false.
        if (!Progress.game.IsPermission)
        {
            if (UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE))
            {
                Progress.game.IsPermission = true;
                Debug.Log(true);
            }
            else
            {
                Debug.Log(false);
            }
        }
    }


    void Start()
    {
        foreach (var item in stars)
        {
            starsItem.Add(new item { star = item });
        }

        StartCoroutine(StarsnewTimer());

        AudioController.PlayMusic(BackMusic, null);
        AudioController.SetMusicVolume(0.7f);
    }

    IEnumerator StarsnewTimer()
    {
        while (true)
        {
            int count = 0;
            // Up to ten random picks are tried per tick. If every pick hits a busy star, nothing
            // lights this round, which bounds the loop when all stars are lit.
            while (count < 10)
            {
                int inx = UnityEngine.Random.Range(0, starsItem.Count);
                if (!starsItem[inx].star.activeInHierarchy && starsItem[inx].time == 0)
                {
                    starsItem[inx].star.SetActive(true);
                    float s = UnityEngine.Random.Range(0.2f, 1.2f);
                    // The scale goes on the first child, so the star's own transform keeps its
                    // size.
                    starsItem[inx].star.transform.GetChild(0).transform.localScale = new Vector3(s, s, s);
                    break;
                }
                count++;
            }
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.8f, 2.5f));
        }
    }

    void Update()
    {
        foreach (var item in starsItem)
        {
            if (item.star.activeInHierarchy)
            {
                item.time += Time.deltaTime;
                // At 60 frames per second, for example, about 240 frames pass before the star
                // hides. Resetting time to zero lets StarsnewTimer pick it again.
                if (item.time >= 4)
                {
                    item.star.SetActive(false);
                    item.time = 0;
                }
            }

        }
    }

    /// <summary>
    /// Each round hides every star and then lights a random set of distinct stars with 0.1 to 0.6
    /// second gaps. It then waits for the summed gaps plus 3.5 seconds before starting over.
    /// </summary>
    IEnumerator StarsTimer()
    {
        while (true)
        {
            time = 0;
            stars.ForEach(a => { a.gameObject.SetActive(false); });

            useList.Clear();
            for (int i = 0; i < UnityEngine.Random.Range(1, 6); i++)
            {
                int inx;
                while (true)
                {
                    inx = UnityEngine.Random.Range(0, stars.Count - 1);
                    if (useList.Find(it => it == stars[inx]) == null)
                    {
                        useList.Add(stars[inx]);
                        stars[inx].SetActive(true);
                        float s = UnityEngine.Random.Range(0.4f, 1.2f);
                        stars[inx].transform.localScale = new Vector3(s, s, s);
                        break;
                    }
                }
                float t = UnityEngine.Random.Range(0.1f, 0.6f);
                time += t;
                yield return new WaitForSeconds(t);
            }
            time += 3.5f;
            yield return new WaitForSeconds(time);
        }
    }
}
