// Stand-in for the SmartFox real-time client and its server: no server is reached; the host's calls at the bottom play the other players and the server.
using System.Collections.Generic;
using UnityEngine;

public class SmartfoxComponent : Singleton<SmartfoxComponent>
{
	public delegate void BuddyListDelegate(List<ProfileData> buddies);
	public BuddyListDelegate OnBuddyListUpdate;

	public delegate void BuddyDelegate(ProfileData buddy);
	public BuddyDelegate OnBuddyOnlineStatusUpdate;

	public delegate void GameOverDelegate(string reason, int playerWinId);
	public GameOverDelegate OnGameOver;

	private List<ProfileData> _buddies = new List<ProfileData>();
	private List<ProfileData> _players = new List<ProfileData>();
	private ProfileData _player;
	private ProfileData _opponent;
	private int _lastMessageId;

	public void Connect(string userToken)
	{
		Debug.Log("SmartfoxComponent; Connect; userToken = " + userToken);
		BuddyListUpdated();
	}

	public void SetState(string state)
	{
		Debug.Log("SmartfoxComponent; SetState; state = " + state);
	}

	public ProfileData GetPlayerProfileData()
	{
		return _player;
	}

	public ProfileData GetOpponentProfileData()
	{
		return _opponent;
	}

	public void AddFriend(string name)
	{
		ProfileData player = _players.Find(p => p.displayName == name);
		if (player == null)
		{
			Debug.LogWarning("SmartfoxComponent; AddFriend; no player named " + name);
			return;
		}
		_buddies.Add(new ProfileData(player));
		BuddyListUpdated();
	}

	public void RemoveFriend(string name)
	{
		_buddies.RemoveAll(b => b.displayName == name);
		BuddyListUpdated();
	}

	public void LeaveRoom()
	{
		_opponent = null;
	}

	private void BuddyListUpdated()
	{
		if (OnBuddyListUpdate != null)
		{
			OnBuddyListUpdate(new List<ProfileData>(_buddies));
		}
	}

	// Host side: another player asks to be the player's friend.
	public void ReceiveFriendRequest(ProfileData sender)
	{
		_players.Add(sender);
		MessageObj messageObj = new MessageObj();
		messageObj.messageId = ++_lastMessageId;
		messageObj.type = "friendRequest";
		messageObj.sender = sender;
		MultiplayerManager.Messages.AddMessage(messageObj);
	}

	// Host side: a buddy comes on line or goes off line.
	public void SetBuddyOnline(string name, bool online)
	{
		ProfileData buddy = _buddies.Find(b => b.displayName == name);
		buddy.isOnline = online;
		if (OnBuddyOnlineStatusUpdate != null)
		{
			OnBuddyOnlineStatusUpdate(new ProfileData(buddy));
		}
	}

	// Host side: the server matches the player with opponent in a battle room.
	public void StartBattle(ProfileData opponent)
	{
		_opponent = opponent;
	}

	// Host side: the server ends a battle against opponent, with the player's new stats.
	public void EndBattle(ProfileData opponent, ProfileData playerStats, string reason, int playerWinId)
	{
		_players.Add(opponent);
		_opponent = opponent;
		_player = playerStats;
		if (OnGameOver != null)
		{
			OnGameOver(reason, playerWinId);
		}
	}
}
