/*
 * Keeps the signed-in player's profile, buddy list and recently met players, and relays socket and
 * service events to UI listeners through its public delegate fields. SingletonAwake hooks the
 * socket and service events, and Start hooks login completion; LoginCompleted then builds the user
 * profile, seeds the rate-menu threshold and the recently met list, and connects the socket with
 * the user token. Cosmetic profile changes go out through UpdateProfile and come back through
 * ProfileUpdated, which applies the pending field to the local profile and raises the matching
 * event. Rate-menu and free battlecoin counters persist locally in PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;

public class Profiles : Singleton<Profiles> 
{
    /// <summary>
    /// Field keys sent by UpdateProfile; the switch in ProfileUpdated matches on these exact
    /// strings, so renaming one breaks the local update for that field.
    /// </summary>
    private const string AVATAR_ID = "AvatarUserItemId";
    private const string BOARDSTYLE_ID = "BoardId";
    private const string UNITSTYLE_ID = "UnitImageSetId";

    /// <summary>
    /// PlayerPrefs keys: the first holds the match count at which the rate menu may appear, with -1
    /// meaning never again; the second holds the five pipe-separated free battlecoin counters.
    /// </summary>
    private const string RATE_MINIMUM_MATCH_AMOUNT = "RateMinMatchAmount";
	private const string FREE_BATTLECOINS_MENU = "FreeBattlecoinsMenu";

    /// <summary>
    /// _buddies is replaced wholesale by each socket buddy update rather than merged;
    /// _recentlyMetList is kept ordered newest-first by last online date.
    /// </summary>
    private List<ProfileData> _buddies = new List<ProfileData>();
    private List<ProfileData> _recentlyMetList = new List<ProfileData>();    

    public delegate void BuddyListDelegete(List<ProfileData> buddies);
    public BuddyListDelegete OnBuddyListUpdate;

    public delegate void PlayerInfoUpdatedDelegate(UserProfileData playerInfo);
    public PlayerInfoUpdatedDelegate OnPlayerInfoUpdated;

    public delegate void BuddyOnlineStatusUpdateDelegate(ProfileData profile);
    public BuddyOnlineStatusUpdateDelegate OnBuddyOnlineStatusUpdate;

    public delegate void ProfileAvatarUpdateDelegate(string itemId);
    public ProfileAvatarUpdateDelegate OnAvatarUpdated;
    
    public delegate void IntDelegate(int itemId);
    public IntDelegate OnBoardStyleUpdated;
    public IntDelegate OnUnitStyleUpdated;

    public delegate void DisplayNamesDelegate(List<string> displayNames);
    public DisplayNamesDelegate OnDisplayNamesReceived;



    private MultiplayerManager _multiplayerManager;
    /// <summary>
    /// Set by the socket buddy callback and cleared in Update, so the buddy list event is raised
    /// from Unity's frame loop.
    /// </summary>
    private bool _buddiesUpdated = false;
    private UserProfileData _userProfileData;
	/// <summary>
	/// Holds the last request built by UpdateProfile; ProfileUpdated reads it to learn which field
	/// the server accepted. Each call replaces it, so if two updates are sent before a reply, only
	/// the later key is applied locally.
	/// </summary>
	private Dictionary<string, string> _profileUpdateObj;
	
    public override void SingletonAwake() 
    {
        _multiplayerManager = GetComponent<MultiplayerManager>();
        // Handlers are attached once for the singleton's lifetime; nothing in this class detaches
        // them.
        MultiplayerManager.Smartfox.OnBuddyListUpdate += BuddyListUpdate;
        MultiplayerManager.Smartfox.OnBuddyOnlineStatusUpdate += BuddyOnlineStatusUpdate;
        MultiplayerManager.Smartfox.OnGameOver += OnBattleFinished;
        MultiplayerManager.Service.OnPlayerDetails += OnPlayerDetailsReceived;
        MultiplayerManager.Service.OnProfileUpdated += ProfileUpdated;
	    MultiplayerManager.Service.OnDisplayNamesReceived += DisplayNamesReceived;
    }

    private void Start()
    {
        MultiplayerManager.LoginHandler.OnLoginComplete += LoginCompleted;
    }

    void BuddyOnlineStatusUpdate(ProfileData profile)
    {
        if (OnBuddyOnlineStatusUpdate != null)
        {
            OnBuddyOnlineStatusUpdate(profile);
        }
    }

    /// <summary>
    /// Raises the buddy list event at most once per frame with the latest list, however many socket
    /// updates arrived since the last frame.
    /// </summary>
    void Update()
    {
        if(_buddiesUpdated)
        {
            _buddiesUpdated = false;
            if(OnBuddyListUpdate != null)
            {
                OnBuddyListUpdate(_buddies);
            }
        }
    }

    /// <summary>
    /// Order matters: UserProfileData must exist before SetRateSaveData reads totalMatches and
    /// before its token is used to connect the socket.
    /// </summary>
    void LoginCompleted(JSONObject result)
    {
        JSONObject profileData = result["User"];
        UserProfileData = new UserProfileData(profileData);
        SetRateSaveData();
        InitRecentlyMetList(result);

		MultiplayerManager.Smartfox.Connect(UserProfileData.userToken);
    }
    /// <summary>
    /// Rebuilds the list from the login result's UserList by insertion sort, newest last online
    /// date first. Example with dates 5, 9, 7: [5], then 9 is newer than 5 so it goes to index 0
    /// giving [9,5], then 7 lands before 5 giving [9,7,5]. Equal dates go after existing ones. A
    /// missing UserList leaves the list empty.
    /// </summary>
    void InitRecentlyMetList(JSONObject result)
    {        
        _recentlyMetList.Clear();

        if (!result.HasField("UserList")) {
            return;
        }

        var list = result["UserList"].list;
        for (int i = 0; i < list.Count; i++) 
        {
            ProfileData profile =  new ProfileData(list[i]);

            if (_recentlyMetList.Count == 0) 
            {
                _recentlyMetList.Add( profile ); 

            } else
            {
                for (int e = 0; e < _recentlyMetList.Count; e++) 
                {
                    if(profile.unixLastOnlineDate > _recentlyMetList[e].unixLastOnlineDate)
                    {
                        _recentlyMetList.Insert( e, profile);
                        break;
                    }
                }
            }

            // Before this item the list holds i entries, so a count still equal to i means no
            // insert happened and the profile is older than all of them, so it is appended.
            if(i == _recentlyMetList.Count)
            {
                _recentlyMetList.Add( profile );
            }
        }
    }
		 

  	/// <summary>
  	/// Sends a single field with the id as a string; the local profile is changed only later, when
  	/// ProfileUpdated fires.
  	/// </summary>
  	private void UpdateProfile(string itemKey, int itemId)
    {
        _profileUpdateObj = new Dictionary<string, string>();
        _profileUpdateObj.Add(itemKey, itemId.ToString());
        Singleton<Services>.Instance.UpdateProfile(_profileUpdateObj, 1, UserProfileData.userToken);
    }

    /// <summary>
    /// Puts the current opponent at the front of the recently met list once a game ends; nothing
    /// happens when the socket reports no opponent.
    /// </summary>
    void OnBattleFinished(string reason, int playerWinId)
    {
        if(OpponentProfileData != null)
        {
            _recentlyMetList.Insert(0, OpponentProfileData);
        }
    }
    /// <summary>
    /// Only stores the list and sets a flag; listeners are notified from Update.
    /// </summary>
    void BuddyListUpdate(List<ProfileData> buddies)
    {
        _buddies = buddies;
        _buddiesUpdated = true;
    }

    /// <summary>
    /// The stored user profile is replaced only when the details carry the user's own token, but
    /// listeners are told about every player's details, each time with a newly built object.
    /// </summary>
    void OnPlayerDetailsReceived(JSONObject playerDetails)
    {
        if(playerDetails["UserToken"].str == UserProfileData.userToken)
        {
            _userProfileData = new UserProfileData(playerDetails);
        }
        if (OnPlayerInfoUpdated != null)
        {
            OnPlayerInfoUpdated(new UserProfileData(playerDetails));
        }
    }

    void ProfileUpdated()
    {
        Debug.Log("ProfileUpdated");
        // No pending request means the reply has nothing to apply locally.
        if(_profileUpdateObj == null || _profileUpdateObj.Count == 0)
        {
            return;
        }
        foreach (KeyValuePair<string, string> kvp in _profileUpdateObj)
        {
            switch (kvp.Key)
            {
                case AVATAR_ID:
                    // The value was written from an int in UpdateProfile, so parsing restores that
                    // id.
                    UserProfileData.UpdateAvatarId(int.Parse(kvp.Value));
                    if (OnAvatarUpdated != null)
					{
                        OnAvatarUpdated(UserProfileData.avatarImageId);
                    }
                    break;

                case BOARDSTYLE_ID:
                    UserProfileData.UpdateBoardStyleId(int.Parse(kvp.Value));
                    if (OnBoardStyleUpdated != null)
					{
                        OnBoardStyleUpdated(UserProfileData.boardStyleId);
                    }
                    break;

                case UNITSTYLE_ID:
                    UserProfileData.UpdateUnitStyleId(int.Parse(kvp.Value));
                    if (OnUnitStyleUpdated != null)
					{
                        OnUnitStyleUpdated(UserProfileData.unitStyleId);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Turns the service's JSON array into plain strings, in the same order, for the display names
    /// listeners.
    /// </summary>
    void DisplayNamesReceived(JSONObject response)
    {
        var list = response.list;
        List<string> stringList = new List<string>();
        for (int i = 0; i < list.Count; i++)
        {
            stringList.Add(list[i].str);
        }
        
        if (OnDisplayNamesReceived != null)
        {
            OnDisplayNamesReceived(stringList);
        }
    }
    

	/// <summary>
	/// Rewrites one of five slots in the stored counter string: 0 watch video, 1 like, 2 rate, 3
	/// menu shown, 4 last time shown. An unknown type rewrites the string unchanged.
	/// </summary>
	public void SaveFreeBattlecoinsData(string type, int value)
    {
		Debug.Log("Profiles; SaveFreeBattlecoinsData; type = " + type + ", value = " + value);

        // Defaults used when nothing has been saved yet, so the first save writes zeros into the
        // other four slots.
        string[] saveData = {"0","0","0","0","0"};
		string saveString = string.Empty;
		
		if(PlayerPrefs.HasKey(FREE_BATTLECOINS_MENU))
		{
            saveString = PlayerPrefs.GetString(FREE_BATTLECOINS_MENU);
			saveData = saveString.Split(new char[] {'|'});
		}
	
		switch(type)
		{
			case "watchVideoBtnCount": saveData[0] = value.ToString(); break;
			case "likeBtnCount": saveData[1] = value.ToString(); break;
			case "rateBtnCount": saveData[2] = value.ToString(); break;
			case "menuShownCount": saveData[3] = value.ToString(); break;
			case "lastTimeShown": saveData[4] = value.ToString(); break;
		}

        // Example: stored "1|0|0|3|0", type likeBtnCount and value 2 gives "1|2|0|3|0".
        saveString = saveData[0] + "|" + saveData[1] + "|" + saveData[2] + "|" + saveData[3] + "|" + saveData[4];
        PlayerPrefs.SetString(FREE_BATTLECOINS_MENU, saveString);
	}

	/// <summary>
	/// Reads the same five-slot string as SaveFreeBattlecoinsData; returns 0 when nothing is saved
	/// or the type is unknown.
	/// </summary>
	public int GetFreeBattlecoinsData(string type)
	{
        if(!PlayerPrefs.HasKey(FREE_BATTLECOINS_MENU))
        {
            return 0;
        }

		string saveString = PlayerPrefs.GetString(FREE_BATTLECOINS_MENU);
		Debug.Log("Profiles; GetFreeBattlecoinsData; saveString = " + saveString);

		string[] saveData = saveString.Split(new char[] {'|'});

		Debug.Log("Profiles; GetFreeBattlecoinsData; type = " + type);
		switch(type)
		{
			case "watchVideoBtnCount": return System.Convert.ToInt32(saveData[0]);
			case "likeBtnCount": return System.Convert.ToInt32(saveData[1]);
			case "rateBtnCount": return System.Convert.ToInt32(saveData[2]);
			case "menuShownCount": return System.Convert.ToInt32(saveData[3]);
			case "lastTimeShown": return System.Convert.ToInt32(saveData[4]);	
			default: return 0;	
		}
	}

    /// <summary>
    /// True only when a positive threshold is stored and the player's total matches have reached
    /// it; -1 or a missing key keeps the menu hidden.
    /// </summary>
    public bool AllowedToShowRateMenu()
    {
        Debug.Log("Profiles; AllowedToShowRateMenu; PlayerPrefs.HasKey(RATE_MINIMUM_MATCH_AMOUNT) = " + PlayerPrefs.HasKey(RATE_MINIMUM_MATCH_AMOUNT));
        if(PlayerPrefs.HasKey(RATE_MINIMUM_MATCH_AMOUNT))
        {
            int rateMinimumMatchAmount = PlayerPrefs.GetInt(RATE_MINIMUM_MATCH_AMOUNT);
            Debug.Log("Profiles; AllowedToShowRateMenu; rateMinimumMatchAmount = " + rateMinimumMatchAmount);
            if(rateMinimumMatchAmount > 0 && UserProfileData.totalMatches >= rateMinimumMatchAmount)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Records the close reason for analytics, then moves the threshold; an unrecognized reason
    /// leaves it unchanged.
    /// </summary>
    public void RateMenuClosed(string reason)
    {
        Debug.Log("Profiles; OnRateMenuClosed; reason = " + reason);
        ApiManager.AnalyticsAPI.Track("RateUsPopupClosed", new Dictionary<string, object> { { "Result", reason } });

        switch(reason)
        {   
            case "rated": 
                PlayerPrefs.SetInt(RATE_MINIMUM_MATCH_AMOUNT, -1);  // user rated; stop showing menu
                break;
            case "remind": 
                // Example: with 10 total matches the menu may show again at 14.
                PlayerPrefs.SetInt(RATE_MINIMUM_MATCH_AMOUNT, UserProfileData.totalMatches + 4);    // user asked to be reminded later
                break;
            case "declined": 
                PlayerPrefs.SetInt(RATE_MINIMUM_MATCH_AMOUNT, -1);   // user wishes to stop being asked
                break;
        }
    }

    /// <summary>
    /// Runs only when no threshold is stored yet: players with more than 4 matches are never asked,
    /// others become eligible at 2 matches.
    /// </summary>
    private void SetRateSaveData()
    {
        if(!PlayerPrefs.HasKey(RATE_MINIMUM_MATCH_AMOUNT))
        {
            if(UserProfileData.totalMatches > 4)
            {
                PlayerPrefs.SetInt(RATE_MINIMUM_MATCH_AMOUNT, -1);  // stop showing rate menu
            }
            else
            {
                PlayerPrefs.SetInt(RATE_MINIMUM_MATCH_AMOUNT, 2);   // set amount of battles to play before showing rate menu
            }
        }
    }

    public UserProfileData UserProfileData
    {
        get { return _userProfileData; }
        set { _userProfileData = value; }
    }

    /// <summary>
    /// Read from the socket layer on each access; it is not cached here.
    /// </summary>
    public ProfileData OpponentProfileData
    {
        get { return MultiplayerManager.Smartfox.GetOpponentProfileData(); }
    }

    /// <summary>
    /// Copies rating and win, loss and tie statistics from the socket's player profile onto the
    /// stored user profile; does nothing if either one is missing.
    /// </summary>
    public void UpdateUserBattleData()
    {
        // .. Get updated playerProfileData from SmartfoxComponent
        ProfileData updateProfile = Singleton<SmartfoxComponent>.Instance.GetPlayerProfileData();
        if (updateProfile == null || UserProfileData == null)
            return;

        // .. Update the local current userprofile with battle data
        UserProfileData.rating = updateProfile.rating;
        UserProfileData.wins = updateProfile.wins;
        UserProfileData.losses = updateProfile.losses;
        UserProfileData.ties = updateProfile.ties;
        UserProfileData.winLossRatio = updateProfile.winLossRatio;
        UserProfileData.totalMatches = updateProfile.totalMatches;
    }

    public List<ProfileData> RecentlyMetList
    {
        get { return _recentlyMetList; }
    }

	/// <summary>
	/// Linear scan by player id over the last received buddy list; false when that list is empty.
	/// </summary>
	public bool IsFriend(int playerId)
	{
		if (_buddies == null || _buddies.Count == 0) return false;
		for (int i = 0; i < _buddies.Count; i++) 
		{
			if(_buddies[i].playerId == playerId)
			{
				return true;
			}
		}
		return false;
	}

    /// <summary>
    /// Exact, case-sensitive match on display name.
    /// </summary>
    public bool IsFriendByName(string name)
    {
        if (_buddies == null || _buddies.Count == 0) return false;
        for (int i = 0; i < _buddies.Count; i++)
        {
            if (_buddies[i].displayName == name)
            {
                return true;
            }
        }
        return false;
    }

    public void SetState(string state)
    {
        MultiplayerManager.Smartfox.SetState(state);
    }

    public void LoadUserProfileData()
    {
        MultiplayerManager.Service.GetPlayerDetails(_userProfileData.userToken);
    }

    /// <summary>
    /// Builds a new list, constructing a new ProfileData from each stored buddy, rather than
    /// handing out _buddies.
    /// </summary>
    public List<ProfileData> GetBuddyList()
    {
        int buddiesnr = _buddies.Count;
        List<ProfileData> _returnbuddies = new List<ProfileData>();
        for (int i = 0; i < buddiesnr; i++)
        {
            _returnbuddies.Add(new ProfileData(_buddies[i]));
        }
        return _returnbuddies;
    }

    /// <summary>
    /// Unlike GetBuddyList, returns the stored instance itself, or null when the id is not a buddy.
    /// </summary>
    public ProfileData GetBuddy(int playerId)
    {
        if (_buddies == null || _buddies.Count == 0) return null;
        for (int i = 0; i < _buddies.Count; i++)
        {
            if (playerId == _buddies[i].playerId)
            {
                return _buddies[i];
            }
        }
        return null;
    }

	public void AddFriend(string username)
    {
		Debug.Log("AddFriend " + username);

        // Checks the local buddy list first and reports an error instead of sending a duplicate
        // request.
        if (IsFriendByName(username))
        {
            Singleton<ExceptionHandler>.Instance.HandleException(666, "AddFriend; User is already your friend: " + username);
            return;
        }

        Singleton<SmartfoxComponent>.Instance.AddFriend(username);
	}

    public void RemoveFriend(string username)
    {
		Debug.Log("RemoveFriend " + username);

        // Removal is sent only for a name found in the local buddy list; otherwise an error is
        // reported.
        if (IsFriendByName(username))
        {
		    Singleton<SmartfoxComponent>.Instance.RemoveFriend(username);
        }
        else
        {
            Singleton<ExceptionHandler>.Instance.HandleException(666, "RemoveFriend; User is not your friend: " + username);
        }
	}

    public void UpdateProfileAvatar(int avatarId)
    {
        Debug.Log("UpdateProfileAvatar " + avatarId);
        UpdateProfile(AVATAR_ID, avatarId);
    }

    public void UpdateProfileBoardStyle(int boardStyleId)
    {
        Debug.Log("UpdateProfileBoardStyle " + boardStyleId);
        UpdateProfile(BOARDSTYLE_ID, boardStyleId);
    }

    public void UpdateProfileUnitStyle(int unitStyleId)
    {
        Debug.Log("UpdateProfileUnitStyle " + unitStyleId);
        UpdateProfile(UNITSTYLE_ID, unitStyleId);
    }

    /// <summary>
    /// Results come back asynchronously through DisplayNamesReceived and the OnDisplayNamesReceived
    /// event.
    /// </summary>
    public void GetDisplayNames(string firstPartName)
    {
        Singleton<Services>.Instance.GetDisplayNames(firstPartName);
    }
}
