// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): the local user
// signs in at once; reported scores are kept (best per board) and leaderboard showings counted.
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(System.Action<bool> callback);
	}

	internal class LocalUser : ILocalUser
	{
		public bool authenticated { get; private set; }

		public void Authenticate(System.Action<bool> callback)
		{
			authenticated = true;
			if (callback != null) callback(true);
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		public static int leaderboardShown;
		static readonly SocialPlatforms.LocalUser user = new SocialPlatforms.LocalUser();

		public static SocialPlatforms.ILocalUser localUser { get { return user; } }

		public static void ReportScore(long score, string board, System.Action<bool> callback)
		{
			bool ok = user.authenticated;
			long best;
			if (ok && (!scores.TryGetValue(board, out best) || score > best)) scores[board] = score;
			if (callback != null) callback(ok);
		}

		public static void ShowLeaderboardUI()
		{
			leaderboardShown++;
			Debug.Log("Social: leaderboard shown");
		}
	}
}
