// Stands in for the game's web service: an in-memory HTTP server seeded from GameServerData.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Xml.Linq;

public class GameServer
{
	public string ApiUrl;
	public bool Paid;

	private const int LongTime = 10 * 365 * 86400;

	private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
	{
		IncludeFields = true,
		Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
	};

	private class Owned
	{
		public int UserItemId;
		public int TimeLeft;
	}

	private class Account
	{
		public int UserId;
		public string Email;
		public string Password;
		public string UserToken;
		public string DisplayName;
		public int AvatarUserItemId;
		public string FacebookId = "";
		public int BoardId;
		public int UnitImageSetId;
		public int Rating;
		public int Wins;
		public int Losses;
		public int Ties;
		public bool IsOnline;
		public long LastOnlineDate;
		public int BattleCoins;
		public List<Owned> Items = new List<Owned>();
		public Dictionary<string, int> RewardsLeft = new Dictionary<string, int>();
		public List<int> RecentlyMet = new List<int>();
		public Dictionary<int, JsonObject> BoardSetups = new Dictionary<int, JsonObject>();
	}

	private readonly object gate = new object();
	private readonly HttpListener listener = new HttpListener();
	private JsonObject data;
	private List<Account> accounts;
	private readonly HashSet<string> transactions = new HashSet<string>();
	private int nextBoardSetupId = 1;

	public static GameServer Start()
	{
		GameServer server = new GameServer();
		server.data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServerData.json"))).AsObject();
		server.accounts = server.data["Users"].Deserialize<List<Account>>(Options);

		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();

		server.ApiUrl = "http://127.0.0.1:" + port + "/Game.svc/";
		server.listener.Prefixes.Add(server.ApiUrl);
		server.listener.Start();
		Task.Run(server.Loop);
		return server;
	}

	public void Stop()
	{
		listener.Close();
	}

