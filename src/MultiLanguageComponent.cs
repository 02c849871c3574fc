/*
 * Puts the given text, unchanged, into the Text component on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiLanguageComponent : MonoBehaviour
{
	public void ShowText(string text)
	{
		GetComponent<Text>().text = text;
	}
}
