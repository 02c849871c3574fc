/*
 * Holds the battle's challenge type and gives the opponent's display name, or an empty string when
 * Smartfox has no opponent profile.
 */
using UnityEngine;

public class BattleHandler : Singleton<BattleHandler>
{
	public ChallangeTypes ChallangeType;

	public string OpponentName
	{
		get
		{
			ProfileData opponent = MultiplayerManager.Smartfox.GetOpponentProfileData();
			return opponent == null ? string.Empty : opponent.displayName;
		}
	}
}
