/*
 * Shows one rank of fallen units in the graveyard. Init stores the rank, player and overlay
 * choice, sets the count to zero, and then fills in the count text, the unit picture and the
 * overlay in that order. AddAmount can be called again later to raise the shown count.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One rank in the graveyard: its picture, how many fell and the board's overlay.
/// </summary>
public class GraveyardItem : MonoBehaviour
{
	public Image unitImage;
	public Text amountText;
	public Image overlay;

	private int _rank;
	private int _playerId;
	private int _amount;
	private bool _useDefaultOverlay;

	public void Init(int rank, int playerId, int amount, bool useDefaultOverlay)
	{
		_rank = rank;
		_playerId = playerId;
		_useDefaultOverlay = useDefaultOverlay;
		_amount = 0;
		AddAmount(amount);
		UpdateUnitStyle();
		SetOverlay();
	}

	public void AddAmount(int amount)
	{
		_amount += amount;
		amountText.text = _amount.ToString();
	}

	public void UpdateUnitStyle()
	{
		// The name must match a ResourcePool key, a colour, an underscore and a rank from 0 to 11,
		// or the lookup throws KeyNotFoundException.
		unitImage.sprite = ResourcePool.Instance.GetGraveyardSprite(StrategoUtil.GetColorString(_playerId) + "_" + _rank);
	}

	public void SetOverlay()
	{
		// Without the default overlay this reads the player's profile, so UserProfileData must not
		// be null.
		string overlayName = _useDefaultOverlay ? "overlay_default" : "overlay_" + MultiplayerManager.Profiles.UserProfileData.boardStyleId;
		overlay.sprite = Singleton<ItemLibrary>.Instance.GetSprite(overlayName, ItemType.BACKGROUNDS);
	}
}
