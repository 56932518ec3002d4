// Stand-in for the game's server (not available here): answers the client's /api/ calls and serves news images on 127.0.0.1.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

// Answers /api/ POSTs from one in-memory GameStore. Each reply is a JSON object whose isError flag
// picks between the call's own fields and ErrorType, ErrorParameter and ErrorDescription. Every
// call needs GameId, and calls in playerCalls also need a Token the store knows, checked before
// the per-path switch. Handle runs under a lock on the store, so two calls never touch players at
// once. Texts, settings and news are reread from the data folder on each call. Search, friend and
// challenge calls give fixed empty answers.
var builder = WebApplication.CreateBuilder(args);
if (builder.Configuration["urls"] == null)
    builder.WebHost.UseUrls("http://127.0.0.1:" + (builder.Configuration["port"] ?? "5080"));
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();

var store = new GameStore();
string dataDir = Path.Combine(AppContext.BaseDirectory, "data");
string fileDir = Path.Combine(AppContext.BaseDirectory, "file");
var jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
string[] langs = { "en", "tr", "ar" };

// Calls that act for a logged-in player and so need a known Token.
var playerCalls = new HashSet<string>
{
    "player/login_with_facebook.php", "player/logout_from_facebook.php", "player/get_info.php",
    "player/update_display_name.php", "player/search.php",
    "player/save/update.php", "player/save/get.php", "player/data/set.php", "player/data/get.php",
    "player/friend/add.php", "player/friend/response.php", "player/friend/friend_requests.php",
    "player/friend/friends_list.php",
    "player/challenge/add.php", "player/challenge/status.php", "player/challenge/check_for_challenge.php",
    "player/challenge/response.php",
    "verify/validate.php", "sync/save.php", "sync/load.php"
};

app.MapGet("/file/{name}", (string name) =>
{
    string path = Path.Combine(fileDir, Path.GetFileName(name));
    bool found = File.Exists(path);
    Console.WriteLine("GET /file/" + name + " -> " + (found ? "ok" : "not found"));
    return found ? Results.File(path, "image/png") : Results.NotFound();
});

app.MapPost("/api/{**path}", async (HttpContext context, string path) =>
{
    IFormCollection form = context.Request.HasFormContentType ? await context.Request.ReadFormAsync() : FormCollection.Empty;
    JsonObject reply;
    lock (store)
    {
        reply = Handle(path, key => form.TryGetValue(key, out var value) ? value.ToString() : null);
    }
    bool isError = (bool)reply["isError"];
    Console.WriteLine("POST /api/" + path + " -> " +
        (isError ? "error " + reply["ErrorType"] + " " + reply["ErrorParameter"] : "ok"));
    return Results.Text(reply.ToJsonString(jsonOptions), "application/json", System.Text.Encoding.UTF8);
});

app.Run();

