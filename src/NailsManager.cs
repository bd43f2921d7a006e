/*
 * Holds a material and a list of nail objects set in the Inspector; it has no behavior of its own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class NailsManager : MonoBehaviour {
    public Material mat;
    public List<GameObject> Nails = new List<GameObject>();
    private void Start () {
    }
}
