/*
 * Keeps the in-memory breaking news messages and channels in step with local storage and with
 * server updates. Init must run first, because it creates the ID lists, the empty dictionaries and
 * the per-language last-update stores. Update applies a server response: it drops messages whose
 * IDs the server no longer lists and writes new messages and channels to storage.
 * FillMessagesFromStorage and FillChannelsFromStorage restore anything persisted but not yet in
 * memory. Run and Stop start and cancel delayed display for a named place, and each message raises
 * OnMessageShown as it appears.
 */
using UnityModules;
using UnityModules.DB;
using UnityModules.Services;

using System.Collections.Generic;
using UnityEngine;

public class BreakingNewsManager
{
    /// <summary>
    /// A static event that each message raises when it appears; handlers stay subscribed until they
    /// are removed.
    /// </summary>
    public static OnMessageShow OnMessageShown;
    public delegate void OnMessageShow(BreakingNewsMessage Message);

    public static Dictionary<int, BreakingNewsMessage> Messages = null;
    public static Dictionary<int, BreakingNewsChannel> Channels = null;
    public static ListStorageItem<int> MessagesIdsStorage;
    public static ListStorageItem<int> ChannelsIdsStorage;

    static DictionaryStorageItem LastUpdateVersionStorage;
    public static int LastUpdateVersion
    {
        get
        {
            // Stored per language under the language's name, so each language keeps its own update
            // record.
            int ver = LastUpdateVersionStorage.GetInt(DictionaryManager.CurrentLang.ToString());
            // 0 means nothing is stored for this language, so the game's own version is used
            // instead.
            if (ver == 0)
            {
                ver = GameSettings.GameVersion;
            }
            return ver;
        }
    }

    static DictionaryStorageItem LastUpdateTimeStorage;
    public static int LastUpdateTime
    {
        get
        {
            // 0 when no update has been stored for the current language.
            return LastUpdateTimeStorage.GetInt(DictionaryManager.CurrentLang.ToString());
        }
    }


    public static void Init()
    {

        MessagesIdsStorage = new ListStorageItem<int>("news_ids") { PushToStack = false };
        ChannelsIdsStorage = new ListStorageItem<int>("channels_ids") { PushToStack = false };


        Messages = new Dictionary<int, BreakingNewsMessage>();
        Channels = new Dictionary<int, BreakingNewsChannel>();

        LastUpdateTimeStorage = new DictionaryStorageItem("news_last_update_time");
        LastUpdateVersionStorage = new DictionaryStorageItem("news_last_update_version");

    }


    /// <summary>
    /// Returns silently if Init has not run. Only messages in the current language start, while
    /// Stop below cancels messages for the place in any language.
    /// </summary>
    public static void Run(string Place)
    {
        if (Messages == null)
        {
            return;
        }
        foreach (KeyValuePair<int, BreakingNewsMessage> Pair in Messages)
        {
            if (Pair.Value.Place == Place && Pair.Value.Lang == DictionaryManager.CurrentLang)
            {
                Pair.Value.RunAfterDelay();
            }
        }
    }

    public static void Stop(string Place)
    {
        if (Messages == null)
        {
            return;
        }
        foreach (KeyValuePair<int, BreakingNewsMessage> Pair in Messages)
        {
            if (Pair.Value.Place == Place)
            {
                Pair.Value.Stop();
            }
        }
    }

    internal static void Update(List<int> IDs, List<BreakingNewsResultItem> _Messages, List<BreakingNewsChannelResultItem> _Channels, int UpdateTime,int UpdateVersion)
    {
        // A null list leaves the stored IDs and the in-memory messages unchanged; an empty list
        // removes every message from memory.
        if (IDs != null)
        {
            MessagesIdsStorage.Set(IDs).Save();
            // Messages the server no longer lists leave memory as well.
            foreach (int id in new List<int>(Messages.Keys))
            {
                // Removal works inside the loop only because the loop walks a copy of the keys;
                // removing while enumerating Messages.Keys directly throws.
                if (!IDs.Contains(id))
                {
                    Messages.Remove(id);
                }
            }
        }

        if (_Messages != null && _Messages.Count > 0)
        {
            foreach (BreakingNewsResultItem item in _Messages)
            {
                // item.Lang must be a name in the Language enum; Enum.Parse throws on anything
                // else, which aborts the rest of this update.
                BreakingNewsMessage msg = new BreakingNewsMessage(item.ID, item.Place, (DictionaryManager.Language)System.Enum.Parse(typeof(DictionaryManager.Language), item.Lang));
                msg.Update(item.Value, item.Image, item.ChannelId, item.Duration, item.Delay, item.FullScreen);
                Messages[item.ID] = msg;
            }
        }

        if (_Channels != null && _Channels.Count > 0)
        {
            List<int> localChannels = ChannelsIdsStorage.Get();
            foreach (BreakingNewsChannelResultItem item in _Channels)
            {
                Debug.Log("Update channel" + item.Name);
                // The ID is added only once, so updating the same channel again does not duplicate
                // it in the stored list.
                if (!ChannelsIdsStorage.Contains(item.ID))
                {
                    ChannelsIdsStorage.Add(item.ID);
                }

                BreakingNewsChannel ch = new BreakingNewsChannel(item.ID, item.Name);
                ch.Update(item.Title, item.Image);
                Channels[item.ID] = ch;
            }

            // The ID list is saved once, after all channels have been added.
            ChannelsIdsStorage.Save();
        }

        // The version and time are recorded for the current language even when the response
        // carried no messages or channels.
        LastUpdateVersionStorage.SetInt(DictionaryManager.CurrentLang.ToString(),UpdateVersion);
        LastUpdateVersionStorage.Save();
        LastUpdateTimeStorage.SetInt(DictionaryManager.CurrentLang.ToString(), UpdateTime);
        LastUpdateTimeStorage.Save();
    }


    /// <summary>
    /// Messages already in memory, for example from Update, win over their stored copies.
    /// </summary>
    internal static void FillMessagesFromStorage()
    {

        List<int> LocalMessages = MessagesIdsStorage.Get();
        foreach (var item in LocalMessages)
        {
            if (!Messages.ContainsKey(item))
            {
                // The key format must match the "news." + ID key that the BreakingNewsMessage
                // constructor writes.
                DictionaryStorageItem ds = new DictionaryStorageItem("news." + item) { PushToStack = false };
                Messages[item] = new BreakingNewsMessage(ds);

            }
        }
    }


    internal static void FillChannelsFromStorage()
    {

        List<int> LocalChannels = ChannelsIdsStorage.Get();
        foreach (var item in LocalChannels)
        {
            if (!Channels.ContainsKey(item))
            {
                DictionaryStorageItem ds = new DictionaryStorageItem("channels." + item) { PushToStack = false };
                Channels[item] = new BreakingNewsChannel(ds);

            }
        }
    }

    internal static void TriggerNewsMessageShow(BreakingNewsMessage Message)
    {
        if (OnMessageShown != null)
        {
            OnMessageShown.Invoke(Message);
        }
    }
}
