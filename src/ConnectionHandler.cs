using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the web calls in flight; a call still unanswered, with its request alive, when the app
/// comes back from a pause counts as a lost connection.
/// </summary>
public class ConnectionHandler : Singleton<ConnectionHandler>
{
	public delegate void ConnectionLostDelegate();
	public ConnectionLostDelegate OnConnectionLostAfterPause;

	private List<string> _callsInFlight = new List<string>();

	public override void SingletonAwake()
	{
		Singleton<ApplicationManager>.Instance.OnActivated += Activated;
	}

	public void CallSend(string method)
	{
		_callsInFlight.Add(method);
	}

	public void CallReceived(string method)
	{
		_callsInFlight.Remove(method);
	}

	private void Activated(int inactiveDuration)
	{
		_callsInFlight.RemoveAll(method => !Array.Exists(FindObjectsOfType<Request>(), request => request.method == method));
		if (_callsInFlight.Count > 0 && OnConnectionLostAfterPause != null)
		{
			OnConnectionLostAfterPause();
		}
	}
}
