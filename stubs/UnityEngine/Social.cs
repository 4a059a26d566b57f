// Stand-in for Unity's Social API and the Game Center leaderboard: a plain stand-in for a sign-in
// and leaderboard service. Sign-in succeeds; the highest score reported to each board is kept.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        internal static Dictionary<string, long> reported = new Dictionary<string, long>();
        public static LocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!reported.TryGetValue(board, out long best) || score > best) reported[board] = score;
            Engine.Print($"leaderboard {board}: reported {score}");
            callback?.Invoke(true);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public enum TimeScope { Today, Week, AllTime }

    public class LocalUser
    {
        public void Authenticate(Action<bool> callback) => callback?.Invoke(true);
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public static class GameCenterPlatform
    {
        public static void ShowLeaderboardUI(string board, TimeScope scope) =>
            Engine.Print($"leaderboard {board} ({scope}): best {(Social.reported.TryGetValue(board, out long s) ? s : 0)}");
    }
}
