/*
 * Scene-wide game settings kept on one singleton. Ads are allowed only while ItemHandler finds no
 * remove-ads item for the player, so buying that item turns ads off at once.
 */
using UnityEngine;

/// <summary>
/// The scene's game settings.
/// </summary>
public class GameModel : Singleton<GameModel>
{
	public bool TenIsHighestRank;
	public int HumanPlayerId = 1;
	public int EnemyPlayerId = 2;
	public PlatformTypes PlatformType;
	public PublishProfiles PublishProfile;
	public bool IsTutorial;
	public string LevelToLoad;

	public bool AllowedToShowAds
	{
		get { return Singleton<ItemHandler>.Instance.PlayerHasRemoveAdsItem() == null; }
	}
}
