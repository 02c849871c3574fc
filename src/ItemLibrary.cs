/*
 * Loads an item sprite from Resources at Items/, then the item type number, then the name.
 */
using UnityEngine;

public class ItemLibrary : Singleton<ItemLibrary>
{
	public Sprite GetSprite(string name, int itemType)
	{
		return Resources.Load<Sprite>("Items/" + itemType + "/" + name);
	}
}
