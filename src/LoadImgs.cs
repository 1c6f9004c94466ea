/*
 * Caches textures by key in a static dictionary and assigns them to UITextures, reading image
 * files from disk on first use. GetCapture is a coroutine that waits one frame, encodes a
 * screen-sized texture as PNG and passes the bytes to AndroidUtil.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class LoadImgs
{
    public static Dictionary<string, Texture> dicTexture = new Dictionary<string, Texture>();

    public static void LoadPersistentDataPathImg(string key, string filePath, UITexture texture)
    {
        Texture tex;
        if (!dicTexture.TryGetValue(key, out tex))
        {
            if (!File.Exists(filePath))
            {
                // A missing file leaves the UITexture unchanged and caches nothing, so a later
                // call tries again.
                return;
            }
            // The starting size is only a placeholder; LoadImage resizes the texture to the
            // decoded image.
            Texture2D t2d = new Texture2D(texture.width, texture.height);
            t2d.LoadImage(File.ReadAllBytes(filePath));
            tex = t2d;
            dicTexture[key] = tex;
        }
        texture.mainTexture = tex;
    }

    public static IEnumerator GetCapture()
    {
        yield return null;
        Texture2D tex = new Texture2D(Screen.width, Screen.height);
        byte[] image = tex.EncodeToPNG();
        AndroidUtil.shareToWXFriendCircle(image, image);
    }
}
