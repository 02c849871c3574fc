/*
 * Keeps the player's messages in order of arrival and tells listeners through OnMessageAdded and
 * OnMessageRemoved. Accepting a message adds its sender as a friend and then drops the message
 * from the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessageHandler : Singleton<MessageHandler>
{
	public delegate void MessageAddedDelegate(MessageObj messageObj);
	public MessageAddedDelegate OnMessageAdded;

	public delegate void MessageRemovedDelegate(int messageId);
	public MessageRemovedDelegate OnMessageRemoved;

	private List<MessageObj> _messageList = new List<MessageObj>();

	public List<MessageObj> MessageList
	{
		get { return _messageList; }
	}

	public void AddMessage(MessageObj messageObj)
	{
		_messageList.Add(messageObj);
		if (OnMessageAdded != null)
		{
			OnMessageAdded(messageObj);
		}
	}

	/// <summary>
	/// Accepting a friend request makes the sender a friend.
	/// </summary>
	public void AcceptMessage(int messageId)
	{
		// The id must be in the list, because Find gives null otherwise and reading the sender
		// then throws NullReferenceException.
		MessageObj messageObj = _messageList.Find(m => m.messageId == messageId);
		MultiplayerManager.Profiles.AddFriend(messageObj.sender.displayName);

		_messageList.Remove(messageObj);
		if (OnMessageRemoved != null)
		{
			OnMessageRemoved(messageId);
		}
	}
}
