/*
 * Slides a notification panel in along x, holds it for 3 seconds, then slides it back and raises
 * OnClosed. Show fills the header from the message sender and starts the in-tween. iTween calls
 * UpdateTween on every update and calls TweenInCompleted or TweenOutCompleted by name when a slide
 * ends, so those method names must stay as they are. Subclasses override the button handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Notification : MonoBehaviour {

	public delegate void ClosedDelegate();
	public ClosedDelegate OnClosed;
	
	[SerializeField]
	private AvatarScript _avatar;
	[SerializeField]
	private Text _title;

	private RectTransform _rectTransform;
	private Vector2 _pos;

	/// <summary>
	/// Guard flags, so a second Show or close during a running slide does not start another tween
	/// in the same direction.
	/// </summary>
	private bool _tweeningIn;
	private bool _tweeningOut;

	private MessageObj _messageObj;

	public virtual void Show(MessageObj messageObj)
	{
		_messageObj = messageObj;
		SetHeaderInfo(messageObj.sender.displayName, messageObj.sender.avatarImageId);
		TweenIn();
	}

	protected MessageObj MessageObj
	{
		get{ return _messageObj; }
	}

	public virtual void AcceptPressed()
	{

	}

	public virtual void DeclinePressed()
	{

	}

	public virtual void ClosePressed()
	{
		Debug.Log("ClosePressed!");

		// Cancels the pending auto-close coroutine before sliding out by hand.
		StopAllCoroutines();
		
		TweenOut();
	}

	private void SetHeaderInfo(string displayName, string avatarImageId)
	{
		_title.text = displayName;
		_avatar.SetImage(avatarImageId);
	}

	private void TweenIn()
	{
		if(_tweeningIn)
		{
			return;
		}
		_tweeningIn = true;
		
		_rectTransform = GetComponent<RectTransform>();
		_pos = _rectTransform.anchoredPosition;
		
		Hashtable aParams = new Hashtable();

		aParams.Add("from", _pos.x);
		// Slides from the current x to the panel's own width.
		aParams.Add("to", _rectTransform.rect.width);
		aParams.Add("time", 0.5f);
		aParams.Add("onupdate", "UpdateTween");
		aParams.Add("easetype", "easeOutCubic");
		aParams.Add("oncompletetarget", gameObject);
		aParams.Add("oncomplete", "TweenInCompleted");

		iTween.ValueTo(this.gameObject, aParams);
	}

	private void TweenInCompleted()
	{
		_tweeningIn = false;
		StartCoroutine(DelayClose(3));
	}

	private IEnumerator DelayClose(float delay)
	{
		yield return new WaitForSeconds(delay);

		TweenOut();
	}

	private void TweenOut()
	{
		if(_tweeningOut)
		{
			return;
		}
		_tweeningOut = true;
		
		_rectTransform = GetComponent<RectTransform>();
		_pos = _rectTransform.anchoredPosition;

		// At x 0 or less the panel counts as already hidden: no tween runs and OnClosed is not
		// raised.
		if(_pos.x <= 0)
		{
			_tweeningOut = false;
			return;
		}

		Hashtable aParams = new Hashtable();
		
		aParams.Add("from", _pos.x);
		aParams.Add("to", 0);
		aParams.Add("time", 0.25f);
		aParams.Add("onupdate", "UpdateTween");
		aParams.Add("oncompletetarget", gameObject);
		aParams.Add("oncomplete", "TweenOutCompleted");
		
		iTween.ValueTo(this.gameObject, aParams);
	}

	private void TweenOutCompleted()
	{
		_tweeningOut = false;
		if(OnClosed != null)
		{
			OnClosed();
		}
	}

	/// <summary>
	/// Writes back only x and keeps the y stored when the tween started.
	/// </summary>
	private void UpdateTween(float x)
	{
		_pos.x = x;
		_rectTransform.anchoredPosition = _pos;
	}
}
