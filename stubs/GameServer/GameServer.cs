// Stand-in for the game's server: a small HttpListener program on 127.0.0.1 that answers the endpoints src calls
// (sign-in, leaderboards, cloud progress, shop), keeping users, scores and progress in memory for its run.
// Requests come as src/Request.cs writes them: `sr` = Base64 of the form, `rs` = HMAC-SHA256 of it with the key
// UTF8(base url + secret). Every answer is HTTP 200 with the protocol code in `c`, as src/Response.cs reads it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

public class GameServer
{
	const string Secret = "YOUR_REQUEST_SIGNING_SECRET";

	class User
	{
		public int id;
		public string facebookId, name, authtoken;
		public Dictionary<int, int> scores = new Dictionary<int, int>();
		public JsonNode progress;
	}

	HttpListener listener;
	readonly object sync = new object();
	readonly List<User> users = new List<User>();
	// The Facebook users this server can tell apart: access token -> (id, name), and the friends of each id.
	readonly Dictionary<string, string[]> facebookTokens = new Dictionary<string, string[]>();
	readonly Dictionary<string, List<string>> friends = new Dictionary<string, List<string>>();
	readonly int catalogueTime = 1;

	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
		Start(port);
		Console.WriteLine("Game server listening on http://127.0.0.1:" + port + "/api/1/");
		Thread.Sleep(Timeout.Infinite);
	}

	/// <summary>
	/// Starts serving http://127.0.0.1:port/api/1/. The Facebook users it knows come from the same settings the
	/// start reads: FB_ACCESS_TOKEN, FB_USER_ID, FB_USER_NAME and FB_FRIENDS ("id:Name;id:Name"), and from
	/// FB_USERS ("token:id:Name;token:id:Name"): more users, each a friend of the others it names and of the
	/// FB_* user where FB_FRIENDS names them.
	/// </summary>
	public static GameServer Start(int port)
	{
		GameServer server = new GameServer();
		string token = Environment.GetEnvironmentVariable("FB_ACCESS_TOKEN");
		string id = Environment.GetEnvironmentVariable("FB_USER_ID");
		List<string> named = (Environment.GetEnvironmentVariable("FB_FRIENDS") ?? "")
			.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(f => f.Split(':')[0]).ToList();
		if (!string.IsNullOrEmpty(token) && !string.IsNullOrEmpty(id))
		{
			server.facebookTokens[token] = new[] { id, Environment.GetEnvironmentVariable("FB_USER_NAME") ?? id };
			server.friends[id] = named;
		}
		string[][] more = (Environment.GetEnvironmentVariable("FB_USERS") ?? "")
			.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(u => u.Split(':')).ToArray();
		foreach (string[] u in more)
		{
			server.facebookTokens[u[0]] = new[] { u[1], u[2] };
			server.friends[u[1]] = more.Where(o => o != u).Select(o => o[1]).ToList();
			if (named.Contains(u[1])) server.friends[u[1]].Add(id);
		}
		server.listener = new HttpListener();
		server.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.listener.Start();
		new Thread(server.Serve) { IsBackground = true }.Start();
		return server;
	}

	public void Stop()
	{
		listener.Close();
	}

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			JsonObject answer;
			try { answer = Answer(context.Request); }
			catch (Exception e) { answer = Code(500, e.Message); }
			byte[] body = Encoding.UTF8.GetBytes(answer.ToJsonString());
			context.Response.ContentType = "application/json";
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	static JsonObject Code(int code, string message = null)
	{
		JsonObject o = new JsonObject { ["c"] = code };
		if (message != null) o["m"] = message;
		return o;
	}

	JsonObject Answer(HttpListenerRequest request)
	{
		string baseUrl = "http://" + request.Url.Authority + "/api/1/";
		if (request.HttpMethod != "POST") return Code(200, "ok");
		string path = request.Url.AbsolutePath.Substring("/api/1/".Length).Trim('/');
		var outer = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
		byte[] data = Convert.FromBase64String(outer["sr"] ?? "");
		byte[] sign;
		using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(baseUrl + Secret)))
			sign = hmac.ComputeHash(data);
		if (outer["rs"] == null || !CryptographicOperations.FixedTimeEquals(sign, Convert.FromBase64String(outer["rs"])))
			return Code(403, "bad signature");
		var form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(data));

		lock (sync)
		{
			if (path == "shop") return Shop(form["z"]);
			if (path == "user/facebook") return SignIn(form["token"], form["authtoken"]);
			User user = users.FirstOrDefault(u => form["authtoken"] != null && u.authtoken == form["authtoken"]);
			if (user == null) return Code(401, "authentication required");
			switch (path)
			{
				case "leaderboard/facebook": return Leaderboards(user, form["n"]);
				case "leaderboard/facebook/friendmap": return FriendMap(user);
				case "leaderboard/update": return UpdateScores(user, form["sc"]);
				case "user/progress": return new JsonObject { ["c"] = 200, ["i"] = user.id, ["d"] = user.progress?.DeepClone() ?? new JsonArray() };
				case "user/progress/update":
					user.progress = JsonNode.Parse(form["d"]);
					return new JsonObject { ["c"] = 200, ["i"] = user.id };
				case "shop/google/validate": return Code(402, "the receipt can't be verified");
			}
		}
		return Code(404, "unknown method " + path);
	}

	JsonObject SignIn(string token, string authtoken)
	{
		if (token == null || !facebookTokens.TryGetValue(token, out string[] facebookUser))
			return Code(403, "invalid Facebook token");
		User user = users.FirstOrDefault(u => u.facebookId == facebookUser[0]);
		int code = 200;
		if (user == null)
		{
			user = new User { id = users.Count + 1, facebookId = facebookUser[0], name = facebookUser[1] };
			users.Add(user);
			code = 201;
		}
		if (user.authtoken == null || user.authtoken != authtoken)
			user.authtoken = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLower();
		return AuthAnswer(code, user, token);
	}

	JsonObject Leaderboards(User user, string level)
	{
		// The player's own row is the popup's "You"; the list holds only his friends.
		List<User> circle = users.Where(u => friends.TryGetValue(user.facebookId, out var f) && f.Contains(u.facebookId)).ToList();
		JsonArray levels = new JsonArray();
		foreach (int id in circle.SelectMany(u => u.scores.Keys).Distinct().OrderBy(i => i))
		{
			if (level != null && level != "level_" + id) continue;
			JsonArray players = new JsonArray();
			foreach (User u in circle.Where(u => u.scores.ContainsKey(id)).OrderByDescending(u => u.scores[id]))
				players.Add(Player(u, u.scores[id]));
			levels.Add(new JsonObject { ["n"] = "level_" + id, ["it"] = players });
		}
		return new JsonObject { ["c"] = 200, ["d"] = levels };
	}

	// Each friend stands at the furthest level they have a score for.
	JsonObject FriendMap(User user)
	{
		friends.TryGetValue(user.facebookId, out var ids);
		JsonArray levels = new JsonArray();
		foreach (var group in users.Where(u => u != user && ids != null && ids.Contains(u.facebookId) && u.scores.Count > 0)
			.GroupBy(u => u.scores.Keys.Max()).OrderBy(g => g.Key))
		{
			JsonArray players = new JsonArray();
			foreach (User u in group) players.Add(Player(u, u.scores[group.Key]));
			levels.Add(new JsonObject { ["n"] = "level_" + group.Key, ["it"] = players });
		}
		return new JsonObject { ["c"] = 200, ["d"] = levels };
	}

	JsonObject UpdateScores(User user, string scores)
	{
		foreach (var pair in JsonNode.Parse(scores ?? "{}").AsObject())
		{
			int level = int.Parse(pair.Key.Substring("level_".Length));
			int score = (int)pair.Value;
			if (!user.scores.TryGetValue(level, out int best) || score > best) user.scores[level] = score;
		}
		return Code(200);
	}

	JsonObject Shop(string lastUpdate)
	{
		if (lastUpdate == catalogueTime.ToString()) return Code(304);
		string file = Path.Combine(AppContext.BaseDirectory, "ShopConfig.json");
		JsonNode catalogue = JsonNode.Parse(File.ReadAllText(file));
		return new JsonObject { ["c"] = 200, ["d"] = catalogue["d"].DeepClone(), ["z"] = catalogueTime };
	}

	// The keys src/AuthResponse.cs reads.
	static JsonObject AuthAnswer(int code, User u, string token)
	{
		return new JsonObject { ["c"] = code, ["authtoken"] = u.authtoken, ["token"] = token, ["u"] = u.id, ["f"] = u.facebookId, ["n"] = u.name };
	}

	static JsonObject Player(User u, int score)
	{
		return new JsonObject { ["sc"] = score, ["u"] = u.id, ["f"] = u.facebookId, ["n"] = u.name };
	}
}
