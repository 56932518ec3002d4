/*
 * Saves and loads PNG images in the app's persistent data folder, and downloads an image from a
 * URL into that folder when no file of that name exists yet.
 */
using System.IO;
using System.Collections;
using UnityEngine;

public class FilesManager : MonoBehaviour
{
    public static FilesManager Instance;

    private string SavePath
    {
        get
        {
            return Application.persistentDataPath;
        }
    }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public void SaveTextureToFile(Texture2D texture, string fileName)
    {
        File.WriteAllBytes(SavePath + "/" + fileName, texture.EncodeToPNG());
    }

    public Texture2D LoadPNGFromStorage(string fileName)
    {
        string Path = SavePath + "/" + fileName;
        Texture2D Tex = null;
        if (File.Exists(Path))
        {
            byte[] fileData = File.ReadAllBytes(Path);
            // The 2x2 size is only a starting size; LoadImage resizes the texture to the decoded
            // image.
            Tex = new Texture2D(2, 2);
            Tex.LoadImage(fileData); 
        }
        
        // Returns null when no file exists at the path.
        return Tex;
    }

    public void SaveImageFromURL(string url, string fileName)
    { 
        string Path = SavePath + "/" + fileName;

        // An existing file is never downloaded again, so a changed image at the same URL is not
        // fetched under the same name.
        if (File.Exists(Path)) return;

        StartCoroutine(SaveImageFromURLCoroutine(url, fileName));
    }

    IEnumerator SaveImageFromURLCoroutine(string url, string fileName)
    {
        WWW www = new WWW(url);
        yield return www;

        // A request that reports an error is dropped without saving or reporting anything.
        if (string.IsNullOrEmpty(www.error) && www.texture != null)
        {
            SaveTextureToFile(www.texture, fileName);
        }
    }
}
