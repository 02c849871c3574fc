/*
 * Holds the email, password and auth type id of one login; ToString masks the password so the
 * value can be logged.
 */
using UnityEngine;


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
	/// Describes the login without its password.
	/// </summary>
	public override string ToString()
	{
		return "LoginData; email= " + email + ", password= ***, authTypeId= " + authTypeId;
	}
}
