using UnityEngine;

/// <summary>
/// Each skin is a child named after its colour.
/// </summary>
public class UnitAnimationScript : MonoBehaviour
{
	public void SetSkin(string color)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform skin = transform.GetChild(i);
			skin.gameObject.SetActive(skin.name == color);
		}
	}
}