	private async Task Loop()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context = await listener.GetContextAsync();
			_ = Task.Run(() => Handle(context));
		}
	}

	private void Handle(HttpListenerContext context)
	{
		HttpListenerResponse response = context.Response;
		try
		{
			JsonObject p = Parameters(context.Request);
			string method = context.Request.Url.Segments[^1];
			object reply;
			lock (gate)
			{
				reply = Dispatch(method, p);
			}
			if (reply == null)
			{
				response.StatusCode = 404;
			}
			else
			{
				string text = reply is XElement xml ? xml.ToString(SaveOptions.DisableFormatting) : ((JsonNode)reply).ToJsonString(Options);
				byte[] bytes = Encoding.UTF8.GetBytes(text);
				response.ContentType = reply is XElement ? "text/xml; charset=utf-8" : "application/json; charset=utf-8";
				response.ContentLength64 = bytes.Length;
				response.OutputStream.Write(bytes, 0, bytes.Length);
			}
		}
		catch (Exception)
		{
			response.StatusCode = 500;
		}
		response.Close();
	}

	private static JsonObject Parameters(HttpListenerRequest request)
	{
		string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
		JsonObject p = new JsonObject();
		try
		{
			if (JsonNode.Parse(body) is JsonObject parsed)
			{
				p = parsed;
			}
		}
		catch (JsonException)
		{
			// A body that is not JSON (a url-encoded form, or none at all) adds no parameters.
		}
		foreach (string key in request.QueryString.AllKeys)
		{
			p[key] = request.QueryString[key];
		}
		return p;
	}

	private object Dispatch(string method, JsonObject p)
	{
		return method switch
		{
			"Login" => Wrap(method, Login(p)),
			"RegisterPlayer" => Wrap(method, RegisterPlayer(p)),
			"LinkAuthentication" => Wrap(method, LinkAuthentication(p)),
			"IsEmailAvailable" => JsonValue.Create(ByEmail(Text(p["email"])) == null),
			"IsDisplayNameAvailable" => JsonValue.Create(!accounts.Any(a => a.DisplayName.Equals(Text(p["displayName"]), StringComparison.OrdinalIgnoreCase))),
			"GetDisplayNames" => GetDisplayNames(p),
			"GetPlayerDetails" => GetPlayerDetails(p),
			"GetPlayersRankingOrder" => Wrap(method, GetPlayersRankingOrder(p)),
			"BuyUserItems" => Wrap(method, BuyUserItems(p)),
			"UpdateProfile" => Wrap(method, UpdateProfile(p)),
			"GiveBattleCoinsReward" => Wrap(method, GiveBattleCoinsReward(p)),
			"GetAssets" => new JsonObject { ["UserItemList"] = data["UserItemList"].DeepClone(), ["BattleCoinsRewards"] = data["BattleCoinsRewards"].DeepClone() },
			"GetSmartFoxConfig" => new XElement("SmartFoxConfig", data["SmartFoxConfig"].AsObject().Select(field => new XElement(field.Key, Text(field.Value)))),
			"VerifyUsertoken" => new JsonObject { ["Result"] = ByToken(Text(p["userToken"])) != null },
			"SendResetPasswordEmail" => Wrap(method, ByEmail(Text(p["emailAddress"])) == null ? Fail("UnknownEmail", "No account has this email address") : Success()),
			"SendInvitationEmail" => Wrap(method, ByToken(Text(p["userToken"])) == null ? InvalidToken() : Success()),
			"SaveBoardSetup" => SaveBoardSetup(p),
			"GetBoardSetup" => GetBoardSetup(p),
			"DeleteBoardSetups" => DeleteBoardSetups(p),
			"GooglePlayPaymentRequest" => Wrap(method, PaymentRequest(p["request"], "OrderId", option => Text(option["ProductId"]) == Text(p["request"]["ProductId"]) && Number(option["BrokerMethodId"]) == 2)),
			"ITunesPaymentRequest" => Wrap(method, PaymentRequest(p["request"], "TransactionId", option => Number(option["PurchaseOptionId"]) == Number(p["request"]["PurchaseOptionId"]))),
			"GetITunesPurchaseOptions" => Wrap(method, data["PurchaseOptionsList"].DeepClone()),
			_ => null
		};
	}

	private JsonObject Login(JsonObject p)
	{
		Account account = ByEmail(Text(p["authData"]["AuthId"]));
		if (account == null)
		{
			return Fail("AuthGoRegisterOrConnect", "No account has this email address");
		}
		if (account.Password != Text(p["authData"]["AuthData"]))
		{
			return Fail("InvalidPassword", "The password is wrong");
		}
		JsonObject result = Success(account);
		result["PlayerUserItemObjectList"] = JsonSerializer.SerializeToNode(account.Items, Options);
		result["BattleCoinsRewardResults"] = new JsonArray(account.RewardsLeft.Select(reward => (JsonNode)new JsonObject { ["Key"] = reward.Key, ["Value"] = reward.Value }).ToArray());
		result["PurchaseOptionsList"] = data["PurchaseOptionsList"].DeepClone();
		result["RankList"] = data["RankList"].DeepClone();
		result["UserList"] = UserList(account.RecentlyMet.Select(id => accounts.Find(a => a.UserId == id)));
		return result;
	}

	private JsonObject RegisterPlayer(JsonObject p)
	{
		string email = Text(p["authData"]["AuthId"]);
		if (ByEmail(email) != null)
		{
			return Fail("EmailInUse", "This email address already has an account");
		}
		Account account = data["NewUser"].Deserialize<Account>(Options);
		account.UserId = accounts.Max(a => a.UserId) + 1;
		account.UserToken = Guid.NewGuid().ToString("N");
		account.Email = email;
		account.Password = Text(p["authData"]["AuthData"]);
		account.DisplayName = Text(p["userData"]["DisplayName"]);
		account.UnitImageSetId = Number(data["UserItemList"].AsArray().First(item => Number(item["ItemTypeId"]) == 9 && (bool)item["IsDefault"])["UserItemId"]);
		account.IsOnline = true;
		account.LastOnlineDate = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		accounts.Add(account);
		return Success(account);
	}

	private JsonObject LinkAuthentication(JsonObject p)
	{
		Account account = ByToken(Text(p["userToken"]));
		if (account == null)
		{
			return InvalidToken();
		}
		string email = Text(p["authData"]["AuthId"]);
		Account owner = ByEmail(email);
		if (owner != null && owner != account)
		{
			return Fail("DuplicateRecord", "This email address belongs to another account");
		}
		account.Email = email;
		account.Password = Text(p["authData"]["AuthData"]);
		return Success(account);
	}

	private JsonArray GetDisplayNames(JsonObject p)
	{
		string part = Text(p["displayName"]);
		return new JsonArray(accounts.Where(a => a.DisplayName.StartsWith(part, StringComparison.OrdinalIgnoreCase)).Select(a => (JsonNode)a.DisplayName).ToArray());
	}

	private JsonObject GetPlayerDetails(JsonObject p)
	{
		Account account = ByToken(Text(p["userToken"]));
		return account == null ? InvalidToken() : new JsonObject { ["User"] = User(account, true) };
	}

	private JsonObject GetPlayersRankingOrder(JsonObject p)
	{
		int leagueId = Number(p["leagueId"]);
		int pageSize = Number(p["pageSize"]);
		List<JsonNode> ranks = data["RankList"].AsArray().Where(rank => Number(rank["LeagueID"]) == leagueId).ToList();
		IEnumerable<Account> players = accounts
			.Where(a => ranks.Any(rank => Number(rank["StartRange"]) <= a.Rating && a.Rating <= Number(rank["EndRange"])))
			.OrderByDescending(a => a.Rating)
			.Skip((Number(p["page"]) - 1) * pageSize)
			.Take(pageSize);
		JsonObject result = Success();
		result["UserList"] = UserList(players);
		return result;
	}

	private JsonObject BuyUserItems(JsonObject p)
	{
		JsonArray requested = p["userItems"].AsArray();
		Account account = ByToken(Text(requested[0]["UserToken"]));
		if (account == null)
		{
			return InvalidToken();
		}
		List<JsonNode> items = new List<JsonNode>();
		foreach (JsonNode wanted in requested)
		{
			JsonNode item = CatalogueItem(Number(wanted["UserItemId"]));
			if (item == null)
			{
				return Fail("NotFound", "No item has the id " + Text(wanted["UserItemId"]));
			}
			items.Add(item);
		}
		if (items.Sum(item => Number(item["Cost"])) > account.BattleCoins)
		{
			return Fail("NotEnoughBattleCoins", "Not enough coins for this purchase");
		}
		foreach (JsonNode item in items)
		{
			int id = Number(item["UserItemId"]);
			account.BattleCoins -= Number(item["Cost"]);
			account.Items.RemoveAll(owned => owned.UserItemId == id);
			account.Items.Add(new Owned { UserItemId = id, TimeLeft = Number(item["ItemTypeId"]) == 11 ? Number(item["Amount"]) * 86400 : LongTime });
		}
		JsonObject result = Success(account);
		result["UserItemList"] = new JsonArray(items.Select(item => item.DeepClone()).ToArray());
		return result;
	}

	private JsonObject UpdateProfile(JsonObject p)
	{
		JsonNode user = p["user"];
		Account account = ByToken(Text(user["UserToken"]));
		if (account == null)
		{
			return InvalidToken();
		}
		account.AvatarUserItemId = user["AvatarUserItemId"] == null ? account.AvatarUserItemId : Number(user["AvatarUserItemId"]);
		account.BoardId = user["BoardId"] == null ? account.BoardId : Number(user["BoardId"]);
		account.UnitImageSetId = user["UnitImageSetId"] == null ? account.UnitImageSetId : Number(user["UnitImageSetId"]);
		return Success();
	}

	private JsonObject GiveBattleCoinsReward(JsonObject p)
	{
		Account account = ByToken(Text(p["userToken"]));
		if (account == null)
		{
			return InvalidToken();
		}
		string type = Text(p["type"]);
		if (account.RewardsLeft.GetValueOrDefault(type) <= 0)
		{
			return Fail("NoRewardLeft", "This reward has no claims left");
		}
		account.RewardsLeft[type]--;
		account.BattleCoins += Number(data["BattleCoinsRewards"].AsArray().First(reward => Text(reward["Key"]) == type)["Value"]);
		return Success(account);
	}

	private JsonObject SaveBoardSetup(JsonObject p)
	{
		Account account = ByToken(Text(p["userToken"]));
		if (account == null)
		{
			return InvalidToken();
		}
		JsonNode setupData = p["boardSetupData"];
		int id = setupData["BoardSetupID"] == null ? nextBoardSetupId++ : Number(setupData["BoardSetupID"]);
		account.BoardSetups[id] = new JsonObject
		{
			["BoardSetupID"] = id,
			["Name"] = Text(setupData["Name"]),
			["BoardContent"] = Text(setupData["BoardContent"])
		};
		JsonObject result = Success();
		foreach (KeyValuePair<string, JsonNode> field in account.BoardSetups[id])
		{
			result[field.Key] = field.Value.DeepClone();
		}
		return result;
	}

	private JsonObject GetBoardSetup(JsonObject p)
	{
		Account account = ByToken(Text(p["userToken"]));
		if (account == null)
		{
			return InvalidToken();
		}
		JsonObject setup = account.BoardSetups.GetValueOrDefault(Number(p["boardSetupId"]));
		return setup == null ? Fail("NotFound", "No board setup has this id") : (JsonObject)setup.DeepClone();
	}

	private JsonObject DeleteBoardSetups(JsonObject p)
	{
		Account account = ByToken(Text(p["userToken"]));
		if (account == null)
		{
			return InvalidToken();
		}
		return account.BoardSetups.Remove(Number(p["boardSetupId"])) ? Success() : Fail("NotFound", "No board setup has this id");
	}

	private JsonObject PaymentRequest(JsonNode request, string transactionField, Func<JsonNode, bool> isPack)
	{
		if (!Paid)
		{
			return Fail("PaymentNotVerified", "The store did not confirm this payment");
		}
		Account account = ByToken(Text(request["UserToken"]));
		if (account == null)
		{
			return InvalidToken();
		}
		JsonNode pack = data["PurchaseOptionsList"].AsArray().FirstOrDefault(isPack);
		if (pack == null)
		{
			return Fail("NotFound", "No coin pack matches this purchase");
		}
		if (!transactions.Add(Text(request[transactionField])))
		{
			return Fail("DuplicateTransaction", "This transaction was already credited");
		}
		account.BattleCoins += Number(pack["Amount"]);
		return Success(account);
	}

	private JsonObject User(Account account, bool withToken)
	{
		int matches = account.Wins + account.Losses + account.Ties;
		return new JsonObject
		{
			["UserId"] = account.UserId,
			["UserToken"] = withToken ? account.UserToken : "",
			["DisplayName"] = account.DisplayName,
			["AvatarUserItemId"] = account.AvatarUserItemId,
			["FacebookId"] = account.FacebookId,
			["BoardId"] = account.BoardId,
			["UnitImageSetId"] = account.UnitImageSetId,
			["Rating"] = account.Rating,
			["Wins"] = account.Wins,
			["Losses"] = account.Losses,
			["Ties"] = account.Ties,
			["WinLossRatio"] = account.Losses == 0 ? account.Wins : Math.Round((double)account.Wins / account.Losses, 2),
			["TotalMatches"] = matches,
			["IsOnline"] = account.IsOnline,
			["LastOnlineDate"] = account.LastOnlineDate,
			["BattleCoins"] = account.BattleCoins
		};
	}

	private JsonArray UserList(IEnumerable<Account> list)
	{
		return new JsonArray(list.Select(a => (JsonNode)User(a, false)).ToArray());
	}

	private JsonObject Success(Account account = null)
	{
		JsonObject result = new JsonObject { ["Result"] = true };
		if (account != null)
		{
			result["User"] = User(account, true);
		}
		return result;
	}

	private static JsonObject Fail(string code, string description)
	{
		return new JsonObject { ["Result"] = false, ["MessageCode"] = code, ["ResultDescription"] = description };
	}

	private static JsonObject InvalidToken()
	{
		return Fail("InvalidToken", "No user has this token");
	}

	private static JsonObject Wrap(string method, JsonNode result)
	{
		return new JsonObject { [method + "Result"] = result };
	}

	private Account ByToken(string token)
	{
		return accounts.Find(a => a.UserToken == token);
	}

	private Account ByEmail(string email)
	{
		return accounts.Find(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));
	}

	private JsonNode CatalogueItem(int id)
	{
		return data["UserItemList"].AsArray().FirstOrDefault(item => Number(item["UserItemId"]) == id);
	}

	// Query string values arrive as strings and body values as JSON numbers or strings; both read the same way.
	private static string Text(JsonNode node)
	{
		return node?.ToString();
	}

	private static int Number(JsonNode node)
	{
		return int.Parse(node.ToString());
	}
}
