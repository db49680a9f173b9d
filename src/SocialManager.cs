/*
 * Signs the player in through the Google Play Games platform and posts scores to a leaderboard.
 * The static constructor chooses the leaderboard ID by platform before first use. Init signs in
 * early, and UpdatePlayerScore posts directly once signed in, otherwise it signs in first and then
 * posts.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public static class SocialManager
{

    /// <summary>
    /// Set only by a successful sign-in callback, and never cleared afterwards.
    /// </summary>
    public static bool loginSuccessful = false;
    private static string leaderboardID;

    static SocialManager()
    {
        leaderboardID = "YOUR_GAMECENTER_LEADERBOARD_ID";
        // Android uses one leaderboard ID; every other platform uses the second.
        if (Application.platform == RuntimePlatform.Android)
        {
            leaderboardID = "YOUR_GOOGLEPLAY_LEADERBOARD_ID";
        }
        else
        {
            leaderboardID = "YOUR_GAMECENTER_LEADERBOARD_ID";
        }
    }

    public static void Init()
    {
        PlayGamesPlatform.Activate();

        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                loginSuccessful = true;
            }
            else
            {
                Debug.Log("unsuccessful");
            }
        });
    }

    public static void UpdatePlayerScore(int myScore)
    {
        // Scores are not sent when running in the macOS editor.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }
        if (loginSuccessful)
        {
            Social.ReportScore(myScore, leaderboardID, (bool success) =>
            {
                if (success)
                {
                    Debug.Log("Successfully uploaded");
                }
            });
        }
        else
        {
            // Not signed in yet: authentication is tried again, and the score is sent only if it
            // succeeds.
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    loginSuccessful = true;
                    Social.ReportScore(myScore, leaderboardID, (bool successful) =>
                    {
                        Debug.Log("Successfully uploaded");
                    });
                }
                else
                {
                    Debug.Log("unsuccessful");
                }
            });
        }
    }
}
