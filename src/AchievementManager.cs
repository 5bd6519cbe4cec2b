/*
 * Turns gameplay events into achievement unlocks and leaderboard submissions. Awake subscribes to
 * static events on the gameplay classes. Each handler reads a running total from UserDataTracker,
 * picks the achievement for the highest threshold reached, and forwards it through
 * GameServicesManager. Destroyed items are batched by a timer in Update, coin-rain combos are
 * tracked by a coroutine, and collection tiers and royal flushes are checked against Collection
 * state and PlayerPrefs. It also listens to GameServicesManager.AchievementUnlocked so that every
 * confirmed unlock comes back here and is shown as an in-game notification.
 */
using System.Collections;
using UnityEngine;

public class AchievementManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake.
    /// </summary>
    public static AchievementManager instance;

    /*
    * Remember whenever you want to update the game services or map local things
    * to cloud things, follow this process flow:
    * 
    * 1. AchievementManager listens to events
    * 2. AchievementManager coded events calls methods
    * 3. AchievementManager methods calls GameServicesManager methods (only if gameServiceManager is not null, then continue)
    * 4. the setting of achievements is done 
    */
    private GameServicesManager gameService;

    /// <summary>
    /// Seconds of quiet after the last destroyed coin or prize before the batch is reported; every
    /// destroy restarts this countdown.
    /// </summary>
    [Header("Combo counter, the higher the less frequent Achievements update")]
    [SerializeField] private float updateInterval;

    private float coinComboTimer;
    private bool coinCollectCombo;
    private int normalCoinsCollected;
    private int specialCoinsCollected;

    /// <summary>
    /// True while a coin-rain combo window opened by CheckForCoinRainCombo is still running.
    /// </summary>
    private bool coinRainCombo;

    /// <summary>
    /// Batch state for destroyed items, filled by OnDestroyedCoin and OnDestroyedPrize and drained
    /// by Update.
    /// </summary>
    private float itemsDestroyedComboTimer;
    private bool itemsDestroyedCombo;
    private int itemsDestroyedCounter;
    
    private void Awake()
    {
        if (instance==null)
        {
            instance = this;
        }
        else
        {
            // Only this component is removed, not its GameObject.
            Destroy(this);
        }

        // These events are static and outlive this object, so each subscription here has a
        // matching removal in OnDestroy.
        CollectionTray.CollectedCoin+=OnCollectedCoin;
        CollectionTray.CollectedPrize+=OnCollectedPrize;

        Destroyer.DestroyedCoin+=OnDestroyedCoin;
        Destroyer.DestroyedPrize+=OnDestroyedPrize;

        FreeCoinsBar.CashedOut+=OnFreeCoinsCashedOut;
        ShakeMeter.ShakeActivated+=OnShakeActivated;

        BoosterManager.CoinWallActivated+=OnCoinWallActivated;
        BoosterManager.CoinRainActivated+=OnCoinRainActivated;
        
        Collection.TierCompleted+=OnTierClaimed;

        GameManager.ComboCompleted+=OnComboCompleted;

        Player.LevelUp+=OnLevelUp;

        GameServicesManager.AchievementUnlocked+=OnAchievementUnlocked;
    }

    private void Start()
    {
        // Read in Start rather than Awake because GameServicesManager assigns its instance in its
        // own Awake. If there is none, this stays null and every handler returns early, so events
        // are dropped, not queued.
        gameService = GameServicesManager.instance;
    }

    private void Update()
    {
        // Destroyed items are reported once no item has been lost for updateInterval seconds.
        if (itemsDestroyedCombo)
        {
            // Example with updateInterval 2: destroys at t=0, 1 and 1.5 each reset the timer, so
            // the batch of 3 is reported at about t=3.5.
            itemsDestroyedComboTimer -= Time.deltaTime;

            if (itemsDestroyedComboTimer <= 0)
            {
                // Flag and counter are cleared after reporting so the next destroy starts a fresh
                // batch.
                DestroyedItems(itemsDestroyedCounter);
                itemsDestroyedCombo = false;
                itemsDestroyedCounter = 0;
            }
        }
    }

    private void OnDestroy()
    {
        CollectionTray.CollectedCoin-=OnCollectedCoin;
        CollectionTray.CollectedPrize-=OnCollectedPrize;

        Destroyer.DestroyedCoin-=OnDestroyedCoin;
        Destroyer.DestroyedPrize-=OnDestroyedPrize;

        FreeCoinsBar.CashedOut-=OnFreeCoinsCashedOut;
        ShakeMeter.ShakeActivated-=OnShakeActivated;

        BoosterManager.CoinWallActivated-=OnCoinWallActivated;
        BoosterManager.CoinRainActivated-=OnCoinRainActivated;
        
        Collection.TierCompleted-=OnTierClaimed;

        GameManager.ComboCompleted-=OnComboCompleted;

        Player.LevelUp-=OnLevelUp;

        GameServicesManager.AchievementUnlocked-=OnAchievementUnlocked;
    }

    private void OnAchievementUnlocked(object sender, GameServiceAchievementArgs e)
    {
        Debug.Log("-- Achievement Unlocked --\n");
        Debug.Log("Name: " + e.name + " \nXP: " + e.xp + " \nIcon: " + e.icon.name + " \n");
        // The args come from GameServicesManager after it has fetched the achievement's name,
        // points and icon.
        UIManager.instance.ShowAchievementNotification(e);
    }

    #region Collect Achievements
    private void OnCollectedCoin(object sender, CoinEventArgs e)
    {
        Coin coin = e.coin;

        // Every collected coin goes to CoinsCollected. Any type other than Normal, including
        // CoinRain, also counts as special, so a coin-rain coin feeds three checks.
        CoinsCollected();

        if (coin.data.type != CoinType.Normal)
            SpecialCoinsCollected();

        if(coin.data.type == CoinType.CoinRain)
            StartCoroutine(CheckForCoinRainCombo());
    }

    /// <summary>
    /// The first coin-rain coin opens a window of comboTimer seconds. A second coin-rain coin
    /// inside that window unlocks the combo achievement without extending the window.
    /// </summary>
    private IEnumerator CheckForCoinRainCombo()
    {
        if (gameService == null)
            yield break;

        // Example with comboTimer 3: coins at t=0 and t=2 unlock at t=2; a coin at t=4 finds the
        // flag cleared and opens a new window.
        if(coinRainCombo)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_01");
            yield break;
        }

        // The window length is read once when it opens, so later changes to comboTimer do not
        // affect a running window.
        float comboTime = GameManager.instance.comboTimer;
        float timer = 0;

        coinRainCombo = true;
        while(timer < comboTime)
        {
            timer+=Time.deltaTime;
            yield return null;
        }
        coinRainCombo = false;
        yield return null;
    }

    private void CoinsCollected()
    {
        if (gameService == null)
            return;

        // The else-if chain sends only the highest threshold reached. With a total of 1200 only
        // ID_03 is sent, so a lower tier is only unlocked by events that arrive while the total
        // sits in its range.
        if (UserDataTracker.instance.data.CollectedCoins >= 10000)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_02");
        }
        else if (UserDataTracker.instance.data.CollectedCoins >= 1000)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_03");
        }
        else if (UserDataTracker.instance.data.CollectedCoins >= 500)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_04");
        }
        else if (UserDataTracker.instance.data.CollectedCoins >= 100)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_05");
        }

        // Unlike the achievements, the leaderboard gets the running total on every coin.
        gameService.SubmitToLeaderboard(UserDataTracker.instance.data.CollectedCoins, "YOUR_LEADERBOARD_ID_01");
    }

    private void SpecialCoinsCollected()
    {
        if (gameService == null)
            return;

        // Same highest-match pattern as CoinsCollected, with thresholds of 50, 100, 250 and 500
        // special coins.
        if (UserDataTracker.instance.data.CollectedSpecialCoins >= 500)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_06");
        }
        else if (UserDataTracker.instance.data.CollectedSpecialCoins >= 250)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_07");
        }
        else if (UserDataTracker.instance.data.CollectedSpecialCoins >= 100)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_08");
        }
        else if (UserDataTracker.instance.data.CollectedSpecialCoins >= 50)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_09");
        }
    }

    private void OnCollectedPrize(object sender, PrizeEventArgs e)
    {
        if (gameService == null)
            return;

        if (UserDataTracker.instance.data.CollectedPrizes >= 500)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_10");
        }
        else if (UserDataTracker.instance.data.CollectedPrizes >= 250)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_11");
        }
        else if (UserDataTracker.instance.data.CollectedPrizes >= 100)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_12");
        }
        else if (UserDataTracker.instance.data.CollectedPrizes >= 50)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_13");
        }

        // The prize total goes to the leaderboard on every prize, whichever threshold matched.
        gameService.SubmitToLeaderboard(UserDataTracker.instance.data.CollectedPrizes, "YOUR_LEADERBOARD_ID_02");
        
    }
    #endregion

    #region Destroyed Achievements

    private void OnDestroyedCoin(object sender, CoinEventArgs e)
    {
        // A destroyed coin and a destroyed prize feed the same counter and timer.
        itemsDestroyedCombo = true;
        itemsDestroyedComboTimer = updateInterval;
        itemsDestroyedCounter++;
    }

    private void OnDestroyedPrize(object sender, PrizeEventArgs e)
    {
        itemsDestroyedCombo = true;
        itemsDestroyedComboTimer = updateInterval;
        itemsDestroyedCounter++;
    }

    private void DestroyedItems(int amountOfItems)
    {
        if (gameService == null)
            return;

        // Checks the total from UserDataTracker with the highest-match pattern at 100, 500 and
        // 1000 items.
        if (UserDataTracker.instance.data.TotalDestroyedItems >= 1000)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_14");
        }
        else if (UserDataTracker.instance.data.TotalDestroyedItems >= 500)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_15");
        }
        else if (UserDataTracker.instance.data.TotalDestroyedItems >= 100)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_16");
        }
    }
    #endregion

    #region Misc Achievements

    private void OnFreeCoinsCashedOut(object sender, System.EventArgs e)
    {
        if (gameService == null)
            return;

        // Highest-match pattern on claimed free coins, at 100, 500, 1000 and 10000.
        if (UserDataTracker.instance.data.ClaimedFreeCoins >= 10000)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_17");
        }
        else if (UserDataTracker.instance.data.ClaimedFreeCoins >= 1000)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_18");
        }
        else if (UserDataTracker.instance.data.ClaimedFreeCoins >= 500)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_19");
        }
        else if (UserDataTracker.instance.data.ClaimedFreeCoins >= 100)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_20");
        }
    }

    private void OnShakeActivated(object sender, ShakeEventArgs e)
    {
        if (gameService == null)
            return;

        if (UserDataTracker.instance.data.TotalActivatedShakes >= 10000)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_21");
        }
        else if (UserDataTracker.instance.data.TotalActivatedShakes >= 1000)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_22");
        }
        else if (UserDataTracker.instance.data.TotalActivatedShakes >= 500)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_23");
        }
        else if (UserDataTracker.instance.data.TotalActivatedShakes >= 100)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_24");
        }
    }

    private void OnCoinWallActivated(object sender, System.EventArgs e)
    {
        if (gameService == null)
            return;

        // Coin walls and coin rains (below) share thresholds of 10, 50, 250 and 500 activations.
        if (UserDataTracker.instance.data.ActivatedCoinWalls >= 500)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_25");
        }
        else if (UserDataTracker.instance.data.ActivatedCoinWalls >= 250)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_26");
        }
        else if (UserDataTracker.instance.data.ActivatedCoinWalls >= 50)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_27");
        }
        else if (UserDataTracker.instance.data.ActivatedCoinWalls >= 10)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_28");
        }
    }

    private void OnCoinRainActivated(object sender, System.EventArgs e)
    {
        if (gameService == null)
            return;

        if (UserDataTracker.instance.data.ActivatedCoinRains >= 500)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_29");
        }
        else if (UserDataTracker.instance.data.ActivatedCoinRains >= 250)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_30");
        }
        else if (UserDataTracker.instance.data.ActivatedCoinRains >= 50)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_31");
        }
        else if (UserDataTracker.instance.data.ActivatedCoinRains >= 10)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_32");
        }
    }

    #endregion

    #region Collection Achievements

    private void OnTierClaimed(object sender, RewardEventArgs e)
    {
        if (gameService == null)
            return;

        // The sender must be the Collection whose tier was completed; its currentTier is the tier
        // just reached.
        Collection collection = sender as Collection;
        int tier = collection.currentTier;

        // Each collection unlocks its own achievement only on reaching tier 3. The four
        // royal-flush suits instead record a flag and share one achievement.
        switch (collection.AchievementID)
        {
            case CollectionAchievementID.SheriffBadge:
                if(tier == 3)
                    gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_33");
                break;

            case CollectionAchievementID.MetalNugget:
                if(tier == 3)
                    gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_34");
                break;

            case CollectionAchievementID.Boots:
                if(tier == 3)
                    gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_35");
                break;

            case CollectionAchievementID.Horseshoe:
                if(tier == 3)
                    gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_36");
                break;

            case CollectionAchievementID.Barrel:
                if(tier == 3)
                    gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_37");
                break;

            case CollectionAchievementID.Tnt:
                if(tier == 3)
                    gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_38");
                break;

            case CollectionAchievementID.CowSkull:
                if(tier == 3)
                    gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_39");
                break;

            case CollectionAchievementID.Diamond:
                if(tier == 3)
                    gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_50");
                break;

            case CollectionAchievementID.RoyalFlushSpades:
                if(tier == 3)
                {
                    // PlayerPrefs keeps these flags across sessions, so the four suits can be
                    // finished in different sessions before CheckAllRoyalFlushes succeeds.
                    PlayerPrefs.SetInt("RoyalFlushSpades", 1);
                    CheckAllRoyalFlushes();
                }
                break;

            case CollectionAchievementID.RoyalFlushHearts:
                if(tier == 3)
                {
                    PlayerPrefs.SetInt("RoyalFlushHearts", 1);
                    CheckAllRoyalFlushes();
                }
                break;

            case CollectionAchievementID.RoyalFlushDiamonds:
                if(tier == 3)
                {
                    PlayerPrefs.SetInt("RoyalFlushDiamonds", 1);
                    CheckAllRoyalFlushes();
                }
                break;

            case CollectionAchievementID.RoyalFlushClubs:
                if(tier == 3)
                {
                    PlayerPrefs.SetInt("RoyalFlushClubs", 1);
                    CheckAllRoyalFlushes();
                }
                break;
        }

        // Runs for every tier claim, whichever case matched above.
        CheckIfAllCollectionsAreOnTier(tier);
    }

    private void CheckIfAllCollectionsAreOnTier(int tier)
    {
        // Example for tier 2 with collections at tiers 2, 3 and 1: the third one returns early, so
        // nothing unlocks until it reaches 2.
        for(int i = 0; i < CollectionsManager.instance.Collections.Count; i++)
        {
            int unlockedTier = CollectionsManager.instance.Collections[i].currentTier;

            if(unlockedTier < tier)
                return;
        }

        UnlockAchievementOfTier(tier);
    }

    private void UnlockAchievementOfTier(int tier)
    {
        if (gameService == null)
            return;

        // Tier 1 maps to ID_40 and tier 2 to ID_41. Tier 3 sends nothing here, since the
        // per-collection cases already handle that tier.
        switch (tier)
        {
            case 1:
                gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_40");
                break;

            case 2:
                gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_41");
                break;

            case 3:
                break;
        }
    }
    
    private void CheckAllRoyalFlushes()
    {
        if (gameService == null)
            return;

        // GetInt returns 0 for a missing key, so a suit counts only once its flag has been set to
        // 1.
        if (PlayerPrefs.GetInt("RoyalFlushSpades", 0) == 1 && 
            PlayerPrefs.GetInt("RoyalFlushHearts", 0) == 1 && 
            PlayerPrefs.GetInt("RoyalFlushDiamonds", 0) == 1 && 
            PlayerPrefs.GetInt("RoyalFlushClubs", 0) == 1)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_42");
        }
    }

    #endregion

    #region Misc
    private void OnComboCompleted(object sender, System.EventArgs e)
    {
        if (gameService == null)
            return;

        // The combo count arrives boxed as the sender, so ComboCompleted must be raised with an
        // int as sender.
        int comboCount = (int)sender;

        // The checks are nested, so one combo can unlock several tiers: a count of 17 unlocks
        // ID_43 and ID_44.
        if(comboCount >= 10)
        {
            gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_43");

            if(comboCount >= 15)
            {
                gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_44");

                if(comboCount >= 20)
                    gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_45");
            }
        }
    }

    // Unlock achievements based on player level
    private void OnLevelUp(object sender, System.EventArgs e)
    {
        if (gameService == null)
            return;

        int playerLevel = (sender as Player).data.currentLevel;

        // Unlocks only when the level at the event equals 10, 25, 50 or 100 exactly; any other
        // level sends no achievement.
        switch(playerLevel)
        {
            case 10:
                gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_46");
                break;

            case 25:
                gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_47");
                break;

            case 50:
                gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_48");
                break;

            case 100:
                gameService.UnlockAchievement("YOUR_ACHIEVEMENT_ID_49");
                break;

            default:
                break;
        }

        // The current level goes to the leaderboard on every level-up.
        gameService.SubmitToLeaderboard(playerLevel, "YOUR_LEADERBOARD_ID_03");

    }
    #endregion
}
