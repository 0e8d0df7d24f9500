using UnityEngine;
using System.Collections.Generic;
using Prime31;

/* Class to facilitate easy communication to multiple social networks */
public class SocialNetworking : MonoBehaviour
{
	/* Internal reference to this class */
	static SocialNetworking s_Instance = null;
	
	/* Holds the name of all additional permissions to be added {see full comment in FBLoginWithPublishingPrompt()} */
	string[] m_NextPermissionAddition = null;
	
	/* If login buffer needs to be used, once one login completes the buffer will login again. This holds true only for publishPermissions */
	bool m_PublishPrompt = false;
	
	/* Audience for publish_stream permissions reauthorization */
	FacebookSessionDefaultAudience m_NextPermissionAudience = FacebookSessionDefaultAudience.Friends;
	
	/* State of publish_stream permissions. Internal cache so no need to check with SDK multiple times */
	bool m_FBHasPublishPermissions = false;
	
	/* This function returns the only allowable instance of this class */
	static GameObject go_Instance = null;
	/// <summary>
	/// Lazily finds or creates the single manager object; repeated calls return the cached
	/// component, so only one SocialNetworking exists per go_Instance.
	/// </summary>
	public static SocialNetworking Instance()
	{			
		//If the current instance is not valid then get it / create it
		if (s_Instance == null)
		{
			// go_Instance is cached separately so a destroyed component can be re-added to the
			// same surviving object without searching the scene again.
			if(go_Instance == null)
			{
				//Find if there is an instance of the social networking manager in the game already
				go_Instance = GameObject.Find("MAN_SocialNetworking");
						
				//If no instance in game then create one
				if (go_Instance == null)
				{
					go_Instance = new GameObject("MAN_SocialNetworking");
				}
				
				// Keeps the manager and its event subscriptions alive across scene loads; without
				// this the static reference would point at a destroyed object.
				DontDestroyOnLoad(go_Instance);
			}
			
			// Reuses a component already placed on a scene object of that name instead of adding a
			// second one, which would subscribe every event twice.
			if(go_Instance.GetComponent<SocialNetworking>() == null)
			{				
				s_Instance = go_Instance.AddComponent<SocialNetworking>();
			}
			else
			{				
				s_Instance = go_Instance.GetComponent<SocialNetworking>();
			}
		}	
		
		//Return the instance
		return s_Instance;
	}
	
	/* Mono functions */
	void Awake()
	{	
		//Call the Android init before the connections are setup
		FacebookAndroid.init(false);
		
		//Facebook Events
		FacebookManager.sessionOpenedEvent += OnFBSessionOpened;
		// Handlers are added once per Awake and never removed, so a second instance would log and
		// post twice for each event.
		FacebookManager.loginFailedEvent += OnFBLoginFailed;
		// The publish reauthorization chain starts here, so login success must be reported before
		// any publish request is made.
		FacebookManager.preLoginSucceededEvent += OnFBLoginSucceeded;
		FacebookManager.reauthorizationFailedEvent += OnFBReauthorizationFailed;
		FacebookManager.reauthorizationSucceededEvent += OnFBReauthorizationSucceeded;
		FacebookManager.shareDialogFailedEvent += OnFBDialogFailed;
		FacebookManager.shareDialogSucceededEvent += OnFBDialogSucceeded;
		FacebookManager.graphRequestCompletedEvent += OnFBGraphRequestCompleted;
		FacebookManager.graphRequestFailedEvent += OnFBGraphRequestFailed;
		
		//Twitter Events
		TwitterManager.loginFailedEvent += OnTWLoginFailed;
		TwitterManager.loginSucceededEvent += OnTWLoginSucceeded;
		TwitterManager.requestDidFailEvent += OnTWRequestFailed;
		TwitterManager.requestDidFinishEvent += OnTWRequestSucceeded;
		TwitterManager.tweetSheetCompletedEvent += OnTWTweetSheetCompletion;
	}	

	/* Facebook Callbacks */
	void OnFBSessionOpened()
	{
		Debug.Log("[SocialNetworking] - Facebook Session Begun");
	}
	
