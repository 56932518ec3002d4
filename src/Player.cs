/*
 * Holds the current player's identity in static fields backed by the "player" dictionary storage.
 * Init must run first: it creates DataStorage and loads the id, name and avatar, and OnLogin
 * writes through that same storage. A successful OnLogin replaces all three from the login result,
 * saves them, and refreshes the profile UI if one exists. A failed login is only logged and leaves
 * everything unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityModules.DB;

public static class Player
{
    public static int Id;
    private static string _DisplayName;
    public static DictionaryStorageItem DataStorage;
    public static string Avatar;
    public static int BaseId;
    public static int IdWithFacebook;
    public static int IdWithCustomId;

    public static void Init()
    {
        DataStorage = new DictionaryStorageItem("player");
        DisplayName = DataStorage.GetString("DisplayName");
        Avatar = DataStorage.GetString("Avatar");
        Id = DataStorage.GetInt("Id");
        if (PlayerProfileUI.Instance != null)
        {
            PlayerProfileUI.Instance.RefreshAvatar();
            PlayerProfileUI.Instance.RefreshPlayerName();
        }
    }

    public static string DisplayName
    {
        get
        {
            // With no stored name the getter falls back to "Empty", or to "Empty 42" when Id is
            // 42, so readers never get null.
            if (string.IsNullOrEmpty(_DisplayName))
            {
                string DefaultName = "Empty";
                if (Id > 0)
                {
                    DefaultName = DefaultName + " " + Id; 
                }
                return DefaultName;
            }
            else
            {
                return _DisplayName;
            }
        }

        set
        {
            _DisplayName = value;
        }
    }

    public static void OnLogin(UnityModules.Services.LoginResult result)
    {
        if (result.isError)
        {
            Debug.Log("OnLogin error " + result.Error);
        }
        else
        {
            // int.Parse throws on a non-numeric PlayerID before anything is assigned or saved.
            Id = int.Parse(result.PlayerID);
            DisplayName = result.DisplayName;
            Avatar = result.Avatar;
            DataStorage.SetInt("Id", Id);
            // Stores the raw field rather than the property, so an empty name from login stays
            // empty in storage instead of saving the fallback.
            DataStorage.SetString("DisplayName", _DisplayName);
            DataStorage.SetString("Avatar", Avatar);
            DataStorage.Save();
            if (PlayerProfileUI.Instance != null)
            {
                PlayerProfileUI.Instance.RefreshAvatar();
                PlayerProfileUI.Instance.RefreshPlayerName();
            }
            Debug.Log("player.Id " + Id + ", DisplayName " + DisplayName);
        }
    }
}
