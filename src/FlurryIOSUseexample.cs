using UnityEngine;

/// <summary>
/// Sample screen: one centered button that fires each kind of analytics call.
/// </summary>
public class FlurryIOSUseexample : MonoBehaviour
{
	private Rect btnRect;
  
	void Start ()
	{
		// Centers the 100 by 50 button: on an 800 by 600 screen it sits at 350, 275.
		btnRect.x =(Screen.width- 100f)/2f;
		btnRect.y =(Screen.height -50f)/2f;
		btnRect.width =100;
		btnRect.height=50;
		
			 FlurryManager.FlurryConnect("YOUR_FLURRY_API_KEY");
	}
	
	void OnGUI()
	{
         if( GUI.Button(btnRect, "Report Events") )
		 {
			reportEvents();
		 }
	}
	
	
    private void reportEvents()
	{
		
		 // Only warns; the calls still go through and the manager skips them off device.
		 if( Application.platform !=  RuntimePlatform.IPhonePlayer)
		 {
	       Debug.LogWarning("Note: events will be reported only from device");
		 }
  
	  //simple report 
       FlurryManager.logEvent("helloWorldEvent");
  
	  //simple timed event report
       FlurryManager.logEvent("helloWorldEventTimed", true);
	 
	  // timed event with params event
       FlurryManager.logTimedEventWihParams("MyParamsEvent","who", "me",   "why","test");
      
	  // timed event with params end
       FlurryManager.endTimedEvent("MyParamsEvent");

      // can use it with params too 
       FlurryManager.endTimedEvent("MyParamsEvent","hello", "params");
  
      //Multiple params allowd
       FlurryManager.endTimedEvent("MyParamsEvent","hello", "params","sdds","sdsds");

	}

}
