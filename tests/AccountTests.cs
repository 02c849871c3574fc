/*
 * Drives the account services against the test Server: login, registration and availability
 * checks, account linking, emails, profile updates, name search, server config, token checks,
 * saved board setups, error codes and the raw request classes. Most tests attach handlers to
 * events on the services or profiles first, make their calls, advance the engine host by a short
 * stretch so the replies are handled, and only then assert on what the handlers captured or on the
 * shared Log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

public class AccountTests : GameTest
{
	private static Services Service
	{
		get { return MultiplayerManager.Service; }
	}

	[Fact]
	public void LoginLoadsProfileLeaguesShopAndRecentlyMetNewestFirstAndConnects()
	{
		Login("anna");

		Profiles profiles = MultiplayerManager.Profiles;
		Assert.Equal("Anna", profiles.UserProfileData.displayName);
		Assert.Equal(3, Singleton<Leagues>.Instance.GetLeagueId(profiles.UserProfileData.rating));
		Assert.Equal(1200, Shop.BattleCoins);
		Assert.True(Shop.GetItem(230).owned);
		// Sequence equality, so the order of the recently met list is checked as well as its
		// members.
		Assert.Equal(new[] { "Eve", "Bram", "Hugo", "Kim" }, profiles.RecentlyMetList.Select(p => p.displayName));
		// The connect step writes the token the login returned into Log, showing the login hands
		// its token on to the connection.
		Assert.Contains("Connect; userToken = anna-token", Log.ToString());
	}

	[Fact]
	public void AWrongPasswordReachesExceptionHandlerAs2002()
	{
		Login("anna", "wrong");

		Assert.Null(MultiplayerManager.Profiles.UserProfileData);
		Assert.Contains("ExceptionHandler; 2002 : LoginResult", Log.ToString());
	}

	[Fact]
	public void RegisterAndCheckWhetherAnEmailAndADisplayNameAreFree()
	{
		JSONObject user = null;
		List<bool> emails = new List<bool>();
		List<bool> names = new List<bool>();
		// Handlers go on before any call, since the replies are only handled while the engine host
		// runs below.
		Service.OnRegisterCompleted += r => user = r["User"];
		Service.OnEmailAvailable += emails.Add;
		Service.OnDisplayNameAvailable += names.Add;

		Service.Register("Zoë", "zoe@example.com", "zoe-pass", 2);
		// Registration runs to completion first, so when the availability checks go out the new
		// email and name already count as taken.
		EngineHost.Run(0.2f);
		Service.IsEmailAvailable("zoe@example.com");
		Service.IsEmailAvailable("yves@example.com");
		Service.IsDisplayNameAvailable("Zoë");
		Service.IsDisplayNameAvailable("Yves");
		EngineHost.Run(0.2f);

		Assert.Equal("Zoë", user["DisplayName"].str);
		// Results arrive in the order the checks were sent: the just registered email and name
		// give false, the fresh ones true.
		Assert.Equal(new[] { false, true }, emails);
		Assert.Equal(new[] { false, true }, names);
	}

	[Fact]
	public void LinkAnEmailLoginAndTheRegisterOrConnectAndDuplicateAnswers()
	{
		JSONObject linked = null;
		bool registerOrConnect = false;
		bool duplicate = false;
		Service.OnLinkAuthenticationCompleted += r => linked = r;
		Service.OnRegisterOrConnect += u => registerOrConnect = true;
		Service.OnFacebookAccountAlreadyLinked += () => duplicate = true;

		// The first link pairs a new email with a token; the second reuses an email that already
		// has an account, raising the already-linked event; logging in with an unknown email
		// raises register-or-connect.
		Service.LinkAuthentication("carla.new@example.com", "secret", "carla-token");
		Service.LinkAuthentication("anna@example.com", "secret", "bram-token");
		Service.Login("nobody@example.com", "secret", 2, 0);
		EngineHost.Run(0.2f);
		MultiplayerManager.LoginHandler.Login(new LoginData("carla.new@example.com", "secret", 2));
		EngineHost.Run(0.2f);

		Assert.Equal("Carla", linked["User"]["DisplayName"].str);
		Assert.True(duplicate);
		Assert.True(registerOrConnect);
		Assert.Equal("Carla", MultiplayerManager.Profiles.UserProfileData.displayName);
	}

	[Fact]
	public void ResetPasswordAndInvitationEmailsAreSent()
	{
		bool reset = false;
		bool invited = false;
		Service.OnResetPasswordEmailSend += () => reset = true;
		Service.OnInvitationSend += () => invited = true;

		Service.SendResetPasswordEmail("bram@example.com");
		Service.SendInvitationEmail("bram-token", "friend@example.com", "Come and play");
		EngineHost.Run(0.2f);

		Assert.True(reset);
		Assert.True(invited);
	}

	[Fact]
	public void PlayerDetailsReplaceTheOwnProfile()
	{
		Login("anna");
		Profiles profiles = MultiplayerManager.Profiles;
		UserProfileData before = profiles.UserProfileData;
		UserProfileData updated = null;
		profiles.OnPlayerInfoUpdated += p => updated = p;
		Service.UpdateProfile(new Dictionary<string, string> { { "AvatarUserItemId", "4" } }, 1, "anna-token");
		EngineHost.Run(0.2f);

		profiles.LoadUserProfileData();
		EngineHost.Run(0.2f);

		Assert.Equal(4, updated.avatarId);
		// NotSame shows the reload swaps in a new profile object instead of editing the old one.
		Assert.NotSame(before, profiles.UserProfileData);
		Assert.Equal(4, profiles.UserProfileData.avatarId);
	}

	[Fact]
	public void DisplayNameSearchGivesTheMatchingNames()
	{
		List<string> names = null;
		MultiplayerManager.Profiles.OnDisplayNamesReceived += n => names = n;

		// The lower-case query still finds a name starting with a capital H, so the search ignores
		// case at least here.
		MultiplayerManager.Profiles.GetDisplayNames("h");
		EngineHost.Run(0.2f);

		Assert.Equal(new[] { "Hugo" }, names);
	}

	[Fact]
	public void SmartfoxConfigComesFromTheXml()
	{
		string config = null;
		Service.OnSmartfoxConfigLoaded += (ip, port, zone) => config = ip + ":" + port + "/" + zone;

		Service.LoadSmartfoxConfig();
		EngineHost.Run(0.2f);

		Assert.Equal("127.0.0.1:9933/GameZone", config);
	}

	[Fact]
	public void VerifyingTheUserTokenCompletes()
	{
		bool verified = false;
		Service.OnVerifyUserTokenCompleted += () => verified = true;

		Service.VerifyUserToken("anna-token");
		EngineHost.Run(0.2f);

		Assert.True(verified);
	}

	[Fact]
	public void BoardSetupsAreSavedLoadedAndDeletedWithTheirXml()
	{
		XElement board = new XElement("Board", new XElement("Unit", new XAttribute("rank", 3), new XAttribute("square", 37)));
		JSONObject saved = null;
		JSONObject loaded = null;
		bool deleted = false;
		Service.OnSetupSaved += o => saved = o;
		Service.OnSetupLoaded += o => loaded = o;
		Service.OnSetupDeleted += () => deleted = true;

		Service.SaveBoardSetup(0, board, "Mine", "anna-token");
		EngineHost.Run(0.2f);
		int id = (int)saved["BoardSetupID"].n;
		Service.GetBoardSetup(id, "anna-token");
		EngineHost.Run(0.2f);
		Service.DeleteBoardSetups(id, "anna-token");
		EngineHost.Run(0.2f);
		// Fetching the deleted setup again fails, which is what puts 2002 into the log.
		Service.GetBoardSetup(id, "anna-token");
		EngineHost.Run(0.2f);

		// XElement.ToString indents across lines; dropping the line breaks but not the indent
		// gives <Board>  <Unit rank="3" square="37" /></Board>, the form the content comes back
		// in.
		Assert.Equal(board.ToString().Replace(Environment.NewLine, string.Empty), loaded["BoardContent"].str);
		Assert.Equal("Mine", loaded["Name"].str);
		Assert.True(deleted);
		Assert.Contains("ExceptionHandler; 2002", Log.ToString());
	}

	[Fact]
	public void ServiceErrorsReachOnExceptionWithTheirCodes()
	{
		List<string> errors = new List<string>();
		Service.OnException += (code, message) => errors.Add(code + " " + message);

		// Points the API base at the GetAssets endpoint with the as query left open, so the login
		// is answered by GetAssets and its reply lacks LoginResult, giving 2001.
		Environment.SetEnvironmentVariable("GAME_API_URL", Server.ApiUrl + "GetAssets?as=");
		MultiplayerManager.LoginHandler.Login(new LoginData("anna@example.com", "anna-pass", 2));
		EngineHost.Run(0.2f);
		// The config endpoint answers with XML, not JSON, so parsing yields no object and
		// GetAssets reports 1006; that message begins with a space, hence two spaces in the
		// expected text.
		Environment.SetEnvironmentVariable("GAME_API_URL", Server.ApiUrl + "GetSmartFoxConfig?as=");
		Service.GetAssets();
		EngineHost.Run(0.2f);
		Server.Stop();
		Service.GetAssets();
		EngineHost.Run(0.2f);

		Assert.Equal(new[] { "2001 LoginResult was no found in response", "1006  jsonObject is null", "2000 GetAssets" }, errors);
	}

	[Fact]
	public void KillAllRequestsStopsTheCallsInFlight()
	{
		bool loaded = false;
		Service.OnAssetsLoaded += a => loaded = true;

		Service.GetAssets();
		// Killed in the same step it was sent, before the engine host runs, so no reply can be
		// handled.
		Service.KillAllRequests();
		EngineHost.Run(0.3f);

		Assert.False(loaded);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<Request>());
		bool lost = false;
		MultiplayerManager.Connection.OnConnectionLostAfterPause += () => lost = true;
		// Focus is toggled with no Run between, so a lost-connection report could only come from
		// the focus calls themselves.
		EngineHost.Focus(false);
		EngineHost.Focus(true);
		Assert.False(lost);
	}

	[Fact]
	public void WWWRequestPostsADataFormAndReportsSuccessOnceWithTheReplysDate()
	{
		List<WWWRequest.Status> statuses = new List<WWWRequest.Status>();
		DateTime date = DateTime.MinValue;
		WWWRequest request = WWWRequest.Make(Server.ApiUrl + "GetAssets", new JSONObject("{\"cmd\":1}"), 1, 0, false);
		request.OnComplete += r => { statuses.Add(r.status); date = r.Date; };
		string text = null;
		Request.Get(Server.ApiUrl + "GetSmartFoxConfig").OnComplete += r => text = r.www.text;

		EngineHost.Run(0.2f);

		Assert.Equal(new[] { WWWRequest.Status.SUCCESS }, statuses);
		// The date comes from the reply, so a minute either side of now allows for how long the
		// run takes.
		Assert.InRange(date, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
		Assert.Contains("<zone>GameZone</zone>", text);
	}

	[Fact]
	public void WWWRequestReportsErrorOnceForAFailedCallAndOfflineWithoutCalling()
	{
		List<WWWRequest.Status> statuses = new List<WWWRequest.Status>();
		WWWRequest.Make(Server.ApiUrl + "NoSuchMethod", new JSONObject(), 1, 0, false).OnComplete += r => statuses.Add(r.status);
		EngineHost.Run(0.2f);
		// Set offline only after the first request has finished, so the first fails at the server
		// and the second without any call, which the null www confirms.
		Application.internetReachability = NetworkReachability.NotReachable;
		WWW www = null;
		WWWRequest.Make(Server.ApiUrl + "GetAssets", new JSONObject(), 2, 0, false).OnComplete += r => { statuses.Add(r.status); www = r.www; };
		EngineHost.Run(0.2f);

		Assert.Equal(new[] { WWWRequest.Status.ERROR, WWWRequest.Status.ERROR }, statuses);
		Assert.Null(www);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<WWWRequest>());
	}

	[Fact]
	public void LoginDataDescribesItselfWithoutThePassword()
	{
		// Concatenating with an empty string calls ToString, which masks the password as three
		// asterisks.
		Assert.Equal("LoginData; email= anna@example.com, password= ***, authTypeId= 2", "" + new LoginData("anna@example.com", "anna-pass", 2));
	}
}
