/*
 * Static wrappers around native functions linked into the iOS player. Each public method calls its
 * native counterpart only when the platform is IPhonePlayer, and on any other platform it does
 * nothing. The methods that take parameters read their variadic strings as alternating key/value
 * pairs. They join the keys and the values into two separate comma-separated strings, which are
 * passed to the native side.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class FlurryManager : MonoBehaviour {
	
	
	#region INTEGRATION
	/// <summary>
	/// "__Internal" binds to code statically linked into the iOS app binary, so these externs
	/// resolve only there; the platform checks keep other platforms from calling them.
	/// </summary>
	[DllImport ("__Internal")]
	private static extern void _connect(string appId);
	
	public static void FlurryConnect(string appId)
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer )
		{
			Debug.Log("FLURRY INITIALIZING");
			_connect( appId );
		}
	}
	#endregion
	
	
	
	#region SET_USER_PARAMS
	[DllImport ("__Internal")]
	private static extern void _setUserId(string uid);

	public static void setUserId(string uid)
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_setUserId( uid );
		}
	}
	
	
	[DllImport ("__Internal")]
	private static extern void _setAge(int age);

	public static void setAge(int age)
	{	
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_setAge( age );
		}
	}	
	
	[DllImport ("__Internal")]
	private static extern void _setGender(string gender);
	
	/// <summary>
	/// FEMALE maps to "f"; every other enum value maps to "m".
	/// </summary>
	public static void setGender(FlurryGender gender)
	{	
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			string gndr;

                if (gender == FlurryGender.FEMALE)
                {
                    gndr = "f";
                }
                else
                {
                    gndr = "m";
                }
			
			_setGender( gndr );
		}
	}	
	#endregion
	


	#region EVENT_LOGGING
	[DllImport ("__Internal")]
	private static extern void _logEvent(string eventName, bool isTimed);
	
	/// <summary>
	/// The single-argument form logs an untimed event.
	/// </summary>
	public static void logEvent(string eventName)
	{
		logEvent(eventName, false);
	}
	
	public static void logEvent(string eventName,bool isTimed)
	{	
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_logEvent(eventName, isTimed);
		}
	}
	
	
	[DllImport ("__Internal")]
	private static extern void _logEventWihParams(string eventName, string keys, string values, bool isTimed);
	
	/// <summary>
	/// Even indexes are keys and odd indexes are values. ("who","me","why","test") gives keys
	/// "who,why" and values "me,test". An odd count leaves the last key without a value. The event
	/// is always sent as timed.
	/// </summary>
	public static void logTimedEventWihParams(string eventName, params string[] values)
	{ 
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
		  string joined_values = string.Empty;
		  string joined_keys = string.Empty;	
	
		  bool i_is_value = false;
		  for(int i=0; i<values.Length;i++)
		  {
			if(!i_is_value)
			{
				// Index 0 is always the first key, so every later key gets a leading comma.
				if(i!=0)
				joined_keys +=",";
		
				joined_keys += values[i];
			    i_is_value = true;
			}
			else
			{
			    // Index 1 is always the first value, so no comma goes before it.
			    if(i!=1)
				joined_values +=",";
		
		   		joined_values += values[i];
		   	    i_is_value = false;
			}
		  }

		  _logEventWihParams(eventName, joined_keys, joined_values, true);
		}
	}
	
	/// <summary>
	/// Same pairing as logTimedEventWihParams, but it sends the event as untimed.
	/// </summary>
	public static void logEventWihParams(string eventName, params string[] values)
	{	
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
		  string joined_values = string.Empty;
		  string joined_keys = string.Empty;	
	
		  bool i_is_value = false;
		  for(int i=0; i<values.Length;i++)
		  {
			if(!i_is_value)
			{
				if(i!=0)
				joined_keys +=",";
		
				joined_keys += values[i];
			    i_is_value = true;
			}
			else
			{
			    if(i!=1)
				joined_values +=",";
		
		   		joined_values += values[i];
		   	    i_is_value = false;
			}
		  }

		  _logEventWihParams(eventName, joined_keys, joined_values,  false);
		}
	}
	
	
	
	[DllImport ("__Internal")]
	private static extern void _endTimedEvent(string eventName, string keys,  string values );

	/// <summary>
	/// Same pairing again; with no extra arguments, both joined strings are empty.
	/// </summary>
	public static void endTimedEvent(string eventName, params string[] values)
	{
	 if(Application.platform == RuntimePlatform.IPhonePlayer)
		{  	
	         string joined_values = string.Empty;
		     string joined_keys = string.Empty;
			
		     bool i_is_value = false;
		     for(int i=0; i<values.Length;i++)
		     {
			   if(!i_is_value)
			   {
				   if(i!=0)
				   joined_keys +=",";
		
				   joined_keys += values[i];
			       i_is_value = true;
			   }
			   else
			   {
			       if(i!=1)
				   joined_values +=",";
		
		   		   joined_values += values[i];
		   	       i_is_value = false;
			   }
		     }

		     _endTimedEvent(eventName, joined_keys, joined_values); 
		}		
	}
	#endregion

}
