using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AccountTests : GameTest
{
	[Fact]
	public void WWWRequestPostsADataFormAndReportsSuccessOnceWithTheReplysDate()
	{
		List<WWWRequest.Status> statuses = new List<WWWRequest.Status>();
		DateTime date = DateTime.MinValue;
		WWWRequest request = WWWRequest.Make(Server.ApiUrl + "GetAssets", new JSONObject("{\"cmd\":1}"), 1, 0, false);
		request.OnComplete += r => { statuses.Add(r.status); date = r.Date; };
		string text = null;
		Request.Get(Server.ApiUrl + "GetSmartFoxConfig").OnComplete += r => text = r.www.text;

		EngineHost.Run(0.2f);

		Assert.Equal(new[] { WWWRequest.Status.SUCCESS }, statuses);
		Assert.InRange(date, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
		Assert.Contains("<zone>GameZone</zone>", text);
	}

	[Fact]
	public void WWWRequestReportsErrorOnceForAFailedCallAndOfflineWithoutCalling()
	{
		List<WWWRequest.Status> statuses = new List<WWWRequest.Status>();
		WWWRequest.Make(Server.ApiUrl + "NoSuchMethod", new JSONObject(), 1, 0, false).OnComplete += r => statuses.Add(r.status);
		EngineHost.Run(0.2f);
		Application.internetReachability = NetworkReachability.NotReachable;
		WWW www = null;
		WWWRequest.Make(Server.ApiUrl + "GetAssets", new JSONObject(), 2, 0, false).OnComplete += r => { statuses.Add(r.status); www = r.www; };
		EngineHost.Run(0.2f);

		Assert.Equal(new[] { WWWRequest.Status.ERROR, WWWRequest.Status.ERROR }, statuses);
		Assert.Null(www);
	}

	[Fact]
	public void LoginDataDescribesItselfWithoutThePassword()
	{
		Assert.Equal("LoginData; email= anna@example.com, password= ***, authTypeId= 2", "" + new LoginData("anna@example.com", "anna-pass", 2));
	}
}
