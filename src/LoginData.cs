using UnityEngine;


/// <summary>
/// Holds the credentials for one login attempt.
/// </summary>
public class LoginData
{
	public string email;
	public string password; 
	public int authTypeId;

	public LoginData (string email, string password, int authTypeId)
	{
		this.email = email;
		this.password = password;
		this.authTypeId = authTypeId;
	}

	/// <summary>
	/// This hides the inherited ToString rather than overriding it, so calling it through an object
	/// reference does not use it.
	/// </summary>
	public string ToString()
	{
		return "LoginData; email= " + email + ", password= ***, authTypeId= " + authTypeId;
	}
}