	void OnFBLoginFailed(P31Error error)
	{
		Debug.Log("[SocialNetworking] - Facebook login failed with error code: " + error.code + " and message: " + error.message);
	}
	
	void OnFBLoginSucceeded()
	{
		Debug.Log("[SocialNetworking] - Facebook Login Successful");
		
		//Log this so we have knowledge of how many users Facebook like
		FlurryManager.logEvent("Facebook - Login Successful");
		
		// Set only by FBLoginWithPublishingPrompt; this turns a plain read login into a two-step
		// login followed by a publish permission request.
		if(m_PublishPrompt)
		{
			// Reauthorization needs an open session, which is why it waits for the login callback
			// instead of running straight after the login call.
			FBReauthorizeWithPublishPermissions(m_NextPermissionAddition,m_NextPermissionAudience);
		}
	}
	
	void OnFBReauthorizationFailed(P31Error error)
	{
		Debug.Log("[SocialNetworking] - Facebook reauthorization failed with error code:" + error.code + " and message: " + error.message);
	}
	
	/// <summary>
	/// This is the only place m_FBHasPublishPermissions is refreshed, so every post method reflects
	/// the state from the last successful reauthorization; FBLogout clears it.
	/// </summary>
	void OnFBReauthorizationSucceeded()
	{
		Debug.Log("[SocialNetworking] - Facebook Reauthorization Successful");
		
		//Store this permission state 
		m_FBHasPublishPermissions = FacebookAndroid.getSessionPermissions().Contains("publish_stream");
		
		//If the player has AUTHORIZED, POST!
		if(FrontEnd.GainedLikeBike)
		{
			//If we have the required permissions, a post can be made
			if(m_FBHasPublishPermissions)
			{
				//Attemp a post to Facebook
				FBPostLinkWithLinkToImageAndDescription(DataManager.Instance().SocialData.GetPostInfo("Facebike").Message,"https://social.example/gamestudio","Hill Bill",DataManager.Instance().SocialData.GetPostInfo("Facebike").ImageLink);
			}
			//Else discard this as there is no way of posting on Facebook at this moment
			else
			{
				// When permission is refused here the post is dropped, not queued, and nothing
				// retries it later.
				Debug.Log("[SocialNetworking] - Required permissins to post Fackbike not found");
			}
		}
	}
	
	void OnFBDialogFailed(P31Error error)
	{
		Debug.Log("[SocialNetworking] - Facebook share dialog failed with error code:" + error.code + " and message: " + error.message);
	}
	
	void OnFBDialogSucceeded(Dictionary<string, object> parameters)
	{
		Debug.Log("[SocialNetworking] - Facebook Share Dialog Succeeded with " + parameters.Count + " Permission(s)");
	}
	
	void OnFBGraphRequestFailed(P31Error error)
	{
		Debug.Log("[SocialNetworking] - Graph request failed with error code:" + error.code + " and message: " + error.message);
	}
	
	void OnFBGraphRequestCompleted(object result)
	{
		// ToString on a null result would throw here, so this assumes the plugin always returns an
		// object.
		Debug.Log("[SocialNetworking] - Graph request completed for: " + result.ToString());
	}
	
	/* Twitter Callbacks */
	void OnTWLoginFailed(string error)
	{
		Debug.Log("[SocialNetworking] - Twitter login failed with error: " + error);
	}
	
	void OnTWLoginSucceeded(string screenname)
	{
		Debug.Log("[SocialNetworking] - " + screenname + " - Successfully Logged In");
	}
	
	void OnTWRequestFailed(string error)
	{
		Debug.Log("[SocialNetworking] - Twitter request failed with error: " + error);
	}
	
	void OnTWRequestSucceeded(object result)
	{
		Debug.Log("[SocialNetworking] - Twitter Request Succeeded with result: " + result.ToString());
	}
	
	void OnTWTweetSheetCompletion(bool successful)
	{
		Debug.Log("[SocialNetworking] - Tweet Sheet Completion: " + successful.ToString());
	}
	
