/*
 * When its singleton wakes, it subscribes to the service's OnException and then writes each error
 * code and message to Unity's error log.
 */
using UnityEngine;

public class ExceptionHandler : Singleton<ExceptionHandler>
{
	public override void SingletonAwake()
	{
		MultiplayerManager.Service.OnException += HandleException;
	}

	public void HandleException(int errorCode, string errorMessage)
	{
		Debug.LogError("ExceptionHandler; " + errorCode + " : " + errorMessage);
	}
}
