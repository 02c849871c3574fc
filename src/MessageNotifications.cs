/*
 * Queues incoming messages and friend-online events and shows them one at a time through two
 * Notification panels. When a panel raises OnClosed, the active message is cleared and the next
 * one is taken from the front of the queue, so messages are shown first in, first out. Events that
 * arrive while SessionDuration is below 5 are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessageNotifications : MonoBehaviour {

	[SerializeField]
	private Notification _friendOnlineNotification;
	[SerializeField]
	private Notification _friendRequestNotification;

	/// <summary>
	/// Messages waiting to be shown; the one on screen is removed from here and held in
	/// _activeMessage.
	/// </summary>
	private List<MessageObj> _notificationQueue = new List<MessageObj>();

	private MessageObj _activeMessage;

	private void Start()
	{
		_friendOnlineNotification.OnClosed += NotificationClosed;
		_friendRequestNotification.OnClosed += NotificationClosed;
		MultiplayerManager.Messages.OnMessageAdded += MessageReceived;
		MultiplayerManager.Profiles.OnBuddyOnlineStatusUpdate += BuddyOnlineStatusUpdate;
	}

	private void OnDestroy()
	{
		_friendOnlineNotification.OnClosed -= NotificationClosed;
		_friendRequestNotification.OnClosed -= NotificationClosed;
		MultiplayerManager.Messages.OnMessageAdded -= MessageReceived;
		MultiplayerManager.Profiles.OnBuddyOnlineStatusUpdate -= BuddyOnlineStatusUpdate;

	}
	
	private void NotificationClosed()
	{
		_activeMessage = null;
		HandleQueue();
	}
	
	private void BuddyOnlineStatusUpdate(ProfileData buddy)
	{
		if(MultiplayerManager.LoginHandler.SessionDuration < 5)
		{
			return;
		}

		if (buddy.isOnline == true)
		{
			MessageObj messageObj 		= new MessageObj();
			messageObj.sender 			= new ProfileData(buddy);
			
			messageObj.type 	= "friendOnline";

			// Skips a friend-online entry when any queued message of any type has the same sender
			// display name; the message currently shown is not checked.
			if(!CheckQueueContainsMessage(messageObj))
			{
				_notificationQueue.Add(messageObj);
			}
			
			HandleQueue();
		}
	}

	private bool CheckQueueContainsMessage(MessageObj _messageObj)
	{
		foreach(MessageObj queuedMessageObj in _notificationQueue)
		{
			Debug.Log("MessageNotifications; CheckQueueContainsMessage; queuedMessageObj.sender.displayName = " + queuedMessageObj.sender.displayName + ", _messageObj.sender.displayName = " + _messageObj.sender.displayName);
			if(queuedMessageObj.sender.displayName == _messageObj.sender.displayName)
			{
				return true;
			}
		}
		return false;
	}

	private void MessageReceived(MessageObj messageObj)
	{
		if(MultiplayerManager.LoginHandler.SessionDuration < 5)
		{
			return;
		}
		// Received messages are queued without the duplicate check used for friend-online entries.
		_notificationQueue.Add(messageObj);
		HandleQueue();
	}

	private void HandleQueue()
	{
		// Nothing happens while a message is active; the next one starts only from
		// NotificationClosed.
		if(_activeMessage == null && _notificationQueue.Count > 0)
		{
			_activeMessage = _notificationQueue[0];

			_notificationQueue.RemoveAt(0);
			
			// Any other message type is taken off the queue and not shown, and the next one is
			// handled at once.
			switch (_activeMessage.type)
			{
				case "friendRequest":
					_friendRequestNotification.Show(_activeMessage);
					break;
				case "friendOnline":
					_friendOnlineNotification.Show(_activeMessage);
					break;
				default:
					NotificationClosed();
					break;
			}
		}
	}

	private void Update()
	{

	}
}