	//////// Facebook ////////
	public bool FBIsSessionValid()
	{
		return FacebookAndroid.isSessionValid();
	}
	
	/*
    Login to Facebook using a set of parameters

    @param 
    readPermissions read permissions are a list of permissions such as ["email", "user_location", "friends_groups", "user_friends"] and much more which can be found at https://developers.facebook.com/docs/reference/api/permissions/
    */
	public void FBLogin(string[] readPermissions)
	{		
		// A null array throws at the Length check below; an empty array falls back to email only.
		Debug.Log("[SocialNetworking] - Facebook Login Attempt Begun");
		
		//If the player doesnt send us permissions, basic email is the only available. This will always be enabled by default
		if(readPermissions.Length <= 0)
		{
			readPermissions = new string[] {"email"};
		}
		
		//Login with the wanted permissions
		FacebookAndroid.loginWithReadPermissions(readPermissions);
		
		//Make sure this is false. Its becomes true when the user requires posting permissions in future {see FBLoginWithPublishingPrompt}
		m_PublishPrompt = false;
	}
	
	/*
    Login to Facebook using a set of parameters

    @param 
    readPermissions read permissions are a list of permissions such as ["email", "user_location", "friends_groups", "user_friends"] and much more which can be found at https://developers.facebook.com/docs/reference/api/permissions/
    publishPermissions publish permissions are perposed for posting content or creating/modifying events via an app
    */
	public void FBLoginWithPublishingPrompt(string[] readPermissions, string[] publishPermissions, FacebookSessionDefaultAudience audience)
	{
		//This would be called if someone wanted to post right at the moment, a login window would appear for the permissions
		//The problem is that if you click login, it loses the publishing permissions and reauthorize wont work because the
		//user never agreed to the publishing permisssions
		
		//To avoid this, we first set the publish permissions here and when the user permisssions has been compleated, we
		//take the length of the current permissions and if its still the same length after login reauthorization must be requested
		//We store this list in the m_NextPermissionAddition variable
		
		Debug.Log("[SocialNetworking] - Facebook Login with Publish Permissions Attempt Begun");
		
		//If the player doesnt send us permissions, basic email is the only available. This will always be enabled by default
		if(readPermissions.Length <= 0)
		{
			readPermissions = new string[] {"email"};
		}
		
		//Login with the wanted permissions
		FacebookAndroid.loginWithReadPermissions(readPermissions);
		
		//If we have any publish permissions to reauthorize, this boolean will signal the publishing hold after login
		if(publishPermissions.Length > 0)
		{
			//Contain the list of requested publish permissions
			// The stored list shares the caller's array; changes the caller makes before login
			// completes are carried into the reauthorization.
			m_NextPermissionAddition = publishPermissions;
			
			//Audience for the reauthorization window
			m_NextPermissionAudience = audience;
			
			//The Flag
			m_PublishPrompt = true;
		}
	}
	
	/*
		Login to Facebook using publish permissions. Remember to have the user logged in first.
		
		@param 
    	publishPermissions publish permissions are perposed for posting content or creating/modifying events via an app
    */
	public void FBReauthorizeWithPublishPermissions(string[] publishPermissions, FacebookSessionDefaultAudience audience)
	{
		// Whether this succeeds is only reported through OnFBReauthorizationSucceeded or
		// OnFBReauthorizationFailed, never returned here.
		Debug.Log("[SocialNetworking] - Facebook Reauthorize with Publish Permissions Attempt Begun");
		
		//Reauthorize with exclusive publish permissions. The player must be logged in already
		FacebookAndroid.reauthorizeWithPublishPermissions(publishPermissions, audience);
	}
	
	/*
		Retrieve the current permission state of the Facebook player. Whats he/she allowing us to do?
	*/
	public List<object> FBGetCurrentPermissions()
	{
		return FacebookAndroid.getSessionPermissions();
	}
	
