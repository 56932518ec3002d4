/*
 * Holds one news channel whose ID, name, title and image name are persisted in a dictionary
 * storage item keyed by its ID. One constructor creates that item from a known ID and name, while
 * the other rebuilds a channel from an existing item. Update writes every field, saves them and
 * downloads the image file. GetSprite then loads that file once, caches the texture and asks
 * SpritesManager for a sprite keyed by the channel ID.
 */
using UnityEngine;
using UnityModules.DB;

public class BreakingNewsChannel
{
    public int ID;
    public string Name;
    public string Title;
    public string Image;

    public DictionaryStorageItem Storage;

    private Texture2D CachedImageTexture;

    public BreakingNewsChannel(int _ID, string _Name)
    {
        ID = _ID;
        Name = _Name;

        // The key "channels." + ID must match the one BreakingNewsManager.FillChannelsFromStorage
        // uses to reload channels.
        Storage = new DictionaryStorageItem("channels." + ID)
        {
            PushToStack = false
        };

        // In this constructor only Image is read back from storage; Title stays null until Update
        // sets it.
        SetChannelInfoFromStorage();
    }

    public BreakingNewsChannel(DictionaryStorageItem _Storage)
    {
        Storage = _Storage;
        ID = Storage.GetInt("id");
        Name = Storage.GetString("name");
        Title = Storage.GetString("title");

        SetChannelInfoFromStorage();
    }

    void SetChannelInfoFromStorage()
    {
        Image = Storage.GetString("image");
    }



    private Texture2D GetImageTexture()
    {
        if (!string.IsNullOrEmpty(Image))
        {
            // The file is read from storage on the first call only; later calls reuse the cached
            // texture while it stays non-null.
            if (CachedImageTexture == null)
            {
                CachedImageTexture = FilesManager.Instance.LoadPNGFromStorage(Image);
            }

            return CachedImageTexture;
        }
        return null;
    }

    public Sprite GetSprite()
    {
        Texture2D img = GetImageTexture();
        if (img != null)
        {
            return SpritesManager.GetSprite("breaking_channel-" + ID, img);
        }
        return null;
    }

    public void Update(string _Title, string _Image)
    {
        Title = _Title;
        Image = _Image;
        Storage.SetInt("id", ID);
        Storage.SetString("name", Name);
        Storage.SetString("title", Title);
        Storage.SetString("image", Image);
        Storage.Save();

        if (!string.IsNullOrEmpty(Image))
        {
            // The download URL goes one path level up from API.BaseURL into "file/". The file is
            // saved under the image name that GetImageTexture later loads.
            FilesManager.Instance.SaveImageFromURL(UnityModules.Services.API.BaseURL + "../file/" + Image, Image);
        }

    }
}
