// Stand-in for the game's server: its players, kept in memory (a restart forgets them).
using System.Security.Cryptography;
using System.Text.Json.Nodes;

public class Player
{
    public int Id;
    public string CustomId;
    public string Token;
    public string ProfileId;
    public string DisplayName = "";
    public string Avatar = "";

    // The sync save: {"int":{},"float":{},"bool":{},"string":{}}, null until the first save.
    public JsonObject Save;
    public int SaveVer;

    // player/save/*.php by Type, and player/data/*.php.
    public Dictionary<string, string> SavesByType = new Dictionary<string, string>();
    public JsonObject Data = new JsonObject();
}

public class GameStore
{
    public static readonly string[] SaveSections = { "int", "float", "bool", "string" };

    readonly List<Player> players = new List<Player>();

    public Player FindByToken(string token)
    {
        return players.Find(p => p.Token == token);
    }

    public Player FindByProfileId(string profileId)
    {
        return players.Find(p => p.ProfileId == profileId);
    }

    // Returns the player with this custom id, making one the first time (created = true).
    public Player LoginWithCustomId(string customId, out bool created)
    {
        Player player = players.Find(p => p.CustomId == customId);
        created = player == null;
        if (created)
        {
            player = new Player
            {
                Id = players.Count + 1,
                CustomId = customId,
                Token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant()
            };
            players.Add(player);
        }
        return player;
    }

    // Merges the changed keys section by section into the player's save and bumps its version.
    public void MergeSave(Player player, JsonObject changes)
    {
        if (player.Save == null)
        {
            player.Save = new JsonObject();
            foreach (string section in SaveSections)
                player.Save[section] = new JsonObject();
        }
        foreach (var section in changes)
        {
            JsonObject target = player.Save[section.Key].AsObject();
            foreach (var item in section.Value.AsObject())
                target[item.Key] = item.Value?.DeepClone();
        }
        player.SaveVer++;
    }
}
