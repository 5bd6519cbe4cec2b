/*
 * Saves and restores the game scene. On start it reads a SaveData and, if one exists, rebuilds the
 * saved coins and then the prizes, spawning one object per frame, before applying player, dozer,
 * reward and tooltip data; if none exists it calls CollectionsManager.NoPlayerDataFound. SaveAll
 * collects the live Coin and Prize objects and passes them, with the other managers' data, to
 * SaveLoadManager. Saves run when the app pauses and when a shop purchase completes, but both are
 * skipped while the loading flag is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Persistence : MonoBehaviour {

    public static Persistence instance;

    /// <summary>
    /// Starting with an empty delegate lets the event be raised even when nothing has subscribed.
    /// </summary>
    public static event EventHandler FinishedLoadingPlayerData = delegate { };
    public static event EventHandler CouldNotLoadPlayerData = delegate { };

    [Header("Dozer")]
    public Dozer dozer;

    [Header("Coins")]
    public Coin[] coinsToSave;
    public Coin[] coinPrefabs;

    [Header("Prize")]
    public Prize[] prizesToSave;
    public Prize prizePrefab;

    [Header("Save Data")]
    public SaveData currentSaveData;

    /// <summary>
    /// True from the start to the end of LoadSaveData. Both automatic save paths check it.
    /// </summary>
    private bool loading;

    private void Awake() {

        // The first instance becomes the static instance. Any later one destroys only this
        // component, not its GameObject.
        if (instance == null) {
            instance = this;
        } else {
            Destroy(this);
        }

        //Saves the game after a purchase is completed.
        ShopManager.CompletedPurchase += SaveOnPurchase;

    }

    private void OnDestroy() {
        // Unsubscribing from the static event stops ShopManager from calling a destroyed
        // component.
        ShopManager.CompletedPurchase -= SaveOnPurchase;
    }

    private void Start() {
        LoadAll();
    }

    private void Update() {
    }

    public void SaveAll() {

        //Need to do this to make sure we save the right coins. 

        coinsToSave = FindObjectsOfType<Coin>();
        prizesToSave = FindObjectsOfType<Prize>();

        // Ignored prizes are set to null in place, so the array keeps its length and
        // SaveLoadManager receives those null slots. LoadPrizes skips null entries.
        for (int i = 0; i < prizesToSave.Length; i++) {
            if (prizesToSave[i].data.ignoreForSave) {
                prizesToSave[i] = null;
            }
        }

        CollectionsManager.instance.SaveCollections();

        dozer.data.curPos.SetVector3(dozer.transform.position);
        // The tracker is stored inside the player data, so it is copied in before saving.
        Player.instance.data.userDataTracker = UserDataTracker.instance.data;

        SaveLoadManager.SaveSaveData(coinsToSave, prizesToSave, Player.instance.data, dozer.data, RewardManager.instance.rewardData, ToolTipManager.instance.toolTipData);

        Debug.Log("Saved all.");
    }

    private void LoadAll() {
        currentSaveData = SaveLoadManager.LoadSaveData();

        if (currentSaveData != null) {
            StartCoroutine(LoadSaveData());
        } else {
            CollectionsManager.instance.NoPlayerDataFound();
        }
    }

    IEnumerator LoadSaveData() {

        loading = true;
        // The dozer is stopped while objects respawn and the saved position is applied. It starts
        // moving again only after that.
        dozer.move = false;

        // Yielding on StartCoroutine waits for all coins to finish before any prize spawns.
        yield return StartCoroutine(LoadCoins());
        yield return StartCoroutine(LoadPrizes());

        if (currentSaveData.playerData != null) {
            Player.instance.SetData(currentSaveData.playerData);
            UserDataTracker.instance.data = currentSaveData.playerData.userDataTracker;
        }

        if (currentSaveData.dozerData != null) {
            dozer.transform.position = currentSaveData.dozerData.curPos.Vector3;
        }

        dozer.move = true;

        if (currentSaveData.rewardData != null) {
            RewardManager.instance.rewardData = currentSaveData.rewardData;
        }

        if (currentSaveData.toolTipData != null) {
            ToolTipManager.instance.toolTipData = currentSaveData.toolTipData;
        }

        CollectionsManager.instance.FinishedLoading();

        loading = false;

        FinishedLoadingPlayerData(this, null);
    }

    private void OnApplicationPause(bool paused) {
        if (paused && loading == false) {
            SaveAll();
        }
    }

    public IEnumerator LoadPrizes() {

        var prizes = currentSaveData.prizes;

        for (int i = 0; i < prizes.Length; i++) {

            var data = prizes[i];

            if (data == null || data.ignoreForSave == true) {
                continue;
            }

            // prizeData is read with the same index as prizes, so the two arrays must line up
            // entry by entry.
            var newPrize = prizePrefab.Spawn(currentSaveData.prizeData[i].position.Vector3, currentSaveData.prizeData[i].rotation.Quaternion);
            // The body is made kinematic so it does not fall or push others during the
            // frame-by-frame spawning.
            newPrize.GetComponent<Rigidbody>().isKinematic = true;
            newPrize.SetPrize(currentSaveData.prizes[i].collectible, true);
            newPrize.transform.SetParent(Spawner.instance.container);
            yield return new WaitForEndOfFrame();
        }
    }

    public IEnumerator LoadCoins() {

        coinsToSave = new Coin[currentSaveData.coins.Length];

        for (int i = 0; i < currentSaveData.coins.Length; i++) {

            GameObject prefab = null;

            // The search does not stop at the first match, so the last prefab whose type matches
            // is used.
            for (int a = 0; a < coinPrefabs.Length; a++) {
                if (coinPrefabs[a].data.type == currentSaveData.coins[i].type) {
                    prefab = coinPrefabs[a].gameObject;
                }
            }

            var newCoin = prefab.Spawn(Spawner.instance.container, currentSaveData.coinData[i].position.Vector3, currentSaveData.coinData[i].rotation.Quaternion);
            newCoin.GetComponent<Rigidbody>().isKinematic = true;
            var c = newCoin.GetComponent<Coin>();

            if (c.data.type == CoinType.Normal) {
                Spawner.instance.spawnedCoins.Add(c);
            }
            c.data = currentSaveData.coins[i];
            c.doneEffect = true;

            coinsToSave[i] = c;

            yield return new WaitForEndOfFrame();
        }
    }

    private void SaveOnPurchase(object sender, EventArgs e) {
        // Same rule as OnApplicationPause: a half-rebuilt table is never written.
        if (loading == false) {
            SaveAll();
        }
    }

    [ContextMenu("Delete Save Data")]
    public void DeleteSaveData() {
        SaveLoadManager.DeleteSaveData();
        // After the file is deleted, collections are set up again from scratch.
        CollectionsManager.instance.InitCollections();
    }

}

/// <summary>
/// coins pairs with coinData, and prizes pairs with prizeData, by index.
/// </summary>
[Serializable]
public class SaveData {
    public CoinData[] coins;
    public GameObjectData[] coinData;
    public PrizeData[] prizes;
    public GameObjectData[] prizeData;
    public PlayerData playerData;
    public DozerData dozerData;
    public RewardManagerData rewardData;
    public ToolTipsShown toolTipData;
}

[Serializable]
public class GameObjectData {
    public Vector3Serialized position;
    public QuaternionSerialized rotation;
}

/// <summary>
/// Plain float fields let the serializer store the value. The Vector3 property returns a new
/// Vector3 each time it is read.
/// </summary>
[Serializable]
public struct Vector3Serialized {

    public float x;
    public float y;
    public float z;

    public void SetVector3(Vector3 v3) {
        x = v3.x;
        y = v3.y;
        z = v3.z;
    }

    public Vector3 Vector3 {
        get {
            return new Vector3(x, y, z);
        }
    }
}

[Serializable]
public struct QuaternionSerialized {

    public float x;
    public float y;
    public float z;
    public float w;

    public void SetQuaternion(Quaternion q) {
        x = q.x;
        y = q.y;
        z = q.z;
        w = q.w;
    }

    public Quaternion Quaternion {
        get {
            // The four components are passed back exactly as stored, with no normalization.
            return new Quaternion(x, y, z, w);
        }
    }
}
