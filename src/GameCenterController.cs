using UnityEngine;

/// <summary>
/// Leaderboards through UnityEngine.Social: one board per stage, the score being the level cleared.
/// </summary>
public class GameCenterController
{
    public static GameCenterController current = new GameCenterController();

    public void init()
    {
        Social.localUser.Authenticate(success => Debug.Log("GameCenterController=> authenticated: " + success));
    }

    public static bool isValid()
    {
        return Social.localUser.authenticated;
    }

    public void reportStageLevel(int stageId, int level)
    {
        Social.ReportScore(level, "stage_" + stageId, success => Debug.Log("GameCenterController=> reported: " + success));
    }

    public void showLeaderBoard()
    {
        Social.ShowLeaderboardUI();
    }
}
