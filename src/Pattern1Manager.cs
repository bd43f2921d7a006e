/*
 * Holds the pattern sprites that Nail shows, hides and tints by object name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class Pattern1Manager : MonoBehaviour {
    public List<SpriteRenderer> Patterns = new List<SpriteRenderer>();
	
}
