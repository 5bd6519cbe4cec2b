/*
 * Runs the main menu's intro and forwards menu buttons. Awake caps the frame rate at 60. Start
 * logs the screen to analytics and runs a coroutine that shows the upsell loading panel after 0.25
 * s, hides it after timeToShowUpsellLoading seconds, and shows the menu 0.5 s later. All showing
 * and hiding is done by setting animator bools.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuManager : MonoBehaviour
{
    public Animator mainMenuAnimator;
    public Animator upsellAnimator;
    public float timeToShowUpsellLoading;

    [Header("GameServices")]
    public Image signInImage;
    public Image achievementsImage;
    public Image leaderboardsImage;

    [Header("Google")]
    public Sprite gpgsSignedInSprite;
    public Sprite gpgsSignedOutSprite;
    public Sprite gpgsAchievementSprite;
    public Sprite gpgsLeaderboardSprite;

    [Header("Apple")]
    public Sprite gcSprite;

    private void Awake()
    {
        Application.targetFrameRate = 60;
    }

    // Start is called before the first frame update
    void Start()
    {
        GoogleAnalyticsV4.instance.LogScreen("MainMenu");

        StartCoroutine(ShowUpsellLoadingRoutine());
    }

    public void LoadGame()
    {
        // SceneLoader ignores this call while a load is already running.
        SceneLoader.instance.LoadGameScene();
    }

    public void ShowMainMenu()
    {
        mainMenuAnimator.SetBool("ShowMainMenu", true);
    }

    private IEnumerator ShowUpsellLoadingRoutine()
    {
        yield return new WaitForSeconds(0.25f);
        ShowUpsellLoading();
        // For example, with a value of 2 the menu is shown 2.75 s after Start.
        yield return new WaitForSeconds(timeToShowUpsellLoading);
        HideUpsellLoading();
        yield return new WaitForSeconds(0.5f);
        ShowMainMenu();
    }

    public void ShowUpsellLoading()
    {
        upsellAnimator.SetBool("ShowUpsellLoading", true);
    }

    public void HideUpsellLoading()
    {
        upsellAnimator.SetBool("ShowUpsellLoading", false);
    }

    public void ShowUpsell()
    {
        upsellAnimator.SetBool("ShowUpsell", true);
    }

    public void HideUpsell()
    {
        upsellAnimator.SetBool("ShowUpsell", false);
    }
}
