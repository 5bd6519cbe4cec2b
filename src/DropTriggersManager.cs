/*
 * Turns gameplay events into periodic drops. DropTriggerData keeps separate counters for
 * collected, destroyed and spawned coins, and each counter's setter raises a static event and
 * resets to zero once the count exceeds its trigger amount. DropTriggersManager subscribes in
 * Awake to coin, combo and spawner events to feed these counters, and it answers the trigger
 * events by asking Spawner to morph a coin into a special coin or to spawn a prize. Reward and
 * load events rescale the collect and destroy thresholds from base values that Awake records.
 */
using System;
using UnityEngine;

[System.Serializable]
public class DropTriggerData {

    /// <summary>
    /// The events are static and raised with a null sender and null args, so every subscribed
    /// manager reacts to them.
    /// </summary>
    public static event EventHandler CollectedDropTrigger = delegate { };
    public static event EventHandler DestroyedDropTrigger = delegate { };
    public static event EventHandler SpawnedDropTrigger = delegate { };

    public int collectTriggerAmount = 70;
    public int destroyTriggerAmount = 70;
    public int spawnTriggerAmount = 70;

    /// <summary>
    /// Awake copies only the collect and destroy thresholds here, and rescaling always starts from
    /// these bases, so repeated increases don't compound.
    /// </summary>
    internal int baseCollectTriggerAmount;
    internal int baseDestroyTriggerAmount;
    internal int baseSpawnedTriggerAmount;

    int collectedCounter;
    int destroyedCounter;
    int spawnedCounter;

    public int CounterCollected {
        get {
            return collectedCounter;
        }
        set {
            collectedCounter = value;
            // The comparison is strict and any excess is dropped: at threshold 70, a count of 69
            // plus 5 gives 74, which fires the event and restarts at 0.
            if(collectedCounter > collectTriggerAmount) {
                collectedCounter = 0;
                CollectedDropTrigger(null, null);
            }
        }
    }

    public int CounterDestroyed {
        get {
            return destroyedCounter;
        }
        set {
            destroyedCounter = value;
            // Same rule as the collect counter: fires once the count is above the threshold, then
            // resets to 0.
            if(destroyedCounter > destroyTriggerAmount) {
                destroyedCounter = 0;
                DestroyedDropTrigger(null, null);
            }
        }
    }

    public int CounterSpawned {
        get {
            return spawnedCounter;
        }
        set {
            spawnedCounter = value;
            if(spawnedCounter > spawnTriggerAmount) {
                spawnedCounter = 0;
                SpawnedDropTrigger(null, null);
            }
        }
    }
}

public class DropTriggersManager : MonoBehaviour {
    [SerializeField]
    DropTriggerData data;

    void Awake() {
        CollectionTray.CollectedCoin += OnCollectedCoin;
        Destroyer.DestroyedCoin += OnDestroyedCoin;

        DropTriggerData.CollectedDropTrigger += OnCollectedDropTrigger;
        DropTriggerData.DestroyedDropTrigger += OnDestroyedDropTrigger;
        DropTriggerData.SpawnedDropTrigger += OnSpawnedDropTrigger;

        GameManager.ComboCompleted += OnComboCompleted;
        Spawner.DroppedCoin += OnSpawnedCoin;
        RewardManager.IncreasedPrizeDrop += OnPrizeDropIncreased;
        RewardManager.IncreasedSpecialCoinsDrop += OnSpecialCoinsDropIncreased;
        Persistence.FinishedLoadingPlayerData += OnPrizeDropIncreased;
        Persistence.FinishedLoadingPlayerData += OnSpecialCoinsDropIncreased;

        data.baseCollectTriggerAmount = data.collectTriggerAmount;
        data.baseDestroyTriggerAmount = data.destroyTriggerAmount;
    }

    void OnDestroy() {
        CollectionTray.CollectedCoin -= OnCollectedCoin;
        Destroyer.DestroyedCoin -= OnDestroyedCoin;

        DropTriggerData.CollectedDropTrigger -= OnCollectedDropTrigger;
        DropTriggerData.DestroyedDropTrigger -= OnDestroyedDropTrigger;
        DropTriggerData.SpawnedDropTrigger -= OnSpawnedDropTrigger;

        Spawner.DroppedCoin -= OnSpawnedCoin;
        GameManager.ComboCompleted -= OnComboCompleted;

        RewardManager.IncreasedPrizeDrop -= OnPrizeDropIncreased;
        RewardManager.IncreasedSpecialCoinsDrop -= OnSpecialCoinsDropIncreased;
        Persistence.FinishedLoadingPlayerData -= OnPrizeDropIncreased;
        Persistence.FinishedLoadingPlayerData -= OnSpecialCoinsDropIncreased;
    }

    void OnCollectedCoin(object sender, CoinEventArgs e) {
        Coin coin = e.coin;
        // A Normal coin adds 1 and a HighValue coin adds 2; coins of any other type add nothing.
        if (coin.data.type == CoinType.Normal) {
            IncreaseCollectedCounter(1);
        }
        else if (coin.data.type == CoinType.HighValue) {
            IncreaseCollectedCounter(2);
        }
    }

    void OnDestroyedCoin(object sender, CoinEventArgs e) {
        Coin coin = e.coin;
        if(coin.data.type == CoinType.Normal) {
            IncreaseDestroyedCounter(1);
        }
        else {
            // Every coin type other than Normal counts 2 toward destruction.
            IncreaseDestroyedCounter(2);
        }
    }

    void OnSpawnedCoin(object sender, EventArgs e) {
        IncreaseSpawnedCounter(1);
    }

    void OnComboCompleted(object sender, EventArgs e) {
        // The combo count comes in as the sender, so the cast throws unless the sender is a boxed
        // int.
        int comboCount = (int) sender;
        IncreaseCollectedCounter(comboCount);
    }

    internal void IncreaseCollectedCounter(int amount) {
        data.CounterCollected += amount;
    }

    internal void IncreaseDestroyedCounter(int amount) {
        data.CounterDestroyed += amount;
    }

    internal void IncreaseSpawnedCounter(int amount) {
        data.CounterSpawned += amount;
    }

    void OnCollectedDropTrigger(object sender, EventArgs e) {
        // The collect trigger and the spawn trigger both morph a random coin into a special coin.
        Spawner.instance.MorphRandomCoinToSpecialCoin();
    }

    void OnDestroyedDropTrigger(object sender, EventArgs e) {
        Spawner.instance.SpawnPrizesAtRandomPosition(1, 3f);
    }

    void OnSpawnedDropTrigger(object sender, EventArgs e) {
        Spawner.instance.MorphRandomCoinToSpecialCoin();
    }

    void OnPrizeDropIncreased(object sender, EventArgs e) {
        // Rescaled from the base each time, and also when player data finishes loading: base 70 at
        // 0.8 gives 56, so fewer destroyed coins are needed per prize.
        data.destroyTriggerAmount = Mathf.RoundToInt(data.baseDestroyTriggerAmount * RewardManager.instance.rewardData.fasterPrizeDropPercentage);
    }

    void OnSpecialCoinsDropIncreased(object sender, EventArgs e) {
        // Scales the collect threshold the same way; a factor above 1 raises the threshold.
        data.collectTriggerAmount = Mathf.RoundToInt(data.baseCollectTriggerAmount * RewardManager.instance.rewardData.fasterSpecialCoinDropPercentage);
    }

}
