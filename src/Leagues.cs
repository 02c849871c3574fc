/*
 * Maps Elo ratings to league ids using upper bounds built from the login rank list, and turns
 * server ranking pages into ProfileData lists for OnPageLoaded. Before login the bounds list is
 * null, and GetLeagueId returns 1. LoadPage sends the request, and LeagueLoaded delivers the
 * result.
 */
using UnityEngine;
using System.Collections.Generic;


public class Leagues : Singleton<Leagues>
{
	public delegate void PageLoadedDelegete (List<ProfileData> users);
	public PageLoadedDelegete OnPageLoaded;

	private MultiplayerManager _multiplayerManager;
	/// <summary>
	/// Upper Elo bound of each league; index i belongs to league i + 1.
	/// </summary>
	private List<int> _leagueListByEloRating = null;
	
	public override void SingletonAwake ()
	{
		_multiplayerManager = GetComponent<MultiplayerManager>();
		MultiplayerManager.Service.OnLeagueLoaded += LeagueLoaded;
		MultiplayerManager.Service.OnLoginCompleted += LoginCompleted;
	}

	/// <summary>
	/// A rank starting a higher league adds its StartRange minus 1 as the previous league's bound,
	/// and the last rank adds its EndRange. Leagues 1 to 3 covering 100-999, 1000-1999 and
	/// 2000-2999 give [999, 1999, 2999].
	/// </summary>
	private void LoginCompleted(JSONObject loginresult)
	{
		List<JSONObject> ListRanks = loginresult["RankList"].list;
		_leagueListByEloRating = new List<int>();

		int leagueID = 1;
		for (int i = 0; i < ListRanks.Count;i++)
		{
			if(ListRanks[i]["LeagueID"].n > leagueID)
			{
				_leagueListByEloRating.Add((int)ListRanks[i]["StartRange"].n - 1);
				leagueID = (int)ListRanks[i]["LeagueID"].n;
			}
			if (i == ListRanks.Count - 1)
			{
				_leagueListByEloRating.Add((int)ListRanks[i]["EndRange"].n);
			}
		}

	}

	/// <summary>
	/// Returns the first league whose bound is at least the rating: with [999, 1999, 2999], a
	/// rating of 1500 gives league 2.
	/// </summary>
	public int GetLeagueId(int eloRating)
	{
		int leagueId = 1;
		
		if(_leagueListByEloRating == null || _leagueListByEloRating.Count == 0)
		{
			return 1;
		}

		for (int i = 0; i < _leagueListByEloRating.Count; i++) 
		{
			if(_leagueListByEloRating[i] >= eloRating)
			{
				leagueId = i+1;
				break;
			}
		}
		
		return leagueId;
	}

    /// <summary>
    /// Ratings below 100 count as 100. With [999, 1999, 2999], 1500 gives (1500-999)*100/(1999-999)
    /// = 50. The math is integer division, so fractions are dropped before the result becomes a
    /// float.
    /// </summary>
    public float GetLeaguePercentage(int _eloRating)
	{
		int eloRating = _eloRating < 100 ? 100 : _eloRating;
		int currentLeagueId = GetLeagueId(eloRating); 
		float leaguePercentage = 0;
		
		// Returns 0 for the last league (id equal to the bound count), and the switch also leaves
		// leagues above 4 at 0.
		if (_leagueListByEloRating == null || currentLeagueId >= _leagueListByEloRating.Count)
		{
			return 0;
		}
		
		switch (currentLeagueId)
		{
		case 1:
			leaguePercentage = (eloRating-100)*100 / (_leagueListByEloRating[currentLeagueId-1] - 100);
			break;
		case 2:
		case 3: 
		case 4:
			leaguePercentage = (eloRating - _leagueListByEloRating[currentLeagueId-2])*100 / (_leagueListByEloRating[currentLeagueId-1] - _leagueListByEloRating[currentLeagueId-2]);
			break;
		}
		
		if (leaguePercentage > 100)
		{
			leaguePercentage = 100;
		}
		
		return leaguePercentage;
	}

	
	private void LeagueLoaded(List<JSONObject> userList)
	{
		List<ProfileData> profiles = new List<ProfileData>();
		for (int i=0; i<userList.Count; i++)
		{
			profiles.Add(new ProfileData(userList[i]));
		}

		if(OnPageLoaded != null)
		{
			OnPageLoaded(profiles);
		}
	}
	
	public void LoadPage(int leagueId, int page, int pageSize)
	{
		MultiplayerManager.Service.GetPlayersRankingOrder(leagueId, page, pageSize);
	}
}
