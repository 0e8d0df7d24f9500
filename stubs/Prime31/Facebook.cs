// Stand-in for Prime31's Facebook Android plug-in (FacebookAndroid, FacebookManager, Facebook.instance): plain; log-in
// and the publish permission are always granted, posts are logged; answers come on a later frame via Engine.Later.
using System;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public enum FacebookSessionDefaultAudience
{
	Friends
}

public static class FacebookManager
{
	public static Action preLoginSucceededEvent;
	public static Action sessionOpenedEvent;
	public static Action<P31Error> loginFailedEvent;
	public static Action reauthorizationSucceededEvent;
	public static Action<P31Error> reauthorizationFailedEvent;
	public static Action<Dictionary<string, object>> shareDialogSucceededEvent;
	public static Action<P31Error> shareDialogFailedEvent;
	public static Action<object> graphRequestCompletedEvent;
	public static Action<P31Error> graphRequestFailedEvent;
}

public static class FacebookAndroid
{
	static bool m_SessionValid = false;
	static List<object> m_Permissions = new List<object>();

	/// <summary>
	/// printKeyHash is ignored here, while the real plug-in, when it is true, logs the app's key
	/// hash.
	/// </summary>
	public static void init(bool printKeyHash)
	{
		Debug.Log("[Facebook stand-in] init");
	}

	public static bool isSessionValid() { return m_SessionValid; }

	public static List<object> getSessionPermissions() { return new List<object>(m_Permissions); }

	// Answers on a later frame: the session opens with the read permissions, then preLoginSucceededEvent and
	// sessionOpenedEvent are raised in that order.
	public static void loginWithReadPermissions(string[] permissions)
	{
		Debug.Log("[Facebook stand-in] log in with read permissions: " + string.Join(", ", permissions));
		Engine.Later(() =>
		{
			m_SessionValid = true;
			AddPermissions(permissions);
			if (FacebookManager.preLoginSucceededEvent != null) FacebookManager.preLoginSucceededEvent();
			if (FacebookManager.sessionOpenedEvent != null) FacebookManager.sessionOpenedEvent();
		});
	}

	// Answers on a later frame: with an open session the permissions are granted before reauthorizationSucceededEvent;
	// without one reauthorizationFailedEvent is raised.
	public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience audience)
	{
		Debug.Log("[Facebook stand-in] reauthorize with publish permissions: " + string.Join(", ", permissions) + " (" + audience + ")");
		Engine.Later(() =>
		{
			if (m_SessionValid)
			{
				AddPermissions(permissions);
				if (FacebookManager.reauthorizationSucceededEvent != null) FacebookManager.reauthorizationSucceededEvent();
			}
			else if (FacebookManager.reauthorizationFailedEvent != null)
			{
				FacebookManager.reauthorizationFailedEvent(new P31Error(1, "no open session"));
			}
		});
	}

	public static void logout()
	{
		Debug.Log("[Facebook stand-in] log out");
		m_SessionValid = false;
		m_Permissions.Clear();
	}

	// Stand-in only (tests): closed session, no permissions, no event handlers.
	public static void ResetForTest()
	{
		logout();
		FacebookManager.preLoginSucceededEvent = null;
		FacebookManager.sessionOpenedEvent = null;
		FacebookManager.loginFailedEvent = null;
		FacebookManager.reauthorizationSucceededEvent = null;
		FacebookManager.reauthorizationFailedEvent = null;
		FacebookManager.shareDialogSucceededEvent = null;
		FacebookManager.shareDialogFailedEvent = null;
		FacebookManager.graphRequestCompletedEvent = null;
		FacebookManager.graphRequestFailedEvent = null;
	}

	static void AddPermissions(string[] permissions)
	{
		foreach (string permission in permissions)
		{
			if (!m_Permissions.Contains(permission))
				m_Permissions.Add(permission);
		}
	}
}

namespace Prime31
{
	public enum HTTPVerb
	{
		POST
	}

	public class P31Error
	{
		public int code;
		public string message;

		public P31Error(int code, string message)
		{
			this.code = code;
			this.message = message;
		}
	}

	// Graph API calls: each one logs what would be sent and calls its completion handler on a later frame with no
	// error and a result dictionary holding the new post's id.
	public class Facebook
	{
		public static readonly Facebook instance = new Facebook();
		int m_PostCount = 0;

		public void postMessage(string message, Action<string, object> completionHandler)
		{
			Post("message: " + message, completionHandler);
		}

		public void postMessageWithLink(string message, string link, string linkName, Action<string, object> completionHandler)
		{
			Post("message: " + message + ", link: " + link + ", name: " + linkName, completionHandler);
		}

		public void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption, Action<string, object> completionHandler)
		{
			Post("message: " + message + ", link: " + link + ", name: " + linkName + ", picture: " + linkToImage + ", caption: " + caption, completionHandler);
		}

		public void postImage(byte[] image, string message, Action<string, object> completionHandler)
		{
			Post("image of " + image.Length + " bytes, message: " + message, completionHandler);
		}

		public void graphRequest(string path, HTTPVerb verb, Dictionary<string, object> parameters, Action<string, object> completionHandler)
		{
			List<string> fields = new List<string>();
			foreach (KeyValuePair<string, object> pair in parameters)
				fields.Add(pair.Key + ": " + pair.Value);
			Post(verb + " " + path + " {" + string.Join(", ", fields) + "}", completionHandler);
		}

		/// <summary>
		/// No request leaves the device, so the completion handler can never get an error string
		/// here, while the real Graph API calls can fail and pass one.
		/// </summary>
		void Post(string what, Action<string, object> completionHandler)
		{
			m_PostCount++;
			// The id is built from this instance's counter (post-1, post-2, …), while the real
			// calls return the id that Facebook assigns to the new post.
			Dictionary<string, object> result = new Dictionary<string, object>() { { "id", "post-" + m_PostCount } };
			Debug.Log("[Facebook stand-in] post " + what);
			Engine.Later(() =>
			{
				if (completionHandler != null) completionHandler(null, result);
			});
		}
	}

	public static class Utils
	{
		public static void logObject(object obj)
		{
			Debug.Log(Describe(obj));
		}

		static string Describe(object obj)
		{
			Dictionary<string, object> dictionary = obj as Dictionary<string, object>;
			if (dictionary != null)
			{
				List<string> fields = new List<string>();
				foreach (KeyValuePair<string, object> pair in dictionary)
					fields.Add(pair.Key + ": " + Describe(pair.Value));
				return "{" + string.Join(", ", fields) + "}";
			}
			return obj == null ? "null" : obj.ToString();
		}
	}
}
