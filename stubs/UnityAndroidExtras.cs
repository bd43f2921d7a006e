// Stand-in for the Android extras plug-in: a toast is printed, there being no Android screen here.
using UnityEngine;

public class UnityAndroidExtras
{
    public static readonly UnityAndroidExtras instance = new UnityAndroidExtras();
    public void makeToast(string text, int duration) { Debug.Log("Toast: " + text); }
}
