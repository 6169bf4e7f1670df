/*
 * Wraps Unity's Social API for leaderboards: showing the leaderboard UI, submitting a score and
 * loading scores, each skipped unless SocialManager reports successful authentication. Results
 * arrive only through callbacks, which here just log them.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LeaderboardManager : MonoBehaviour
{
    public void ShowLeaderBoard()
    {
        if (!SocialManager.Instance.AutenticationSuccess)
        {
            return;
        }

        Social.ShowLeaderboardUI();
    }

    public void ReportScore(long score, string leaderboardID)
    {
        if (!SocialManager.Instance.AutenticationSuccess)
        {
            return;
        }

        Debug.Log("Reporting score " + score + " on leaderboard " + leaderboardID);

        // The callback runs when the platform answers, after ReportScore has returned; score is
        // captured so it can still be logged then.
        Social.ReportScore(score, leaderboardID, (bool success) =>
        {
            if (success)
            {
                Debug.Log("Reported score successfully");
            }
            else
            {
                Debug.Log("Failed to report score");
            }
            Debug.Log(success ? "Reported score successfully" : "Failed to report score");
            Debug.Log("New Score:" + score);
        });
    }

    public void GetScore(string leaderboardID)
    {
        if (!SocialManager.Instance.AutenticationSuccess)
        {
            return;
        }

        // Entries are joined into one string so the whole list appears as a single log message.
        Social.LoadScores(leaderboardID, scores =>
        {
            if (scores.Length > 0)
            {
                Debug.Log("Got " + scores.Length + " scores");
                string myScores = "Leaderboard:\n";
                foreach (IScore score in scores)
                {
                    myScores += "\t" + score.userID + " " + score.formattedValue + " " + score.date + "\n";
                }
                Debug.Log(myScores);
            }
            else
            {
                Debug.Log("No scores loaded");
            }

        });
    }
}
