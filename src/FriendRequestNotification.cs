using UnityEngine;

public class FriendRequestNotification : Notification
{
	[SerializeField]
	starLeagues _stars;
	
	public override void AcceptPressed ()
	{
		// Accepts the request on the server side, then slides the pop-up away.
		MultiplayerManager.Messages.AcceptMessage (MessageObj.messageId);
		ClosePressed ();
	}
	
	public override void Show(MessageObj messageObj)
	{
		base.Show(messageObj);
		// Sets the star league after the base header, from the sender's rating.
		_stars.league = Singleton<Leagues>.Instance.GetLeagueId(messageObj.sender.rating);
	}
}
