/*
 * Unit item parsed by the Item base constructor, then always made visible by clearing invisible.
 */
using UnityEngine;

public class UnitItem : Item
{
	public UnitItem(JSONObject jsonObject) : base(jsonObject)
	{
		invisible = false;
	}
}
