/*
 * Sends a login to the service along with GameModel's platform type as an int. When the service
 * reports completion, it notes the time and passes the result to OnLoginComplete. SessionDuration
 * counts from that moment; before the first completion it counts from time zero.
 */
using UnityEngine;

public class LoginHandler : Singleton<LoginHandler>
{
	public delegate void LoginCompleteDelegate(JSONObject result);
	public LoginCompleteDelegate OnLoginComplete;

	private float _loginTime;

	public override void SingletonAwake()
	{
		MultiplayerManager.Service.OnLoginCompleted += LoginCompleted;
	}

	public void Login(LoginData loginData)
	{
		MultiplayerManager.Service.Login(loginData.email, loginData.password, loginData.authTypeId, (int)GameModel.Instance.PlatformType);
	}

	private void LoginCompleted(JSONObject result)
	{
		_loginTime = Time.time;
		if (OnLoginComplete != null)
		{
			OnLoginComplete(result);
		}
	}

	public float SessionDuration
	{
		get { return Time.time - _loginTime; }
	}
}
