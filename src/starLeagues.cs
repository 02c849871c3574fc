using UnityEngine;

/// <summary>
/// Shows one star per league step: its children are the stars.
/// </summary>
public class starLeagues : MonoBehaviour
{
	public int league
	{
		set
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				transform.GetChild(i).gameObject.SetActive(i < value);
			}
		}
	}
}
