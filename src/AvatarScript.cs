/*
 * Shows an avatar by loading the sprite for the given id from the avatar items' folder into the
 * Image on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarScript : MonoBehaviour
{
	public void SetImage(string avatarImageId)
	{
		GetComponent<Image>().sprite = Singleton<ItemLibrary>.Instance.GetSprite(avatarImageId, ItemType.AVATAR);
	}
}
