/*
 * Builds the objects kept across scene loads. Each one is made by Root, which marks it
 * DontDestroyOnLoad, and carries one manager with its settings. GameHost.Start runs Build once,
 * before the main menu loads.
 */
using UnityEngine;
using UnityEngine.EventSystems;

// The objects that live across scenes (Unity keeps them with DontDestroyOnLoad).
public static class PersistentScene
{
    /// <summary>
    /// One SoundEffect is made per name, in this order; ChipHit is also the sound the board's hit
    /// particles name.
    /// </summary>
    public static readonly string[] Clips = { "CoinCollect", "CoinWallActivated", "CoinRainActivated", "MessageShow", "PrizeCollect", "PrizeDrop", "RockHit", "Shake", "ChipHit" };

    static GameObject Root(string name)
    {
        var go = new GameObject(name);
        // Only root objects can be kept this way; the sound effects below survive as children of
        // SoundManager.
        Object.DontDestroyOnLoad(go);
        return go;
    }

    public static void Build()
    {
        Root("SceneLoader").AddComponent<SceneLoader>().fakeWaitForSeconds = 1f;
        var services = Root("GameServicesManager").AddComponent<GameServicesManager>();
        services.sceneToCheckAutoSignIn = "MainMenu";
        services.waitForAutoSignInCheck = 0.5f;
        Root("GoogleAnalyticsV4").AddComponent<GoogleAnalyticsV4>();
        Root("GameSettings").AddComponent<GameSettings>();
        var share = Root("ShareManager").AddComponent<ShareManager>();
        share.storeLinkAndroid = "https://play.google.com/store/apps/details?id=com.coinpusher";
        share.shareHeader = "Coin Pusher";
        share.shareMessage = "Come and push some coins with me!";
        share.rateLinkAndroid = "market://details?id=com.coinpusher";
        share.facebookUrl = "https://www.facebook.com/coinpusher";
        share.gop2LinkAndroid = "market://details?id=com.coinpusher2";
        share.gop3LinkAndroid = "market://details?id=com.coinpusher3";
        var sound = Root("SoundManager").AddComponent<SoundManager>();
        sound.soundEffects = System.Array.ConvertAll(Clips, clip =>
        {
            var effect = new GameObject(clip).AddComponent<SoundEffect>();
            effect.transform.SetParent(sound.transform);
            // Each clip is a blank AudioClip that carries only its name.
            effect.GetComponent<AudioSource>().clip = new AudioClip { name = clip };
            return effect;
        });
        // A single EventSystem kept here serves every loaded scene.
        Root("EventSystem").AddComponent<EventSystem>();
    }
}
