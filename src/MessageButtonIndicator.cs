/*
 * Shows a red dot and a count of pending messages on a button, refreshing whenever the message
 * list gains or loses an entry. While SessionDuration is below 5, a non-zero count also starts a
 * pulse of six grow-and-shrink steps queued through iTween.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MessageButtonIndicator : MonoBehaviour {

	[SerializeField]
	private Image _redDot;
	[SerializeField]
	private Text _messageCount;
	/// <summary>
	/// Set only in Start and Animate, so the pulse plays at most once per component.
	/// </summary>
	private bool _animating;

	/// <summary>
	/// _delay builds up across ScaleTo calls so each step starts after the previous one; it begins
	/// at 2 seconds.
	/// </summary>
	private float _delay = 2;
	private float _time = 0.3f;

	private void Start()
	{
		_animating = false;
		MultiplayerManager.Messages.OnMessageAdded += MessageAdded;
		MultiplayerManager.Messages.OnMessageRemoved += MessageRemoved;
		UpdateCount();
	}

	private void OnDestroy()
	{
		MultiplayerManager.Messages.OnMessageAdded -= MessageAdded;
		MultiplayerManager.Messages.OnMessageRemoved -= MessageRemoved;
	}

	private void MessageRemoved(int messageId)
	{
		UpdateCount();
	}

	private void MessageAdded(MessageObj messageObj)
	{
		UpdateCount();
	}

	private void UpdateCount()
	{
		if(MultiplayerManager.Messages.MessageList.Count == 0)
		{
			_messageCount.gameObject.SetActive(false);
			_redDot.gameObject.SetActive(false);
		}
		else
		{
			_messageCount.gameObject.SetActive(true);
			_redDot.gameObject.SetActive(true);
			// Counts above 9 show as 9+, so 12 messages display 9+.
			string messageCountText = MultiplayerManager.Messages.MessageList.Count > 9 ? "9+" : MultiplayerManager.Messages.MessageList.Count.ToString();
			_messageCount.text = messageCountText;

			if(!_animating && MultiplayerManager.LoginHandler.SessionDuration < 5)
			{
				Animate();
			}

		}
	}

	private void Animate()
	{
		_animating = true;
		ScaleTo(new Vector3(1.2f, 1.2f, 1));
		ScaleTo(new Vector3(1f, 1f, 1));

		ScaleTo(new Vector3(1.2f, 1.2f, 1));
		ScaleTo(new Vector3(1f, 1f, 1));

		ScaleTo(new Vector3(1.2f, 1.2f, 1));
		ScaleTo(new Vector3(1f, 1f, 1));

		ScaleTo(new Vector3(1.2f, 1.2f, 1));
		ScaleTo(new Vector3(1f, 1f, 1));

		ScaleTo(new Vector3(1.2f, 1.2f, 1));
		ScaleTo(new Vector3(1f, 1f, 1));

		ScaleTo(new Vector3(1.2f, 1.2f, 1));
		ScaleTo(new Vector3(1f, 1f, 1));
	}

	/// <summary>
	/// Each call pushes the start later by _time: with _delay 2 and _time 0.3, the first step
	/// starts at 2.3 s, the second at 2.6 s and the twelfth at 5.6 s, each lasting 0.3 s.
	/// </summary>
	private void ScaleTo(Vector3 scale)
	{
		_delay += _time;
		Hashtable aParams = new Hashtable();
		
		aParams.Add("scale", scale);
		aParams.Add("time", _time);
		aParams.Add("easetype", "linear");
		aParams.Add("delay", _delay);
		
		iTween.ScaleTo(this.gameObject, aParams);
	}

	private void Update()
	{

	}
}
