/*
 * Drives a popup with a title, a message and up to two buttons, red on the left and blue on the
 * right. Show and SetContent build a DefaultMenuSettings and pass it to ShowWithSettings, which
 * sets button visibility, texts, callbacks and positions and then opens the popup. A click closes
 * the popup unless keepOpen was set, then runs that button's callback. The popup also closes when
 * the connection handler reports that the connection was lost after a pause.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class NotificationMenu : MenuBase
{
	public Text popupTitle;
	public Text popupText;
	
	public Text buttonRedText;
	public Text buttonBlueText;
	
	private Action _buttonRedAction;
	private Action _buttonBlueAction;

	private bool _settingKeepOpen = false;

	void Awake()
	{
		Singleton<ConnectionHandler>.Instance.OnConnectionLostAfterPause += ConnectionLostAfterPause;
	}
	
	void OnDestroy()
	{
		Singleton<ConnectionHandler>.Instance.OnConnectionLostAfterPause -= ConnectionLostAfterPause;
	}
	
	private void ConnectionLostAfterPause()
	{
		Close ();
	}
	
	public void SetContent(string title, string message)
	{
		// Title and message are keys looked up through LanguageManager; the red button gets empty
		// text and no action.
		Show (LanguageManager.Instance.GetText(title), LanguageManager.Instance.GetText(message), String.Empty);
	}
	
	/// <summary>
	/// Opens the dialog with one red button.
	/// </summary>
	public void Show(string title, string message, string buttonText, Action buttonAction = null)
	{
		DefaultMenuSettings settings = new DefaultMenuSettings();
		settings.titleText = title;
		settings.messageText = message;
		settings.buttonRedText = buttonText;
		settings.buttonRedAction = buttonAction;
		ShowWithSettings(settings);
	}

	public void ShowWithSettings(DefaultMenuSettings settings)
	{
		_settingKeepOpen = settings.keepOpen;
		
		// A callback is stored only for a button in use, so a hidden button keeps its earlier
		// callback.
		rightButton.SetActive(settings.useButtonBlue);
		if(settings.useButtonBlue)
		{
			buttonBlueText.text = settings.buttonBlueText;
			_buttonBlueAction = settings.buttonBlueAction;
		}
		
		leftButton.SetActive(settings.useButtonRed);
		if(settings.useButtonRed)
		{
			buttonRedText.text = settings.buttonRedText;
			_buttonRedAction = settings.buttonRedAction;
		}
		
		// With two buttons they sit at x -224 and x 224; a single button is centred at x 0. y and
		// z are not changed.
		if(settings.useButtonBlue && settings.useButtonRed)
		{
			leftButton.transform.localPosition = new Vector3(-224, leftButton.transform.localPosition.y ,leftButton.transform.localPosition.z);
			rightButton.transform.localPosition = new Vector3(224, rightButton.transform.localPosition.y ,rightButton.transform.localPosition.z);
		}
		else if(settings.useButtonBlue)
		{
			rightButton.transform.localPosition = new Vector3(0, rightButton.transform.localPosition.y ,rightButton.transform.localPosition.z);
		}
		else if(settings.useButtonRed)
		{
			leftButton.transform.localPosition = new Vector3(0, leftButton.transform.localPosition.y ,leftButton.transform.localPosition.z);
		}
		
		popupTitle.text 			= settings.titleText;
		popupText.text 				= settings.messageText;
		Debug.Log("ShowWithSettings" + settings.titleText);
		Open();
	}

	void Update () 
	{
	}
	
	public void RedButtonClicked()
	{
		// Close runs before the callback, so a callback that reopens the popup is not closed by
		// this click.
		if(!_settingKeepOpen)
		{
			Close ();
		}
		if(_buttonRedAction != null)
		{
			_buttonRedAction();
		}
	}
	
	public void BlueButtonClicked()
	{
		if(!_settingKeepOpen)
		{
			Close ();
		}
		if(_buttonBlueAction != null)
		{
			_buttonBlueAction();
		}
	}
	override public void ClosePressed()
	{
		base.ClosePressed();
	}
}
/// <summary>
/// By default only the red button shows, with empty texts and no callbacks, and a click closes the
/// popup.
/// </summary>
public class DefaultMenuSettings
{
	public string titleText				= String.Empty;
	public string messageText			= String.Empty;
	
	public bool keepOpen;
	
	public bool useButtonBlue;
	public string buttonBlueText 		= String.Empty;
	public Action buttonBlueAction;
	
	public bool useButtonRed 			= true;
	public string buttonRedText			= String.Empty;
	public Action buttonRedAction;
}
