// Stands in for the leaderboard service that Network.RankingsSingleton talks to (login, ranks, scores, profile).
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

int port = int.Parse(args[0]);
var usersBySource = new Dictionary<string, int>();
var users = new Dictionary<int, JsonObject>();           // user_id -> {user_name, user_image, user_sex}
var scores = new Dictionary<(int type, int user), int>(); // best score per rank type and user

var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"RankServer listening on http://127.0.0.1:{port}/");

while (true)
{
    var ctx = listener.GetContext();
    JsonObject reply;
    try
    {
        string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
        reply = Answer(ctx.Request.Url.AbsolutePath, JsonNode.Parse(body).AsObject());
    }
    catch (Exception e)
    {
        reply = Reply(2, e.Message, null);
    }
    byte[] bytes = Encoding.UTF8.GetBytes(reply.ToJsonString());
    ctx.Response.ContentType = "application/json";
    ctx.Response.OutputStream.Write(bytes);
    ctx.Response.Close();
}

JsonObject Answer(string path, JsonObject req)
{
    if (path == "/users/login_by_source_id_0")
    {
        string source = (string)req["source_id"];
        if (!usersBySource.TryGetValue(source, out int id))
        {
            id = users.Count + 1;
            usersBySource[source] = id;
            users[id] = new JsonObject { ["user_name"] = "Player" + id, ["user_image"] = "0", ["user_sex"] = 0 };
        }
        return Reply(0, "ok", new JsonObject { ["user_id"] = id, ["user_name"] = (string)users[id]["user_name"] });
    }
    int user = (int)req["user_id"];
    if (!users.ContainsKey(user))
        return Reply(1, "unknown user", null);
    switch (path)
    {
        case "/upload_game_score/sgyxl":
            var key = ((int)req["rank_type"], user);
            scores[key] = Math.Max(scores.GetValueOrDefault(key, int.MinValue), (int)req["score"]);
            return Reply(0, "ok", "ok");
        case "/users/improve_user_baseI_info_0":
            foreach (var field in new[] { "user_name", "user_image", "user_sex" })
                if (req[field] != null) users[user][field] = req[field].DeepClone();
            return Reply(0, "ok", "ok");
        case "/rank/sgyxl":
            int type = (int)req["rank_type"], start = (int)req["start_num"], end = (int)req["end_num"];
            var ranked = scores.Where(s => s.Key.type == type).OrderByDescending(s => s.Value).ThenBy(s => s.Key.user).ToList();
            var all = new JsonArray();
            JsonObject mine = Entry(0, user, 0);
            for (int i = 0; i < ranked.Count; i++)
            {
                if (ranked[i].Key.user == user) mine = Entry(i + 1, user, ranked[i].Value);
                if (i >= start && i <= end) all.Add(Entry(i + 1, ranked[i].Key.user, ranked[i].Value));
            }
            return Reply(0, "ok", new JsonObject { ["all_rank"] = all, ["my_rank"] = mine });
    }
    return Reply(3, "unknown path", null);
}

JsonObject Entry(int rank, int user, int score) => new JsonObject
{
    ["rank"] = rank, ["user_id"] = user, ["user_name"] = (string)users[user]["user_name"],
    ["user_sex"] = (int)users[user]["user_sex"], ["user_image"] = (string)users[user]["user_image"], ["rank_score"] = score,
};

JsonObject Reply(int code, string msg, JsonNode data) => new JsonObject { ["code"] = code, ["msg"] = msg, ["data"] = data };
