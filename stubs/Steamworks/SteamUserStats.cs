// Stands in for Steamworks.NET's SteamUserStats with one local user: achievements and
// leaderboards are kept in memory. A leaderboard is made the first time it is looked up; its
// entries are kept sorted, best score first.
using System.Collections.Generic;

namespace Steamworks
{
	public enum ELeaderboardUploadScoreMethod
	{
		k_ELeaderboardUploadScoreMethodKeepBest = 1,
	}

	public struct SteamLeaderboard_t
	{
		public ulong m_SteamLeaderboard;

		public SteamLeaderboard_t(ulong value)
		{
			m_SteamLeaderboard = value;
		}
	}

	public struct LeaderboardFindResult_t
	{
		public SteamLeaderboard_t m_hSteamLeaderboard;
		public byte m_bLeaderboardFound;
	}

	public static class SteamUserStats
	{
		/// <summary>The one local user's name on leaderboards.</summary>
		public const string localUser = "local";

		class Leaderboard
		{
			public string name;
			public List<KeyValuePair<string, int>> entries = new List<KeyValuePair<string, int>>();
		}

		static readonly HashSet<string> achieved = new HashSet<string>();
		static readonly List<Leaderboard> leaderboards = new List<Leaderboard>();

		public static bool SetAchievement(string pchName)
		{
			achieved.Add(pchName);
			return true;
		}

		/// <summary>Host/test hook (Steamworks.NET shape): whether the user has the achievement.</summary>
		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = achieved.Contains(pchName);
			return true;
		}

		/// <summary>Achievements are kept as soon as they are set, so there is nothing more to send.</summary>
		public static bool StoreStats()
		{
			return true;
		}

		public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
		{
			int index = leaderboards.FindIndex(b => b.name == pchLeaderboardName);
			if (index < 0)
			{
				leaderboards.Add(new Leaderboard() { name = pchLeaderboardName });
				index = leaderboards.Count - 1;
			}
			LeaderboardFindResult_t result = new LeaderboardFindResult_t();
			// Handles are index + 1, so 0 stays the invalid handle.
			result.m_hSteamLeaderboard = new SteamLeaderboard_t((ulong)index + 1);
			result.m_bLeaderboardFound = 1;
			return SteamAPI.Finish(result);
		}

		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
		{
			Leaderboard board = GetBoard(hSteamLeaderboard);
			if (board == null) return SteamAPI.Finish(null);
			int index = board.entries.FindIndex(e => e.Key == localUser);
			if (index >= 0)
			{
				// KeepBest: a higher stored score stays.
				if (board.entries[index].Value >= nScore) return SteamAPI.Finish(null);
				board.entries.RemoveAt(index);
			}
			board.entries.Add(new KeyValuePair<string, int>(localUser, nScore));
			board.entries.Sort((a, b) => b.Value.CompareTo(a.Value));
			return SteamAPI.Finish(null);
		}

		/// <summary>Host/test hook: the local user's score on a board, false if none.</summary>
		public static bool GetLocalLeaderboardScore(string pchLeaderboardName, out int score)
		{
			score = 0;
			Leaderboard board = leaderboards.Find(b => b.name == pchLeaderboardName);
			if (board == null) return false;
			int index = board.entries.FindIndex(e => e.Key == localUser);
			if (index < 0) return false;
			score = board.entries[index].Value;
			return true;
		}

		static Leaderboard GetBoard(SteamLeaderboard_t hSteamLeaderboard)
		{
			ulong index = hSteamLeaderboard.m_SteamLeaderboard;
			if (index == 0 || index > (ulong)leaderboards.Count) return null;
			return leaderboards[(int)index - 1];
		}
	}
}
