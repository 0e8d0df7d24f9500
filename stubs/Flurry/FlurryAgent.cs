// Stand-in for Flurry's FlurryAgent (Android analytics): plain; each call is logged to the console.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// FlurryAgent's methods only log: the API key given to onStartSession is ignored and no session is
/// opened, while the real agent starts its session with that key.
/// </summary>
public class FlurryAgent
{
	public static readonly FlurryAgent Instance = new FlurryAgent();

	public void onStartSession(string apiKey)
	{
		Debug.Log("[Flurry] start session");
	}

	public void onEndSession()
	{
		Debug.Log("[Flurry] end session");
	}

	public void logEvent(string eventName)
	{
		Debug.Log("[Flurry] event: " + eventName);
	}

	public void logEvent(string eventName, Dictionary<string, string> parameters)
	{
		List<string> fields = new List<string>();
		foreach (KeyValuePair<string, string> pair in parameters)
			fields.Add(pair.Key + "=" + pair.Value);
		Debug.Log("[Flurry] event: " + eventName + " {" + string.Join(", ", fields) + "}");
	}
}
