/*
 * Builds the two menu scenes out of bare objects. MainMenu makes the menu manager with its
 * animators and buttons, plus the upsell pair that Iphone lowers. LoadingScreen makes a kinematic
 * chip to rotate, a background and a loading label.
 */
using UnityEngine;
using UnityEngine.UI;

// The MainMenu and LoadingScreen scenes, as their builders make them.
public static class MenuScenes
{
    /// <summary>
    /// Unlike Prefabs.Add, this always makes a scene object, never a prefab, and keeps world
    /// position when parenting; every object here starts at the origin anyway.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    public static void MainMenu()
    {
        // The canvas object gets no Canvas component here, only the Iphone added below.
        var canvas = new GameObject("MainMenuCanvas").transform;
        var menu = Add<MainMenuManager>("MainMenuManager");
        menu.mainMenuAnimator = Add<Animator>("MainMenu", canvas);
        menu.upsellAnimator = Add<Animator>("UpsellLoading", canvas);
        menu.timeToShowUpsellLoading = 2f;
        menu.signInImage = Add<Image>("SignInButton", menu.mainMenuAnimator.transform);
        menu.achievementsImage = Add<Image>("AchievementsButton", menu.mainMenuAnimator.transform);
        menu.leaderboardsImage = Add<Image>("LeaderboardsButton", menu.mainMenuAnimator.transform);
        Add<Text>("PlayButtonText", menu.mainMenuAnimator.transform).text = "PLAY";

        var upsell = Add<UpsellButtonCorrection>("UpsellButtons", menu.mainMenuAnimator.transform);
        upsell.correctedButtons.Add(new Info { item = Add<RectTransform>("UpsellSingleplayer", upsell.transform), dir = Info.direction.min });
        upsell.correctedButtons.Add(new Info { item = Add<RectTransform>("UpsellMultiplayer", upsell.transform), dir = Info.direction.plus });

        var phone = canvas.gameObject.AddComponent<Iphone>();
        // Both upsell buttons go into the single phone entry, lowered by 60.
        phone.phones.Add(new PhoneVariables { lowerBy = 60, lowerItems = { upsell.correctedButtons[0].item, upsell.correctedButtons[1].item } });
    }

    public static void LoadingScreen()
    {
        var screen = Add<LoadingScreen>("LoadingScreen");
        // Kinematic with gravity off, so physics leaves the chip in place.
        screen.objectToRotate = Add<Rigidbody>("LoadingChip", screen.transform);
        screen.objectToRotate.useGravity = false;
        screen.objectToRotate.isKinematic = true;
        screen.backgroundImage = Add<Image>("Background", screen.transform);
        screen.loadingText = Add<Text>("LoadingText", screen.transform);
        screen.loadingText.text = "LOADING...";
        screen.yRotation = 1f;
        screen.zRotation = 0.25f;
        screen.speed = 180f;
    }
}
