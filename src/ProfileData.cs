/*
 * Holds a player as the client sees it. One constructor reads the server's user JSON, and the
 * other copies each field from another profile. The avatar image id is derived from the avatar
 * item and the Facebook id.
 */
using UnityEngine;

/// <summary>
/// A player as the server's User object describes it.
/// </summary>
public class ProfileData
{
	public int playerId;
	public string userToken;
	public string displayName;
	public int avatarId;
	public string avatarImageId;
	public string facebookId;
	public int boardStyleId;
	public int unitStyleId;
	public int rating;
	public int wins;
	public int losses;
	public int ties;
	public float winLossRatio;
	public int totalMatches;
	public bool isOnline;
	/// <summary>
	/// The JSON constructor never sets this, so it stays false there; only the copy constructor
	/// carries a value across.
	/// </summary>
	public bool isMutualFriend;
	/// <summary>
	/// Seconds since the Unix epoch, as the server's LastOnlineDate gives them.
	/// </summary>
	public long unixLastOnlineDate;

	public ProfileData(JSONObject user)
	{
		playerId = (int)user["UserId"].n;
		userToken = user["UserToken"].str;
		displayName = user["DisplayName"].str;
		avatarId = (int)user["AvatarUserItemId"].n;
		facebookId = user["FacebookId"].str;
		// Runs after both inputs are read. For example, avatar 12 with an empty Facebook id gives
		// "12", while any Facebook id gives that id.
		avatarImageId = GetAvatarImageId(avatarId, facebookId);
		boardStyleId = (int)user["BoardId"].n;
		unitStyleId = (int)user["UnitImageSetId"].n;
		rating = (int)user["Rating"].n;
		wins = (int)user["Wins"].n;
		losses = (int)user["Losses"].n;
		ties = (int)user["Ties"].n;
		winLossRatio = (float)user["WinLossRatio"].n;
		totalMatches = (int)user["TotalMatches"].n;
		isOnline = user["IsOnline"].b;
		unixLastOnlineDate = (long)user["LastOnlineDate"].n;
	}

	/// <summary>
	/// Copies each field, including isMutualFriend. The strings are shared with the source, which
	/// is harmless because strings cannot change.
	/// </summary>
	public ProfileData(ProfileData profile)
	{
		playerId = profile.playerId;
		userToken = profile.userToken;
		displayName = profile.displayName;
		avatarId = profile.avatarId;
		avatarImageId = profile.avatarImageId;
		facebookId = profile.facebookId;
		boardStyleId = profile.boardStyleId;
		unitStyleId = profile.unitStyleId;
		rating = profile.rating;
		wins = profile.wins;
		losses = profile.losses;
		ties = profile.ties;
		winLossRatio = profile.winLossRatio;
		totalMatches = profile.totalMatches;
		isOnline = profile.isOnline;
		isMutualFriend = profile.isMutualFriend;
		unixLastOnlineDate = profile.unixLastOnlineDate;
	}

	/// <summary>
	/// A Facebook picture is preferred over the chosen avatar.
	/// </summary>
	protected string GetAvatarImageId(int avatarId, string facebookId)
	{
		// A null and an empty facebookId both fall back to the avatar id as text.
		return string.IsNullOrEmpty(facebookId) ? avatarId.ToString() : facebookId;
	}
}
