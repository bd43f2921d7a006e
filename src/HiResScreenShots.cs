/*
 * Renders the main camera offscreen at resWidth by resHeight when K is pressed or TakeHiResShot is
 * called. It then shows the image on the assigned sprite renderer and writes it as a PNG into the
 * Resources folder under the data path. LateUpdate clears the request flag after each capture.
 */
using UnityEngine;
using System.IO;

public class HiResScreenShots : MonoBehaviour
{
    public SpriteRenderer sprite;
    public int resWidth = 2550;
    public int resHeight = 3300;

    private bool takeHiResShot = false;
    private Sprite lastShot;

    public static string ScreenShotName(int width, int height)
    {
        return string.Format("{0}/Resources/screen_1.png", Application.dataPath);
    }

    public void TakeHiResShot()
    {
        takeHiResShot = true;
    }

    void LateUpdate()
    {
        // Using |= keeps a request made earlier through TakeHiResShot alive in frames where the
        // key is not down.
        takeHiResShot |= Input.GetKeyDown("k");
        if (takeHiResShot)
        {
            RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
            // The camera draws into rt only while it is its target, and it is set back to null
            // afterwards so later frames reach the screen again.
            Camera.main.targetTexture = rt;
            Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
            Camera.main.Render();
            // ReadPixels copies from the active render texture, so rt must be active first.
            RenderTexture.active = rt;
            screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
            screenShot.Apply();
            // The previous shot's sprite and texture are freed before the new one is shown.
            if (lastShot != null) { Destroy(lastShot.texture); Destroy(lastShot); }
            lastShot = sprite.sprite = Sprite.Create(screenShot, new Rect(0, 0, resWidth, resHeight), Vector2.zero);
            Camera.main.targetTexture = null;
            RenderTexture.active = null; // added to avoid errors
            Destroy(rt);
            // Encoding after rt is destroyed still works because the pixels were already copied
            // into screenShot.
            byte[] bytes = screenShot.EncodeToPNG();
            string filename = ScreenShotName(resWidth, resHeight);
            System.IO.File.WriteAllBytes(filename, bytes);
            Debug.Log(string.Format("Took screenshot to: {0}", filename));
            takeHiResShot = false;
        }
    }
}
