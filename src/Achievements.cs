/*
 * Reports achievement unlocks and leaderboard scores to Steam and opens the Steam overlay on
 * achievement and leaderboard pages, doing nothing when SteamManager is not initialized. Init must
 * run first, since every method other than GetAchievementID reads the stored Main. Score upload is
 * two-step: UploadLeaderboardScore asks Steam to find the board for the current area, and
 * OnLeaderboardFindResult uploads once the handle arrives, with callStatus carrying the pending
 * intent between them.
 */
using UnityEngine;
using Steamworks;

public class Achievements : MonoBehaviour
{
	public string[] achievementIDs = { "mercenary", "contractkiller", "assassin", "hunter", "noseforeastereggs", "playfetch", "icandobetter", "yippeekiyay", "slapshot", "cannonballrun", "duckhunt", "illbeback", "loyalcustomer", "looksthatkill", "aintgottimetobleed", "thisismyboomstick", "tasteofherownmedicine", "baseballfury", "everlastingpatience" };

    Main main;
	SteamLeaderboard_t m_SteamLeaderboard;
	Steamworks.CallResult<Steamworks.LeaderboardFindResult_t>     OnLeaderboardFindResultCallResult;
    bool leaderboardInitialized;
    string callStatus;

	public void Init (Main inMain)
	{
        main = inMain;
	}

    public string GetAchievementID(int inVal)
    {
        // Achievement values are 1-based, so value 1 gives index 0; a value of 0 or above the
        // array length throws.
        return achievementIDs[inVal - 1];
    }

	public void UnlockAchievement(Achievement inAchievementID, uint inPercentage = (uint)100)
	{
        main.Trace("Unlock Achievement: " + inAchievementID + ": " + inPercentage);

        // Partial progress is only traced, never sent to Steam.
        if (inPercentage < 100)
            return;

        if (!SteamManager.Initialized)
            return;
		
		SteamUserStats.SetAchievement(GetAchievementID((int)inAchievementID));
		// SetAchievement changes only the local stat state, and StoreStats sends it to Steam.
		SteamUserStats.StoreStats();
	}

    string GetLeaderboardID()
    {
        // Areas 1 to 3 pick their own board, and any other number, including 0, falls through to
        // the easy board.
        switch (main.gameData.areaNr)
        {
            case 1: return "medium";
            case 2: return "hard";
            case 3: return "veryhard";
        }

        return "easy";
    }

    /// <summary>
    /// uploads the total score to the leaderboard of the current area
    /// </summary>
    public void UploadLeaderboardScore()
    {
        if (!SteamManager.Initialized)
            return;

        if (!leaderboardInitialized)
        {
            // The call result is created once and reused, so each later search replaces its
            // pending call.
            OnLeaderboardFindResultCallResult = Steamworks.CallResult<Steamworks.LeaderboardFindResult_t>.Create(OnLeaderboardFindResult);
            leaderboardInitialized = true;
        }

        // load the specified leaderboard
        callStatus = "upload";
        OnLeaderboardFindResultCallResult.Set(Steamworks.SteamUserStats.FindLeaderboard(GetLeaderboardID()));
    }


    /// <summary>
    /// called when the leaderboard that was looked for is found
    /// </summary>
    void OnLeaderboardFindResult(Steamworks.LeaderboardFindResult_t pCallback, bool bIOFailure)
    {
        // look for the specified leaderboard
        if (pCallback.m_bLeaderboardFound == 0)
            return;

        // store the handle to the leaderboard

        m_SteamLeaderboard = pCallback.m_hSteamLeaderboard;
       
        if (callStatus == "upload")
            Steamworks.SteamUserStats.UploadLeaderboardScore(m_SteamLeaderboard, Steamworks.ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, main.gameData.totalScore, new int[] { }, 0);

        // Cleared so a later find result does not upload again.
        callStatus = null;
    }

    public void ShowLeaderboardUI()
    {
        if (!SteamManager.Initialized)
            return;

        string url = "6297497"; // easy
        // Follows the same area-to-board mapping as GetLeaderboardID.
        switch (main.gameData.areaNr)
        {
            case 1: url = "6297498"; break;
            case 2: url = "6297499"; break;
            case 3: url = "6297502"; break;
        }

        Steamworks.SteamFriends.ActivateGameOverlayToWebPage("https://steamcommunity.com//stats/598550/leaderboards/" + url);
    }

    public void ShowAchievements()
    {
        if (!SteamManager.Initialized)
            return;

        Steamworks.SteamFriends.ActivateGameOverlay("Achievements");
    }
}
