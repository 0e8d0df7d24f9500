// Stand-in for Prime31's Twitter Android plug-in (TwitterAndroid, TwitterManager): plain; logged in after
// showLoginDialog, status updates are logged; answers come on a later frame via Engine.Later.
using System;
using UnityEngine;

public static class TwitterManager
{
	public static Action<string> loginSucceededEvent;
	public static Action<string> loginFailedEvent;
	public static Action<object> requestDidFinishEvent;
	public static Action<string> requestDidFailEvent;
	public static Action<bool> tweetSheetCompletedEvent;
}

public static class TwitterAndroid
{
	static bool m_LoggedIn = false;

	public static void init(string consumerKey, string consumerSecret)
	{
		Debug.Log("[Twitter stand-in] init");
	}

	public static bool isLoggedIn() { return m_LoggedIn; }

	// Stand-in member the game never calls (tests use it): logged in on a later frame, then loginSucceededEvent.
	public static void showLoginDialog()
	{
		Engine.Later(() =>
		{
			m_LoggedIn = true;
			if (TwitterManager.loginSucceededEvent != null) TwitterManager.loginSucceededEvent("player");
		});
	}

	public static void postStatusUpdate(string status)
	{
		Post("status: " + status);
	}

	public static void postStatusUpdate(string status, byte[] image)
	{
		Post("status: " + status + ", image of " + image.Length + " bytes");
	}

	// Stand-in only (tests): logged out, no event handlers.
	public static void ResetForTest()
	{
		m_LoggedIn = false;
		TwitterManager.loginSucceededEvent = null;
		TwitterManager.loginFailedEvent = null;
		TwitterManager.requestDidFinishEvent = null;
		TwitterManager.requestDidFailEvent = null;
		TwitterManager.tweetSheetCompletedEvent = null;
	}

	// Logged in: logs the post, requestDidFinishEvent on a later frame; else requestDidFailEvent on a later frame.
	static void Post(string what)
	{
		bool loggedIn = m_LoggedIn;
		Debug.Log("[Twitter stand-in] " + (loggedIn ? "post " : "not logged in, not posting ") + what);
		Engine.Later(() =>
		{
			if (loggedIn)
			{
				if (TwitterManager.requestDidFinishEvent != null) TwitterManager.requestDidFinishEvent("posted " + what);
			}
			else if (TwitterManager.requestDidFailEvent != null)
			{
				TwitterManager.requestDidFailEvent("not logged in");
			}
		});
	}
}
