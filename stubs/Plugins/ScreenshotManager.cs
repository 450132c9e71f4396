// Stand-in for the ScreenshotManager gallery plug-in: saves the current screen as a PNG under persistentDataPath/<album>/.
using System.Collections;
using System.IO;
using UnityEngine;

public class ScreenshotManager
{
    // Seen by the host: the file the last Save wrote.
    public static string LastSavedPath;

    // Coroutine: at the end of the frame reads the screen and writes <persistentDataPath>/<albumName>/<fileName>.png.
    public static IEnumerator Save(string fileName, string albumName)
    {
        yield return new WaitForEndOfFrame();
        Texture2D tex = new Texture2D(Screen.width, Screen.height);
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        tex.Apply();
        string dir = Path.Combine(Application.persistentDataPath, albumName);
        Directory.CreateDirectory(dir);
        string path = Path.Combine(dir, fileName + ".png");
        File.WriteAllBytes(path, tex.EncodeToPNG());
        LastSavedPath = path;
    }
}
