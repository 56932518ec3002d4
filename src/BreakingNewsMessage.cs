/*
 * Holds one breaking news message for a place and a language, persisted field by field in a
 * storage item keyed "news." plus its ID. Update writes every field, saves them and downloads the
 * image, and the storage constructor reads them back. RunAfterDelay preloads the message and
 * channel sprites, then starts a coroutine on UnityModulesManager. That coroutine waits Delay
 * seconds, raises the manager's OnMessageShown event and shows the notification dialog for
 * Duration. Stop cancels the coroutine through the handle it saved.
 */
using UnityEngine;
using System.Collections;
using UnityModules.DB;
using UnityModules;
using System.Collections.Generic;

public class BreakingNewsMessage
{
    public int ID;
    public float Delay;
    public float Duration;
    public string Text;
    public string Place;
    public string Image;
    public int ChannelId;
    public bool FullScreen;
    public Coroutine CorotineHolder;
    public DictionaryManager.Language Lang;
    public DictionaryStorageItem Storage;

    private Texture2D CachedImageTexture;

    public BreakingNewsMessage(int _ID, string _Place, DictionaryManager.Language _Lang)
    {
        Place = _Place;
        ID = _ID;
        Lang = _Lang;

        Storage = new DictionaryStorageItem("news." + ID)
        {
            PushToStack = false
        };

        SetMewssageInfoFromStorage();
    }

    public BreakingNewsMessage(DictionaryStorageItem _Storage)
    {
        Storage = _Storage;
        ID = Storage.GetInt("id");
        Place = Storage.GetString("place");
        // Throws if the stored "lang" value is not a name in the Language enum.
        Lang = (DictionaryManager.Language)System.Enum.Parse(typeof(DictionaryManager.Language), Storage.GetString("lang"));

        SetMewssageInfoFromStorage();
    }

    /// <summary>
    /// Looked up on each access in the manager's channel dictionary; returns null while the channel
    /// is not loaded.
    /// </summary>
    public BreakingNewsChannel Channel
    {
        get
        {
            if (BreakingNewsManager.Channels.ContainsKey(ChannelId))
            {
                return BreakingNewsManager.Channels[ChannelId];
            }
            return null;
        }
    }

    /// <summary>
    /// Shared by both constructors. The ID-based one reads whatever is already stored for that ID,
    /// which Update later overwrites.
    /// </summary>
    void SetMewssageInfoFromStorage()
    {
        Text = Storage.GetString("val");
        FullScreen = Storage.GetBool("full");
        Image = Storage.GetString("image");
        ChannelId = Storage.GetInt("channel_id");
        Duration = Storage.GetFloat("duration");
        // Delay is later passed to WaitForSeconds, so it is in seconds.
        Delay = Storage.GetFloat("delay");

    }



    private Texture2D GetImageTexture()
    {
        if (!string.IsNullOrEmpty(Image))
        {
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
            return SpritesManager.GetSprite("breaking_message-" + ID, img);
        }
        return null;
    }

    public void RunAfterDelay()
    {
        // Requesting the sprites here loads their images before the wait rather than at show time;
        // the returned sprites are discarded.
        GetSprite();
        if (Channel != null)
        {
            Channel.GetSprite();
        }
        // The coroutine runs on UnityModulesManager because this is a plain object. The handle is
        // kept so Stop can cancel the wait before the message shows.
        CorotineHolder = UnityModulesManager.Instance.StartCoroutine(RunAfterDelayCoroutine());
    }

    IEnumerator RunAfterDelayCoroutine()
    {
        yield return new WaitForSeconds(Delay);
        Show();
    }

    void Show()
    {
        // Listeners are told before the dialog is shown.
        BreakingNewsManager.TriggerNewsMessageShow(this);
        Dialogs.BreakingNewsNotification.SetText(Text)
            .SetDuration(Duration)
            .Show();
    }

    internal void Stop()
    {
        if (CorotineHolder != null && UnityModulesManager.Instance != null)
        {
            // Only stops the pending wait; a dialog that is already shown is not hidden here.
            UnityModulesManager.Instance.StopCoroutine(CorotineHolder);
        }
    }

    /// <summary>
    /// Delay and FullScreen default to 0 and false when not given.
    /// </summary>
    public void Update(string _Text, string _Image, int _ChannelId, float _Duration, float _Delay = 0, bool _FullScreen = false)
    {
        Text = _Text;
        Image = _Image;
        Duration = _Duration;
        Delay = _Delay;
        FullScreen = _FullScreen;
        ChannelId = _ChannelId;
        Storage.SetInt("id", ID);
        Storage.SetString("place", Place);
        Storage.SetString("lang", Lang.ToString());
        Storage.SetString("val", Text);
        Storage.SetBool("full", FullScreen);
        Storage.SetString("image", Image);
        Storage.SetInt("channel_id", ChannelId);
        Storage.SetFloat("duration", Duration);
        Storage.SetFloat("delay", Delay);
        Storage.Save();

        if (!string.IsNullOrEmpty(Image))
        {
            FilesManager.Instance.SaveImageFromURL(UnityModules.Services.API.BaseURL + "../file/" + Image, Image);
        }
    }
}
