/*
 * Connects game code to the Google Play Games wrapper GPGSManager, running as a single instance
 * that survives scene loads. On each scene load it polls for GPGSManager.instance until found,
 * then runs the wrapper's auto sign-in check. Sign-in, leaderboard and achievement calls are
 * forwarded to that wrapper after rejecting empty IDs. On an unlock success it fetches the
 * achievement's name, points and icon from the platform and raises AchievementUnlocked, which
 * AchievementManager turns into a notification.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

[RequireComponent(typeof(GPGSManager),typeof(GameCenterManager))]
public class GameServicesManager : MonoBehaviour
{
    public static GameServicesManager instance;

    [Header("Check auto sign in on this scene")]
    public string sceneToCheckAutoSignIn;
    public float waitForAutoSignInCheck;

    public bool signedIn;
    internal GPGSManager _gameService;

    /// <summary>
    /// The empty delegates let these events be raised even when nothing has subscribed.
    /// </summary>
    public static event EventHandler<GameServiceAchievementArgs> AchievementUnlocked = delegate {};
    public static event EventHandler GPGSSignedIn = delegate {};
    public static event EventHandler GPGSSignedOut = delegate {};
    public static event EventHandler GCSignedIn = delegate {};

    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            // A duplicate destroys its whole GameObject and returns before subscribing, so only
            // the surviving instance listens.
            Destroy(this.gameObject);
            return;
        }

        // Sign-in state mirrors the wrapper's events and is passed on with this manager as the
        // sender.
        GPGSManager.SignedIn+= (sender,e) => 
        {
            signedIn = true;
            GPGSSignedIn(this, null);
        };

        GPGSManager.SignedOut+= (sender,e) =>
        {
            signedIn = false;
            GPGSSignedOut(this, null);
        };

        // Each scene load starts a search if the wrapper has not been found yet.
        SceneManager.sceneLoaded+= (scene,mode) =>
        {
            if(_gameService == null)
                StartCoroutine(FindGameService());
        };
    }

    private void Start()
    {
        // The scene name comparison ignores case.
        if (SceneManager.GetActiveScene().name.ToLower() == sceneToCheckAutoSignIn.ToLower())
            StartCoroutine(CheckForAutoSignIn());
    }

    public void ToggleSignInOut()
    {
        // These forwarding methods need _gameService, which is set only once FindGameService has
        // found the wrapper.
        _gameService.ToggleSignInOut();
    }

    public void SignIn()
    {
        _gameService.SignIn();
    }

    public void SignOut()
    {
        _gameService.SignOut();
    }

    public void ShowLeaderboard()
    {
        _gameService.ShowLeaderboard();
    }

    public void SubmitToLeaderboard(int score, string leaderboard)
    {
        if (leaderboard == string.Empty)
        {
            Debug.LogError("[GameServiceManager] Invalid Leaderboard ID");
            return;
        }
        _gameService.SubmitToLeaderboard(score, leaderboard);
    }

    public IEnumerator CheckForAutoSignIn()
    {
        yield return new WaitForSeconds(waitForAutoSignInCheck);
        // FindGameService runs the plugin's auto sign-in check once the manager is found.
        yield return FindGameService();
    }

    public IEnumerator FindGameService()
    {
        Debug.Log("finding game service");
        // Polls once per frame until GPGSManager.instance is set.
        while(_gameService == null)
        {
            _gameService = GPGSManager.instance;
            yield return null;
        }
        _gameService.CheckForAutoSignIn();
    }

    public void ShowAchievements()
    {
        _gameService.ShowAchievements();
    }

    public void UnlockAchievement(string id)
    {
        if (id == string.Empty)
        {
            Debug.LogError("[GameServiceManager] Invalid Achievement ID");
            return;
        }
        _gameService.UnlockAchievement(id);
    }

    public void IncrementAchievement(string id, int steps)
    {
        if (id == string.Empty)
        {
            Debug.LogError("[GameServiceManager] Invalid Achievement ID");
            return;
        }
        _gameService.IncrementAchievement(id, steps);
    }

    internal void AchievementUnlockSuccess(string id)
    {
        Debug.Log("AchievementUnlockSuccess");
        StartCoroutine(GetUnlockedAchievementData(id));
    }

    // Getting all achievement data here because we have to do it from GameServicesManager.
    private IEnumerator GetUnlockedAchievementData(string id)
    {
        Debug.Log("GetUnlockedAchievementData");
        string name = string.Empty;
        ulong xp = 0;
        Texture2D icon = null;

        GooglePlayGames.BasicApi.Achievement achievement = GooglePlayGames.PlayGamesPlatform.Instance.GetAchievement(id);
        name = achievement.Name;
        xp = achievement.Points;

        // Waits for the icon download to finish before reading its texture and disposing the
        // request.
        WWW www = new WWW(achievement.UnlockedImageUrl);
        yield return www;
        icon = www.texture;
        www.Dispose();
        // The event is raised with a null sender.
        AchievementUnlocked(null, new GameServiceAchievementArgs(name, xp, icon));
        yield return null;
    }
}
