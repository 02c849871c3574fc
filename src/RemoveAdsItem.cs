/*
 * Adds nothing to Item; every field comes from the base JSON constructor.
 */
using UnityEngine;

public class RemoveAdsItem : Item
{
	public RemoveAdsItem(JSONObject jsonObject) : base(jsonObject)
	{
	}
}
