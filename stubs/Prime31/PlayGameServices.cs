// Stand-in for Prime31's Play Game Services plug-in (PlayGameServices, GPGManager): plain; sign-in always succeeds,
// scores and achievements are logged and kept in memory; answers come on a later frame via Engine.Later.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GPGToastPlacement
{
	BottomCenter
}

public class GPGScore
{
}

public static class GPGManager
{
	public static Action<string> authenticationSucceededEvent;
	public static Action<string> authenticationFailedEvent;
	public static Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
	public static Action<string, string> submitScoreFailedEvent;
	public static Action<string, bool> unlockAchievementSucceededEvent;
	public static Action<string, string> unlockAchievementFailedEvent;
}

public static class PlayGameServices
{
	static bool m_SignedIn = false;

	// Stand-in only (tests): the last score submitted to each leaderboard, and the achievements unlocked.
	public static readonly Dictionary<string, long> SubmittedScores = new Dictionary<string, long>();
	public static readonly List<string> UnlockedAchievements = new List<string>();

	public static void setWelcomeBackToastSettings(GPGToastPlacement placement, int offset) { }

	public static void setAchievementToastSettings(GPGToastPlacement placement, int offset) { }

	public static void enableDebugLog(bool shouldEnable) { }

	// Stand-in only (tests): when set, sign-in fails with this error.
	public static string SignInError = null;

	// Signed in on a later frame, then authenticationSucceededEvent with the player id (or, with SignInError set,
	// authenticationFailedEvent with it).
	public static void authenticate()
	{
		Debug.Log("[Game services stand-in] sign in");
		string error = SignInError;
		Engine.Later(() =>
		{
			if (error != null)
			{
				if (GPGManager.authenticationFailedEvent != null) GPGManager.authenticationFailedEvent(error);
				return;
			}
			m_SignedIn = true;
			if (GPGManager.authenticationSucceededEvent != null) GPGManager.authenticationSucceededEvent("player");
		});
	}

	public static bool isSignedIn() { return m_SignedIn; }

	public static void showLeaderboards()
	{
		List<string> scores = new List<string>();
		foreach (KeyValuePair<string, long> pair in SubmittedScores)
			scores.Add(pair.Key + ": " + pair.Value);
		Debug.Log("[Game services stand-in] leaderboards: " + string.Join(", ", scores));
	}

	// Signed in: kept and logged now, submitScoreSucceededEvent on a later frame; else submitScoreFailedEvent later.
	public static void submitScore(string leaderboardId, long score)
	{
		bool signedIn = m_SignedIn;
		Debug.Log("[Game services stand-in] " + (signedIn ? "score " : "not signed in, score not kept ") + leaderboardId + ": " + score);
		if (signedIn)
			SubmittedScores[leaderboardId] = score;
		Engine.Later(() =>
		{
			if (signedIn)
			{
				if (GPGManager.submitScoreSucceededEvent != null)
					GPGManager.submitScoreSucceededEvent(leaderboardId, new Dictionary<string, object>() { { "score", score } });
			}
			else if (GPGManager.submitScoreFailedEvent != null)
			{
				GPGManager.submitScoreFailedEvent(leaderboardId, "not signed in");
			}
		});
	}

	// Signed in: kept and logged now, unlockAchievementSucceededEvent (newly unlocked or not) on a later frame;
	// else unlockAchievementFailedEvent later.
	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		bool signedIn = m_SignedIn;
		bool newlyUnlocked = signedIn && !UnlockedAchievements.Contains(achievementId);
		Debug.Log("[Game services stand-in] " + (signedIn ? "achievement " : "not signed in, achievement not kept ") + achievementId);
		if (newlyUnlocked)
			UnlockedAchievements.Add(achievementId);
		Engine.Later(() =>
		{
			if (signedIn)
			{
				if (GPGManager.unlockAchievementSucceededEvent != null) GPGManager.unlockAchievementSucceededEvent(achievementId, newlyUnlocked);
			}
			else if (GPGManager.unlockAchievementFailedEvent != null)
			{
				GPGManager.unlockAchievementFailedEvent(achievementId, "not signed in");
			}
		});
	}

	// Stand-in only (tests): signed out, nothing kept, no event handlers.
	public static void ResetForTest()
	{
		m_SignedIn = false;
		SignInError = null;
		SubmittedScores.Clear();
		UnlockedAchievements.Clear();
		GPGManager.authenticationSucceededEvent = null;
		GPGManager.authenticationFailedEvent = null;
		GPGManager.submitScoreSucceededEvent = null;
		GPGManager.submitScoreFailedEvent = null;
		GPGManager.unlockAchievementSucceededEvent = null;
		GPGManager.unlockAchievementFailedEvent = null;
	}
}