JsonObject Handle(string path, Func<string, string> param)
{
    if (param("GameId") == null)
        return Error("missing", "GameId", "GameId is required");

    Player player = null;
    if (playerCalls.Contains(path))
    {
        string token = param("Token");
        if (token == null)
            return Error("missing", "Token", "Token is required");
        player = store.FindByToken(token);
        if (player == null)
            return Error("wrong", "Token", "Unknown token");
    }

    switch (path)
    {
        case "global/texts.php":
        {
            string lang = param("Lang");
            if (lang == null)
                return Error("missing", "Lang", "Lang is required");
            if (!langs.Contains(lang))
                return Error("wrong", "Lang", "Lang must be en, tr or ar");
            return StringValuesReply(ReadData("texts." + lang + ".json"));
        }
        case "global/settings.php":
            return StringValuesReply(ReadData("settings.json"));
        case "news/get.php":
        {
            string lang = param("Lang");
            if (lang == null)
                return Error("missing", "Lang", "Lang is required");
            if (!langs.Contains(lang))
                return Error("wrong", "Lang", "Lang must be en, tr or ar");
            JsonNode news = ReadData("news.json");
            var messages = new JsonArray();
            var ids = new JsonArray();
            var channels = new JsonArray();
            var channelIds = new HashSet<int>();
            foreach (JsonNode message in news["Messages"].AsArray())
            {
                if ((string)message["Lang"] != lang)
                    continue;
                messages.Add(message.DeepClone());
                ids.Add((int)message["ID"]);
                channelIds.Add((int)message["ChannelId"]);
            }
            foreach (JsonNode channel in news["Channels"].AsArray())
            {
                if (channelIds.Contains((int)channel["ID"]))
                    channels.Add(channel.DeepClone());
            }
            return Success(new JsonObject
            {
                ["UpdateTime"] = (int)news["UpdateTime"],
                ["UpdateVersion"] = (int)news["UpdateVersion"],
                ["Messages"] = messages,
                ["IDs"] = ids,
                ["Channels"] = channels
            });
        }
        case "player/login_with_custom_id.php":
        {
            string customId = param("CustomId");
            if (string.IsNullOrEmpty(customId))
                return Error("missing", "CustomId", "CustomId is required");
            bool created;
            Player found = store.LoginWithCustomId(customId, out created);
            return LoginReply(found, created);
        }
        case "player/login_with_facebook.php":
        {
            string profileId = param("ProfileId");
            if (string.IsNullOrEmpty(profileId))
                return Error("missing", "ProfileId", "ProfileId is required");
            // A profile already linked logs in as its own player; otherwise it is linked to this one.
            Player target = store.FindByProfileId(profileId) ?? player;
            target.ProfileId = profileId;
            if (param("Fullname") != null)
                target.DisplayName = param("Fullname");
            if (param("Avatar") != null)
                target.Avatar = param("Avatar");
            return LoginReply(target, false);
        }
        case "player/logout_from_facebook.php":
            return Success(new JsonObject
            {
                ["PlayerID"] = player.Id.ToString(),
                ["Avatar"] = player.Avatar,
                ["DisplayName"] = player.DisplayName
            });
        case "player/get_info.php":
            return Success(new JsonObject
            {
                ["Username"] = player.Id.ToString(),
                ["DisplayName"] = player.DisplayName
            });
        case "player/update_display_name.php":
        {
            string name = param("DisplayName");
            if (string.IsNullOrWhiteSpace(name))
                return Error("wrong", "DisplayName", "DisplayName must not be empty");
            player.DisplayName = name;
            return Success(new JsonObject { ["DisplayName"] = name });
        }
        case "sync/save.php":
        {
            string value = param("Value");
            if (value == null)
                return Error("missing", "Value", "Value is required");
            JsonObject changes = ParseObject(value);
            if (changes == null || changes.Any(s => !GameStore.SaveSections.Contains(s.Key) || !(s.Value is JsonObject)))
                return Error("wrong", "Value", "Value must be {\"int\":{},\"float\":{},\"bool\":{},\"string\":{}} (any of them)");
            int ver;
            if (!int.TryParse(param("Ver"), out ver))
                return Error("missing", "Ver", "Ver is required");
            // Only a client that last synced before the stored version is out of date.
            if (ver < player.SaveVer)
                return Error("wrong", "Ver", "The server holds a newer save (Ver " + player.SaveVer + ")");
            store.MergeSave(player, changes);
            return Success(new JsonObject { ["Ver"] = player.SaveVer });
        }
        case "sync/load.php":
            if (player.Save == null)
                return Error("missing", "Value", "No save yet");
            return Success(new JsonObject
            {
                ["Value"] = player.Save.ToJsonString(jsonOptions),
                ["Ver"] = player.SaveVer
            });
        case "player/save/update.php":
        {
            string type = param("Type");
            if (type == null)
                return Error("missing", "Type", "Type is required");
            player.SavesByType[type] = param("Value") ?? "";
            return Success(new JsonObject());
        }
        case "player/save/get.php":
        {
            string type = param("Type");
            if (type == null)
                return Error("missing", "Type", "Type is required");
            if (!player.SavesByType.ContainsKey(type))
                return Error("missing", "Value", "No save of this Type yet");
            return Success(new JsonObject { ["Value"] = player.SavesByType[type] });
        }
        case "player/data/set.php":
        {
            JsonObject data = ParseObject(param("Data") ?? "");
            if (data == null)
                return Error("wrong", "Data", "Data must be a JSON object");
            player.Data = data;
            return Success(new JsonObject());
        }
        case "player/data/get.php":
            return Success(new JsonObject { ["Data"] = player.Data.DeepClone() });
        case "verify/validate.php":
            // Purchases stay unpaid here: no receipt is ever valid.
            return Error("wrong", "Receipt", "Receipts are not validated by the local server");
        case "player/search.php":
        case "player/friend/friend_requests.php":
            return Success(new JsonObject { ["Result"] = new JsonArray() });
        case "player/friend/friends_list.php":
            return Success(new JsonObject { ["Friends"] = new JsonArray() });
        case "player/friend/add.php":
        case "player/friend/response.php":
        case "player/challenge/add.php":
        case "player/challenge/status.php":
        case "player/challenge/check_for_challenge.php":
        case "player/challenge/response.php":
            return Success(new JsonObject());
        default:
            return Error("wrong", "path", "Unknown call " + path);
    }
}

JsonNode ReadData(string name)
{
    return JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, name)));
}

// UpdateTime, UpdateVersion and StringValues ["key:|:value", ...] from a data file's Values.
JsonObject StringValuesReply(JsonNode data)
{
    var values = new JsonArray();
    foreach (var pair in data["Values"].AsObject())
        values.Add(pair.Key + ":|:" + (string)pair.Value);
    return Success(new JsonObject
    {
        ["UpdateTime"] = (int)data["UpdateTime"],
        ["UpdateVersion"] = (int)data["UpdateVersion"],
        ["StringValues"] = values
    });
}

JsonObject LoginReply(Player p, bool created)
{
    return Success(new JsonObject
    {
        ["NewlyCreated"] = created,
        ["Token"] = p.Token,
        ["PlayerID"] = p.Id.ToString(),
        ["Avatar"] = p.Avatar,
        ["DisplayName"] = p.DisplayName,
        ["Notes"] = new JsonArray(),
        ["ShouldSaveToOurServers"] = false
    });
}

JsonObject ParseObject(string text)
{
    try
    {
        return JsonNode.Parse(text) as JsonObject;
    }
    catch (JsonException)
    {
        return null;
    }
}

static JsonObject Success(JsonObject fields)
{
    var reply = new JsonObject { ["isError"] = false };
    foreach (var pair in fields.ToList())
    {
        fields.Remove(pair.Key);
        reply[pair.Key] = pair.Value;
    }
    return reply;
}

static JsonObject Error(string type, string parameter, string description)
{
    return new JsonObject
    {
        ["isError"] = true,
        ["ErrorType"] = type,
        ["ErrorParameter"] = parameter,
        ["ErrorDescription"] = description
    };
}
