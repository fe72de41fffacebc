// Stand-in for Play Games (sign-in and game services, not reachable here) behind Unity's Social
// API: once activated, every achievement and score report is printed, kept and answered with success.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>
        /// This field is null until Activate in this stub, so a report made before activation
        /// throws NullReferenceException; in Unity, Social.Active falls back to a local platform.
        /// </summary>
        public static ISocialPlatform Active;
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();
        public readonly List<string> reports = new List<string>();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) => Report(achievementID + " " + progress, callback);
        public void ReportScore(long score, string board, Action<bool> callback) => Report(board + " " + score, callback);
        void Report(string report, Action<bool> callback)
        {
            reports.Add(report);
            Console.WriteLine("[PlayGames] " + report);
            callback(true);
        }
    }
}
