/*
 * Posts a score to one fixed leaderboard and opens the leaderboard screen through Unity's Social
 * API; a post's outcome is only logged.
 */
using UnityEngine;

namespace GarnoNo
{
    /// <summary>
    /// Leaderboard access through the platform's social API.
    /// </summary>
    public class GameCenterManager : MonoSingleton<GameCenterManager>
    {
        public void PostScoreOnLeaderBoard(int score)
        {
            Social.ReportScore(score, GPGSIds.leaderboard_press_inc_leaders, success => Debug.Log("Leaderboard score posted: " + success));
        }

        public void ShowLeaderboard()
        {
            Social.ShowLeaderboardUI();
        }
    }
}
