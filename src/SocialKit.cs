using UnityEngine;

public static class SocialKit
{
	public static bool isGameCenterActive
	{
		get { return Social.localUser.authenticated; }
	}

	public static string playerAlias
	{
		get { return isGameCenterActive ? Social.localUser.userName : string.Empty; }
	}

	// The unlock is kept locally at once; callers read achievmentUnlocked_<id> to skip it next
	// time, whether or not the service took the report.
	public static void UnlockAchievement(string id)
	{
		UpdateAchievement(100, id);
	}

	public static void UpdateAchievement(float percent, string id)
	{
		if (percent >= 100)
			PlayerPrefs.SetInt("achievmentUnlocked_" + id, 1);
		Social.ReportProgress(id, percent, ok => Debug.Log("SocialKit: achievement " + id + " at " + percent + "% reported: " + ok));
	}

	public static void SubmitHighScore(long score, string board)
	{
		Social.ReportScore(score, board, ok => Debug.Log("SocialKit: score " + score + " on " + board + " reported: " + ok));
	}
}