	/*
		Posts a message to a Facebook wall. The most basic post you can make is a simple status.
		
		@param
		message : this is the main message field. Whats your mental state like today?
	*/
	public void FBPostMessageToWall(string message)
	{
		//If we have the required permissions, a post can be made
		if(m_FBHasPublishPermissions)
		{
			Debug.Log("[SocialNetworking] - Facebook Message Post Attempt Begun");
			
			//Attempt a post with just a message
			Facebook.instance.postMessage(message, CompletionHandler);
		}
		//Else discard this as there is no way of posting on Facebook at this moment
		else
		{
			Debug.Log("[SocialNetworking] - Facebook could not post because you do not have the required permissions");
		}
	}
	
	/*
		Posts a message to a Facebook wall with a link as well. e.g posts 'Look at this game Im playing' with the app Facebook link
		
		@param
		message : this is the main message field. Whats your mental state like today?
		link : the Facebook app link or an external link
		linkName : what you wish the link to be named as
	*/
	public void FBPostMessageWithLink(string message, string link, string linkName)
	{
		//If we have the required permissions, a post can be made
		if(m_FBHasPublishPermissions)
		{
			Debug.Log("[SocialNetworking] - Facebook Message Post with Link Attempt Begun");
			
			//Attempt a post with a message and link
			Facebook.instance.postMessageWithLink(message, link, linkName, CompletionHandler);
		}
		//Else discard this as there is no way of posting on Facebook at this moment
		else
		{
			Debug.Log("[SocialNetworking] - Facebook could not post message link because you do not have the required permissions");
		}
	}
	
	/*
		Post a message with a link and link to image. This is a more advanced method of posting
		
		@param
		message : this is the main message field. Whats your mental state like today?
		link : the Facebook app link or an external link
		linkName : what you wish the link to be named as
		imageLink : you can display a thumb next to the normal message directing users to an app page or zoomImage
		imageCaption : the main caption underneath the image
	*/
	public void FBPostMessageWithLinkAndImageLink(string message, string link, string linkName, string imageLink, string imageCaption)
	{
		//If we have the required permissions, a post can be made
		if(m_FBHasPublishPermissions)
		{
			Debug.Log("[SocialNetworking] - Facebook Message Post with Link and Link to Image Attempt Begun");
			
			//Attempt a post with the required parameters
			Facebook.instance.postMessageWithLinkAndLinkToImage(message,link,linkName,imageLink,imageCaption,CompletionHandler);
		}
		//Else discard this as there is no way of posting on Facebook at this moment
		else
		{
			Debug.Log("[SocialNetworking] - Facebook could not post message with link because you do not have the required permissions");
		}
	}
	
	/*
		Post an image to Facebook, this is perposed to be Facebook screenshots of the game or a level up image. However it can be used for anything
		
		@param
		message : this is the main message field. Whats your mental state like today?
		image : a screenshot or custom image prepared for posting
	*/
	public void FBPostImage(string message, Texture2D image)
	{
		//If we have the required permissions, a post can be made
		if(m_FBHasPublishPermissions)
		{
			Debug.Log("[SocialNetworking] - Facebook Image Post Attempt Begun");
			
			//Attemp an image post with the PNG data
			Facebook.instance.postImage(image.EncodeToPNG(), message, CompletionHandler);
		}
		//Else discard this as there is no way of posting on Facebook at this moment
		else
		{
			Debug.Log("[SocialNetworking] - Facebook could not post image because you do not have the required permissions");
		}
	}
	
	/*
		Raw post to Facebook, this allows the user to built their own parameters. This allows the user to have a great amount of flexibility
		
		@param
		path : the required Facebook path, normally target/field e.g. me/feed
		requestParameters : a key:value pair of reqest fields e.g. picture:adrlink
	*/
	public void FBRawPost(string path, Dictionary<string, object> requestParameters)
	{
		// Unlike the other post methods this skips the publish permission check, so a request may
		// be sent without permission and its failure shows up only in CompletionHandler.
		Facebook.instance.graphRequest(path, HTTPVerb.POST, requestParameters, CompletionHandler);
	}
	
