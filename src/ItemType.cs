/// <summary>
/// Integer ids for item types, compared against the ItemTypeId values in server item data.
/// </summary>
public class ItemType
{
	public const int AVATAR				= 1;
	public const int BOARD_SETUP_SLOTS	= 5;
	public const int BOARD_SETUPS		= 100;

	public const int BATTLE_COINS		= 6;
	public const int BACKGROUNDS		= 2;
	public const int UNITS				= 9;
	public const int REMOVE_ADS			= 11;

	public const int CATEGORY			= 102;
}
