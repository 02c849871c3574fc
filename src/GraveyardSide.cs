/*
 * Builds one side's graveyard panel. Init picks the human or enemy player's unit list and counts
 * units per rank, then SetupUnits spawns one pooled GraveyardItem for each rank that has units and
 * lays them out in two columns. Items are named by rank so AddUnitAmount can later find and
 * increment them, while the other methods refresh or despawn the spawned children.
 */
using UnityEngine;
using System.Collections.Generic;

public class GraveyardSide : MonoBehaviour
{
	public bool leftSide;
	private List<UnitInfoObject> _unitInfoList;
	private int[] _unitAmountPerRank;
	public bool useDefaultOverlay = true;
	
	// Random order in the design. Damn
	private int[] unitOrder = new int[] { 0, 11, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10  };
	
	private GraveyardItem[] unitItems = new GraveyardItem[12];

	private int _playerId = 1;
	
	// Use this for initialization
	private void Awake ()
	{
		
	}
	
	// Use this for initialization
	private void Start ()
	{

	}
	
	// Update is called once per frame
	private void Update ()
	{
		
	}
	
	/// <summary>
	/// Walks the children from last to first so the indices not yet visited stay valid if
	/// despawning removes a child from this transform.
	/// </summary>
	public void RemoveAllGraveyardItems ()
	{
		int childCount = this.transform.childCount;
		for (int i = childCount - 1; i >= 0; i--) {
			GameObject go = transform.GetChild (i).gameObject;
			ResourcePool.Instance.Despawn (go);
		}
	}

	public void UpdateUnitStyle() {
		if(ResourcePool.Instance == null) {
            return;
		}

		// The graveyard library is loaded before the items refresh their style.
		ResourcePool.Instance.LoadGraveyardLibrary();

        int childCount = transform.childCount;
		for (int i = childCount - 1; i >= 0; i--) {
            GraveyardItem gyItem = transform.GetChild (i).GetComponent<GraveyardItem>();
			gyItem.UpdateUnitStyle();
		}
	}

	public void UpdateBackground() {

		int childCount = transform.childCount;
		for (int i = childCount - 1; i >= 0; i--) {
			GraveyardItem gyItem = transform.GetChild (i).GetComponent<GraveyardItem>();
			gyItem.SetOverlay();
		}
	}

	public void Init ( List<UnitInfoObject> unitInfoListPlayer1 , List<UnitInfoObject> unitInfoListPlayer2 )
	{
		// Thirteen slots, so ranks 0 to 12 can be counted directly by index.
		_unitAmountPerRank = new int[ 13 ];
		
		if ( leftSide ) {
			_playerId = GameModel.Instance.HumanPlayerId;
		} else {
			_playerId = GameModel.Instance.EnemyPlayerId;
		}
		
		
		// Player id 1 reads the first list; any other id reads the second.
		if ( _playerId == 1 ) {
			_unitInfoList = unitInfoListPlayer1;
		} else {
			_unitInfoList = unitInfoListPlayer2;
		}

		for ( int i = 0; i < _unitInfoList.Count; i++ ) {
			_unitAmountPerRank[_unitInfoList[i].rank]++;
		}

		// Add the individual fieldunits
		SetupUnits();
	}
	
	public void AddUnitAmount( int player , int rank , int amount = 1 )
	{
		
		// Calls for the other player, or for a rank that has no spawned item, change nothing.
		if ( this._playerId == player ) {
			Transform t = this.transform.FindChild( "graveyardItem_" + rank );
		
			if ( t ) {
				GraveyardItem script = t.GetComponent<GraveyardItem>();
				if ( script ) {
					script.AddAmount( amount );
				}
			}
		}
	}
	
	private void SetupUnits ()
	{
		int x = 0;
		int y = 0;
		
		int index = 0;
		for ( int i = 0; i < unitOrder.Length; i++ ) {
			int rank = unitOrder[ i ];
			
			if ( _unitAmountPerRank[ rank ] == 0 ) {
				continue;
			} 
			
			GraveyardItem item = ResourcePool.Instance.Spawn("Menus/GraveyardItem").GetComponent<GraveyardItem>();
			item.transform.parent = transform;
			item.transform.localScale = Vector3.one;
			item.name = "graveyardItem_" + rank;

			// Even indices go in the left column and odd ones in the right, two per row with rows
			// 200 units apart: index 3 lands at x 225, y -200.
			x = (index % 2 == 0 ? 0 : 225);
			y = -200 * ( Mathf.FloorToInt( index / 2f ) );

			item.transform.localPosition = new Vector3( x , y , 0f );
			item.Init( rank , _playerId , _unitAmountPerRank[ rank ], useDefaultOverlay );

			index++;
		}
	}
	
}
