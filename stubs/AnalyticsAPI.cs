// Stand-in for the analytics service: no service is reached; each event is written to the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AnalyticsAPI
{
	public void Track(string eventName)
	{
		Debug.Log("Analytics; " + eventName);
	}

	public void Track(string eventName, Dictionary<string, object> properties)
	{
		Debug.Log("Analytics; " + eventName + "; " + string.Join(", ", properties.Select(p => p.Key + " = " + p.Value)));
	}
}
