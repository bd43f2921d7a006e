/*
 * Holds the OptionsPanel patterns whose sprites Nail swaps, frames and tints.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class Pattern2Manager : MonoBehaviour {
    public List<OptionsPanel> Patterns = new List<OptionsPanel>();	
}