	/*
		Post a message with a link and link to image. Wrapped version of the raw FB method for easier usage. All parameters must be sent
		
		@param
		description : this is the main message field. Whats your mental state like today?
		link : the Facebook app link or an external link
		linkName : what you wish the link to be named as
		imageLink : you can display a thumb next to the normal message directing users to an app page or zoomImage
	*/
	public void FBPostLinkWithLinkToImageAndDescription(string description, string link, string linkName, string imageLink)
	{
		// Posts to the logged-in user's own feed; description, link, name and picture are the
		// field names the Graph API expects for a link post.
		string path = "me/feed";
		Dictionary<string, object> requestParameters = new Dictionary<string, object>() {
		{"description",description},
		{"link", link}, //App link or an external link
		{"name",linkName},
		{"picture",imageLink} //Thumb, this is normally accessible from the application on a URL
		};
			
		FBRawPost(path, requestParameters);
	}
	
	/*
		Show the FB iOS dialog box via a shared dictionary, does not work on Android
		
		@param
		parameters : A key:value pair of settings. E.g appId, gameDisplayName, value, message
	*/
	public void FBShowShareDialog(Dictionary<string, object> parameters)
    {
		//If we have the required permissions, a post can be made
		if(m_FBHasPublishPermissions)
		{
			// Even with permission this only logs, because no dialog is shown on Android.
			Debug.Log("[SocialNetworking] - Facebook Share Dialog Attempt Failed. No Android implemention");
		}
		//Else discard this as there is no way of posting on Facebook at this moment
		else
		{
			Debug.Log("[SocialNetworking] - Facebook could not share dialog because you do not have the required permissions");
		}
	}
	
	/*
		Logout of FB, clear session and information concerning the player
	*/
	public void FBLogout()
	{
		Debug.Log("[SocialNetworking] - Facebook Logout Attempt Begun");
		
		FacebookAndroid.logout();
		m_FBHasPublishPermissions = false;
	}
	
	//////// Twitter ////////
	/*
		Initialise the Twitter singleton before use. Normally called only once from startup splash screen
		
		@param 
		consumerKey : unique key assigned to the app from the Twitter developer portal
      	consumerSecret : unique key assigned to the app from the Twitter developer portal
	*/
	public void TWInitialize(string consumerKey, string consumerSecret)
	{
		TwitterAndroid.init(consumerKey,consumerSecret);
	}
	
	/*
		Returns if a Twitter account is currently logged in
	*/
	public bool TWIsLoggedIn()
	{
		return TwitterAndroid.isLoggedIn();
	}
	
	/// <summary>
	/// Always true, so callers cannot rely on this to detect whether a tweet can be sent.
	/// </summary>
	public bool TWCanTweet()
	{
		//Not supported on Android by Prime31
		return true;
	}
	
	/*
		Returns the string of the current logged in players screenname
	*/
	public string TWCurrentUsername()
	{
		//Not supported on Android by Prime31
		return "INVALID";
	}
	
	/*
		Post a status to the currently logged in Twitter account. You can optionally append an image from Resources location
	*/
	public void TWPostStatusUpdate(string status, string pathToImage = "")
	{
		// Statuses longer than 140 characters are silently dropped and give no log or callback.
		if(status.Length <= 140)
		{
			// A null pathToImage is not equal to string.Empty, so it takes the image branch.
			if(pathToImage == string.Empty)
			{
				TwitterAndroid.postStatusUpdate(status);
			}
			else
			{
				// If the resource is missing or is not a Texture2D, the cast gives null and
				// EncodeToPNG throws.
				TwitterAndroid.postStatusUpdate(status,(Resources.Load(pathToImage) as Texture2D).EncodeToPNG());
			}
		}
	}
	
	/*
		Basic Completion Handler for all C# posts made by a player
		
		@param
		error :	error status of the request. Null if request was successful
		result : the resulting object from the request
	*/
	void CompletionHandler(string error, object result)
	{
		// A non-null error string means failure; result may be null in that case.
		if(error != null)
		{
			Debug.Log("[SocialNetworking] - Completion Handler result: " + result + " returned with error: " + error);
		}
		else
		{
			Prime31.Utils.logObject(result);
		}
	}
}
