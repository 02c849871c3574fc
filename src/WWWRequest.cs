/*
 * A MonoBehaviour that posts one JSON payload, as a form field named data, to a URL and reports
 * the outcome through OnComplete with a SUCCESS or ERROR status. Make builds it on a new
 * GameObject, and Start then runs the request as a coroutine. By default the object destroys
 * itself afterwards, and OnDestroy reports ERROR for a request still in flight.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class WWWRequest : MonoBehaviour {

	public enum Status {
		SUCCESS,
		ERROR,
	}

	public Status status { get; protected set; }

	[SerializeField] private string url;
	[SerializeField] private bool autoDestroy;
	[SerializeField] public int attempt;

	private WWW _www;
	private JSONObject _data;
	[SerializeField] private int _cmdId;
	[SerializeField] private bool _testDebug;

	public event Action<WWWRequest> OnComplete;

	/// <summary>
	/// Start runs after Make has set the fields, because Unity does not call it during
	/// AddComponent.
	/// </summary>
	IEnumerator Start() {

		// Offline: OnComplete fires once with status ERROR and no request is made.
		if (Application.internetReachability == NetworkReachability.NotReachable) {
			Debug.Log("Network Error");
			status = Status.ERROR;
			if (OnComplete != null) OnComplete(this);
			if (autoDestroy) Destroy(gameObject);
			yield break;
		}

		string json = data.ToString();
		WWWForm form = new WWWForm();
		Dictionary<string, string> headers = form.headers;
		form.AddField("data", json);

		_www = new WWW(url, form.data, headers);

		// With testDebug set, the loop keeps yielding even after the download is done, so
		// completion is held back.
		while (!_www.isDone || _testDebug) {
			yield return _www;
		}

		if (!string.IsNullOrEmpty(_www.error)) {
			status = Status.ERROR;
			if (OnComplete != null) OnComplete(this);
            
        } else {

			status = Status.SUCCESS;
			if (OnComplete != null) OnComplete(this);
		}

		if (autoDestroy) Destroy(gameObject);
	}

	public JSONObject data { get { return _data;} set { _data = value; } }
	public WWW www { get { return _www;} }
	public int cmdId { get { return _cmdId;} set { _cmdId = value; } }
	public bool testDebug { get { return _testDebug;} set { _testDebug = value; } }

	public bool IsDone { get { 
			if (_www == null)
				return false;

			return _www.isDone;
		} }

	public float Progress { get { 
			if (_www == null)
				return 0;

			return _www.progress;
		} }

	public DateTime Date { get { 
			if (!IsDone)
				return DateTime.MinValue;

			return DateTime.Parse(_www.responseHeaders["DATE"]);
		} }

	public static WWWRequest Make(string url, JSONObject data, int cmdId, int attempt, bool testDebug) {

		GameObject go = new GameObject("WWWRequest");
		WWWRequest req = go.AddComponent<WWWRequest>();

		req.data = data;
		req.url = url;
		req.autoDestroy = true;
		req.cmdId = cmdId;
		req.attempt = attempt;
		req.testDebug = testDebug;

		return req;
	}
	public void Clear() {

		Destroy(gameObject);

	}
	void OnDestroy() {

		if (_www != null) {
			if (!IsDone && OnComplete != null) {
				status = Status.ERROR;
				OnComplete(this);
				// Clearing OnComplete keeps this report from being followed by another one.
				OnComplete = null;
			}
			_www.Dispose();
			_www = null;
		}
	}
}
