// Stand-in for the Play Games plugin's platform: no sign-in or leaderboard service is reached.
// The local user's sign-in always succeeds; reported scores are kept here, board by board.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();
        readonly Dictionary<string, List<long>> boards = new Dictionary<string, List<long>>();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => this;

        public void Authenticate(Action<bool> callback) => callback(true);

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!boards.ContainsKey(board))
                boards[board] = new List<long>();
            boards[board].Add(score);
            callback(true);
        }

        public void ShowLeaderboardUI()
        {
            foreach (var board in boards)
            {
                Console.WriteLine("Leaderboard " + board.Key + ":");
                int rank = 1;
                foreach (long score in board.Value.OrderByDescending(s => s))
                    Console.WriteLine("  " + rank++ + ". " + score);
            }
        }
    }
}
