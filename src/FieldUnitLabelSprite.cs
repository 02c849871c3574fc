/*
 * Shows at most one rank badge on a unit by activating one of the assigned child objects and
 * hiding the rest. ShowRank gives the special ranks fixed badges, and gives numbered ranks either
 * the matching number or its mirror, depending on GameModel's TenIsHighestRank setting.
 */
using UnityEngine;

public class FieldUnitLabelSprite : MonoBehaviour
{
	public GameObject Nr1;
	public GameObject Nr2;
	public GameObject Nr3;
	public GameObject Nr4;
	public GameObject Nr5;
	public GameObject Nr6;
	public GameObject Nr7;
	public GameObject Nr8;
	public GameObject Nr9;
	public GameObject Nr10;
	public GameObject NrB;
	public GameObject NrF;
    public GameObject NrS;

	public void ShowRank ( int rank )
	{
		HideAllNumbers();

		// Ranks 1, 11 and 0 always use NrS, NrB and NrF. Ranks 2 to 10 show the same number when
		// TenIsHighestRank is set and otherwise 11 minus the rank, so rank 3 shows Nr8. Any other
		// value leaves every badge hidden.
		switch( rank )
		{
			case 1: NrS.SetActive( true ); break;
			case 2: if (!GameModel.Instance.TenIsHighestRank)  { Nr9.SetActive( true ); } else { Nr2.SetActive( true ); } break;
			case 3: if (!GameModel.Instance.TenIsHighestRank) { Nr8.SetActive( true ); } else { Nr3.SetActive( true ); } break;
			case 4: if (!GameModel.Instance.TenIsHighestRank) { Nr7.SetActive( true ); } else { Nr4.SetActive( true ); } break;
			case 5: if (!GameModel.Instance.TenIsHighestRank) { Nr6.SetActive( true ); } else { Nr5.SetActive( true ); } break;
			case 6: if (!GameModel.Instance.TenIsHighestRank) { Nr5.SetActive( true ); } else { Nr6.SetActive( true ); } break;
			case 7: if (!GameModel.Instance.TenIsHighestRank) { Nr4.SetActive( true ); } else { Nr7.SetActive( true ); } break;
			case 8: if (!GameModel.Instance.TenIsHighestRank) { Nr3.SetActive( true ); } else { Nr8.SetActive( true ); } break;
			case 9: if (!GameModel.Instance.TenIsHighestRank) { Nr2.SetActive( true ); } else { Nr9.SetActive( true ); } break;
			case 10: if (!GameModel.Instance.TenIsHighestRank) { Nr1.SetActive( true ); } else { Nr10.SetActive( true ); } break;
			case 11: NrB.SetActive( true ); break;
			case 0: NrF.SetActive( true ); break;

		}
	}
	
	public void HideRank () {
		HideAllNumbers();
	}
	
	/// <summary>
	/// Every badge must be assigned in the inspector, since each one is used here without a null
	/// check.
	/// </summary>
	private void HideAllNumbers () {
		Nr1.SetActive( false );
		Nr2.SetActive( false );
		Nr3.SetActive( false );
		Nr4.SetActive( false );
		Nr5.SetActive( false );
		Nr6.SetActive( false );
		Nr7.SetActive( false );
		Nr8.SetActive( false );
		Nr9.SetActive( false );
		Nr10.SetActive( false );
		NrB.SetActive( false );
		NrF.SetActive( false );
        NrS.SetActive( false );
	}
}
