/*
 * Stores a unit's rank and shows it on its label; SetRank keeps the two in step.
 */
using UnityEngine;

public class UnitScript : MonoBehaviour
{
	public FieldUnitLabelSprite label;
	public int rank;

	public void SetRank(int rank)
	{
		this.rank = rank;
		label.ShowRank(rank);
	}
}
