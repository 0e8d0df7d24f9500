/*
 * Connects the game to Google Play Games as a lazily created singleton that survives scene loads.
 * Awake attaches handlers for authentication, score and achievement results once, sets toast
 * placement and starts authentication, and OnDestroy detaches them. When sign-in succeeds, saved
 * level scores are summed per world and submitted to one leaderboard per world and one for the
 * total. Achievements are then unlocked for worlds whose tenth level is recorded as completed. The
 * other public methods pass straight through to PlayGameServices calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoalTracker : MonoBehaviour 
{
	static GoalTracker s_Instance;	
	static GameObject go_Instance = null;
	static bool m_Initialized = false;	
	
	/// <summary>
	/// Maps a world number to its leaderboard ID; numbers outside 1 to 6 yield INVALID.
	/// </summary>
	string GetLeaderboardFromWorld(int world)
	{	
		if (world == 1)
			return "LEADERBOARD_ID_WORLD_1";
		
		if (world == 2)
			return "LEADERBOARD_ID_WORLD_2";
		
		if (world == 3)
			return "LEADERBOARD_ID_WORLD_3";

		if (world == 4)
			return "LEADERBOARD_ID_WORLD_4";

		if (world == 5)
			return "LEADERBOARD_ID_WORLD_5";

		if (world == 6)
			return "LEADERBOARD_ID_WORLD_6";
				
		return "INVALID";
	}
	
	/// <summary>
	/// Same mapping for achievement IDs, with INVALID for any other world number.
	/// </summary>
	string GetAchievementFromWorld(int world)
	{
		if (world == 1)
			return "ACHIEVEMENT_ID_WORLD_1";		
		
		if (world == 2)
			return "ACHIEVEMENT_ID_WORLD_2";				
		
		if (world == 3)
			return "ACHIEVEMENT_ID_WORLD_3";						

		if (world == 4)
			return "ACHIEVEMENT_ID_WORLD_4";						

		if (world == 5)
			return "ACHIEVEMENT_ID_WORLD_5";						

		if (world == 6)
			return "ACHIEVEMENT_ID_WORLD_6";

		return "INVALID";
	}

	public void Check()
	{
		
	} 

	/// <summary>
	/// Finds the MAN_GooglePlayGameService object or creates it, and marks it to survive scene
	/// loads. A GoalTracker already on that object is reused rather than a second one being added.
	/// </summary>
	public static GoalTracker Instance
	{
		get
		{
			if (s_Instance == null)
			{
				if(go_Instance == null)
				{
					go_Instance = GameObject.Find("MAN_GooglePlayGameService");
					
					if (go_Instance == null) 
					{
						go_Instance = new GameObject("MAN_GooglePlayGameService");
					}
					
					DontDestroyOnLoad(go_Instance);
				}
				
				if (go_Instance.GetComponent<GoalTracker>() == null)
				{
					s_Instance = go_Instance.AddComponent<GoalTracker>();
				}
				else
				{
					s_Instance = go_Instance.GetComponent<GoalTracker>();
				}
			}

			return s_Instance;
		}
	}

	/// <summary>
	/// m_Initialized is static, so only the first instance subscribes. A second Awake while the
	/// flag is set just logs, which keeps each handler from being attached, and firing, twice.
	/// </summary>
	void Awake()
	{		
		if (!m_Initialized)
		{		
			// listen to the authentication, score and achievement events
			GPGManager.authenticationSucceededEvent += OnPlayerAuthentication;
			GPGManager.authenticationFailedEvent += OnFailedPlayerAuthentication;
			GPGManager.submitScoreFailedEvent += OnSubmitScoreFailed;
			GPGManager.submitScoreSucceededEvent += OnSubmitScoreSucceeded;
			GPGManager.unlockAchievementFailedEvent += unlockAchievementFailedEvent;
			GPGManager.unlockAchievementSucceededEvent += unlockAchievementSucceededEvent;

			// set the desired toast settings
			PlayGameServices.setWelcomeBackToastSettings( GPGToastPlacement.BottomCenter, 10 );
			PlayGameServices.setAchievementToastSettings( GPGToastPlacement.BottomCenter, 0 );
					
			// The handlers above are subscribed before authentication starts, so the result
			// callbacks are already in place when it completes.
			if(ServiceIsAvailable()) 
			{
				AuthenticatePlayer();
			}
			
			m_Initialized = true;
			PlayGameServices.enableDebugLog (true);
		}
		else
		{
			Debug.Log ("[GoalTracker] - Attempt to initialize after already being initialized");	
		}
	}

	/// <summary>
	/// Unsubscribes and clears the static flag so a later instance can subscribe again in its own
	/// Awake.
	/// </summary>
	void OnDestroy()
	{
		if (m_Initialized)
		{
			// remove event listeners
			GPGManager.authenticationSucceededEvent -= OnPlayerAuthentication;
			GPGManager.authenticationFailedEvent -= OnFailedPlayerAuthentication;
			GPGManager.submitScoreFailedEvent -= OnSubmitScoreFailed;
			GPGManager.submitScoreSucceededEvent -= OnSubmitScoreSucceeded;
			GPGManager.unlockAchievementFailedEvent -= unlockAchievementFailedEvent;
			GPGManager.unlockAchievementSucceededEvent -= unlockAchievementSucceededEvent;
			
			m_Initialized = false;
		}
	}

	void OnPlayerAuthentication( string param )
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("ID", param);
		FlurryAgent.Instance.logEvent("Game Service - Successful Authentication", dictionary);
		
		Debug.Log ("Successful GS Authentication from: " + dictionary);
		
		// Each world's score is the sum of its saved level scores. For example, worlds with level
		// scores 50+70 and 80 submit 120 and 80 to their world leaderboards and 200 to the total.
		int totalAmount = 0;
		foreach (WorldData w in DataManager.Instance().Worlds.WorldList)
		{
			int score = 0;
			foreach (Level l in w.Levels)
			{
				score += SaveData.Instance().GetScore(w.ID, l.ID);
			}
			
			totalAmount += score;
			
			ReportScore(score, 0, GetLeaderboardFromWorld(w.ID));
		}
		
		ReportScore(totalAmount, 0, "LEADERBOARD_ID_TOTAL");
		
		// Hack check for achievements
		for (int i = 1; i <= DataManager.Instance().Worlds.WorldList.Count; i++)
		{
			if (SaveData.Instance().HasCompletedLevel(i, 10) != 0)
			{
				AchievementUnlocked(GetAchievementFromWorld(i), true);
			}
		}
	}

	void OnFailedPlayerAuthentication( string error )
	{
		FlurryManager.logEventWihParams("Game Service - Failed Authentication", new string[] {"Error", error});
		
		Debug.Log ("Failed GS Authentication with error: " + error);
	}

	void OnSubmitScoreFailed( string leaderboardId, string error )
	{
		Debug.Log ("Submit to leaderboard: " + leaderboardId + " failed with error: " + error);
	}

	void OnSubmitScoreSucceeded (string leaderboardId, Dictionary<string, object> scoreReport )
	{
		Debug.Log ("Submit to leaderboard: " + leaderboardId + " succeeded with data: " + scoreReport);
	}

	void LoadScoreFailed( string leaderboardId, string error )
	{
		Debug.Log ("Load Scores for leaderboard: " + leaderboardId + " failed with error: " + error);
	}

	void LoadScoreSuccessful (List<GPGScore> scores)
	{
	}

	void unlockAchievementFailedEvent( string achievementId, string error )
	{
		Debug.Log ("unlockAchievementFailedEvent. achievementId: " + achievementId + ", error: " + error );
	}

	/// <summary>
	/// Only newly unlocked achievements are sent to analytics, so the repeated unlocks made on each
	/// sign-in don't log duplicate events.
	/// </summary>
	void unlockAchievementSucceededEvent( string achievementId, bool newlyUnlocked )
	{
		Debug.Log ("unlockAchievementSucceededEvent. achievementId: " + achievementId + ", newlyUnlocked: " + newlyUnlocked );
		if (newlyUnlocked == true)
		{
			FlurryAgent.Instance.logEvent (achievementId + " unlocked");
		}
	}

	public bool ServiceIsAvailable()
	{
		return true;
	}

	public void AuthenticatePlayer()
	{
		PlayGameServices.authenticate();
	}

	public bool IsPlayerAuthenticated()
	{
		return PlayGameServices.isSignedIn();
	}
		
	public void ShowLeaderboards()
	{
		PlayGameServices.showLeaderboards();
	}
	
	public bool LeaderboardDoesExist(string id)
	{
		return true;
	}
	
	public void ReportScore(int score, int context, string id)
	{		
		PlayGameServices.submitScore(id, score);
	}
		
	public void AchievementUnlocked(string id, bool showCompletion)
	{
		PlayGameServices.unlockAchievement(id, showCompletion);
	}
}
