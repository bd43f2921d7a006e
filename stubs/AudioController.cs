// Stand-in for the audio toolkit's controller: prints what would play. No sound here.
using UnityEngine;

public static class AudioController
{
    public static void PlayMusic(string audioID, Transform parentObj = null) { Debug.Log("Music: " + audioID); }
    public static void SetMusicVolume(float volume) { Debug.Log("Music volume: " + volume.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
    public static void PlaySound(string audioID) { Debug.Log("Sound: " + audioID); }
}
