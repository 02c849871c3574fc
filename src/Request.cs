/*
 * Wraps one HTTP call to the game API in a temporary GameObject. Make or Get creates the component
 * and sets its URL; Unity then runs the Start coroutine, which sends a POST with a JSON body or a
 * GET, waits for the reply, raises OnComplete or OnError, and destroys the object. Callers must
 * subscribe to the events right after Make or Get, before Start runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


public class Request : MonoBehaviour
{
	internal JSONObject jsonObject;

	internal WWW www;
	internal string url;
	public bool postRequest;
	public string method;


	/// <summary>
	/// The base URL is chosen by the publish profile, and any unknown profile falls back to the dev
	/// endpoint. The GAME_API_URL setting, when set, points it at another service instead.
	/// </summary>
	public static string ApiUrl
	{
		get {
            string apiUrl = Environment.GetEnvironmentVariable("GAME_API_URL");
            if (!String.IsNullOrEmpty(apiUrl)) return apiUrl;
            switch(GameModel.Instance.PublishProfile)
            {
                case PublishProfiles.DEV:
                    return "https://dev2.gameapi.example/Game.svc/";
                case PublishProfiles.ACCEPT:
                    return "https://acceptatie.gameapi.example/Game.svc/";
                case PublishProfiles.LIVE:
                    return "https://gameapi.example/Game.svc/";
                default:
                    return "https://dev2.gameapi.example/Game.svc/";
            }
        }
	}

	public event Action<Request> OnComplete;
	public event Action<Request> OnError;

	IEnumerator Start()
	{
			// POST sends the whole JSON object as a UTF-8 body; GET uses the URL, which Make
			// already extended with the query string.
			if (postRequest) 
			{
				Dictionary<string,string> headers = new Dictionary<string,string>();
				headers["Content-Type"] = "application/json";
				var bytes = System.Text.Encoding.UTF8.GetBytes(jsonObject.ToString());
				www = new WWW(url,bytes,headers);
			}
			else
			{
				www = new WWW (url);
			}

			yield return www;

        // Any non-empty error text counts as failure, and exactly one of the two events is raised.
        if (!String.IsNullOrEmpty (www.error))
        {
          if (OnError != null) 
          {
						OnError(this);
          }
        }
        else
        {
          if (OnComplete != null) 
          {
              OnComplete(this);
          }
        }
        
        // The object is removed after every request, success or failure, so a Request is never
        // reused.
        Destroy(gameObject);
	}

	/// <summary>
	/// Drops subscribers so the destroyed component keeps no references to caller objects.
	/// </summary>
	void OnDestroy()
	{
			OnError = null;
			OnComplete = null;
	}

	public static Request Make(string method, JSONObject jsonObject, bool postRequest)
	{
			var go = new GameObject("Request");
			var request = go.AddComponent<Request>();
			request.url = ApiUrl + method;
			request.method = method;
			request.postRequest = postRequest;
			request.jsonObject = jsonObject;

			// GET parameters go into the query string, built from the same JSON object a POST
			// would send as its body.
			if(!postRequest)
			{
				request.url = request.url + "?" + GetString(jsonObject);
			}

			return request;
	}

	/// <summary>
	/// Takes a full URL rather than an API method and sends no parameters.
	/// </summary>
	public static Request Get(string url)
	{
			var go = new GameObject("Request");
			var request = go.AddComponent<Request>();
			request.url = url;
			request.postRequest = false;
			return request;
	}

	/// <summary>
	/// Example: {"UserToken":"ab c"} becomes "UserToken=ab%20c"; several fields are joined with
	/// "&amp;".
	/// </summary>
	private static string GetString(JSONObject jsonObject)
	{
			var stringList = new List<string>();

			var d = jsonObject.ToDictionary();
			foreach (var item in d)
			{
				stringList.Add(item.Key + "=" + Uri.EscapeDataString(item.Value));
			}

			return string.Join("&", stringList.ToArray());
	}
}
