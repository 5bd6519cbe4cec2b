using System;
using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Google Play Games side of GameServicesManager: sign-in, achievements and leaderboards.
/// </summary>
public class GPGSManager : MonoBehaviour
{
    public static GPGSManager instance;

    public static event EventHandler SignedIn = delegate {};
    public static event EventHandler SignedOut = delegate {};

    // Cleared when the player signs out, so the next start does not sign in by itself.
    private const string autoSignInKey = "GPGSAutoSignIn";

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        PlayGamesPlatform.Activate();
    }

    public void ToggleSignInOut()
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
            SignOut();
        else
            SignIn();
    }

    public void SignIn()
    {
        PlayGamesPlatform.Instance.Authenticate(success =>
        {
            if (success)
            {
                PlayerPrefs.SetInt(autoSignInKey, 1);
                SignedIn(this, null);
            }
        });
    }

    public void SignOut()
    {
        PlayGamesPlatform.Instance.SignOut();
        PlayerPrefs.SetInt(autoSignInKey, 0);
        SignedOut(this, null);
    }

    public void CheckForAutoSignIn()
    {
        if (PlayerPrefs.GetInt(autoSignInKey, 1) == 1)
            SignIn();
    }

    // Showing the boards asks a signed-out player to sign in first.
    public void ShowLeaderboard()
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
        else
            SignIn();
    }

    public void ShowAchievements()
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
            PlayGamesPlatform.Instance.ShowAchievementsUI();
        else
            SignIn();
    }

    public void SubmitToLeaderboard(int score, string leaderboard)
    {
        PlayGamesPlatform.Instance.ReportScore(score, leaderboard, null);
    }

    /// <summary>
    /// Already unlocked achievements are skipped, so the pop-up shows once per achievement.
    /// </summary>
    public void UnlockAchievement(string id)
    {
        if (PlayGamesPlatform.Instance.GetAchievement(id).IsUnlocked)
            return;

        PlayGamesPlatform.Instance.UnlockAchievement(id, success =>
        {
            if (success)
                GameServicesManager.instance.AchievementUnlockSuccess(id);
        });
    }

    public void IncrementAchievement(string id, int steps)
    {
        PlayGamesPlatform.Instance.IncrementAchievement(id, steps, null);
    }
}
