/*
 * Drives the loading panel: ShowLoader fills in the title, icon and text, turns the spinner on or
 * off, and only then shows or hides the whole panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class InterfaceManager : MonoBehaviour
{
	public GameObject loader;
	public Text loaderTitle;
	public Image loaderIcon;
	public Text loaderText;
	public GameObject loaderSpinner;

	public void ShowLoader(string title, bool show, Sprite icon, string text, bool showSpinner)
	{
		loaderTitle.text = title;
		loaderIcon.sprite = icon;
		loaderText.text = text;
		loaderSpinner.SetActive(showSpinner);
		loader.SetActive(show);
	}
}
