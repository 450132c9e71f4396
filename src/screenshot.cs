/*
 * Runs after the camera renders, and only while AR_Show.camera_Click is 1. It copies the screen
 * into a new RGB24 texture kept in Screen_Texture, saves it as screen.png under
 * persistentDataPath, and sets camera_Click to -1 so each request yields one shot.
 */
using System.IO;
using UnityEngine;

public class screenshot : MonoBehaviour
{

    public static Texture2D Screen_Texture;
    void OnPostRender()
    {
        if (AR_Show.camera_Click == 1)
        {
            Rect rect1 = new Rect(0, 0, Screen.width, Screen.height);
            Texture2D tex = new Texture2D((int)rect1.width, (int)rect1.height, TextureFormat.RGB24, false);
            // The previous capture is destroyed before the new one replaces it, so only one
            // texture is kept; FileMode.Create likewise overwrites the earlier file.
            Destroy(Screen_Texture);
            Screen_Texture = tex;
            tex.ReadPixels(rect1, 0, 0);
            tex.Apply();
            //生成图片
            byte[] bytes = tex.EncodeToPNG();
            //写入图片
            string filename = Application.persistentDataPath + "/screen.png"; 
            FileStream fs = new FileStream(filename, FileMode.Create);
            Debug.Log(string.Format("截屏了一张照片: {0}", filename));
            fs.Write(bytes, 0, bytes.Length);
            fs.Flush();
            fs.Close();
            AR_Show.camera_Click = -1;
        }
    }
}
