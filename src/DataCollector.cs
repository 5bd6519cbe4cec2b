/*
 * Counts coin activity during play and keeps the totals as JSON between sessions. It subscribes to
 * spawner, collection-tray and destroyer events. Drops are counted only when onlyCollectData is
 * set; collections and destructions are counted only when active is set. With loadPrevious the
 * counters start from the stored file, and they are written back when the application quits.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Plain counters serialized with JsonUtility, which uses the field names as JSON keys, so renaming
/// a field loses its stored value on the next load.
/// </summary>
[System.Serializable]
public class PlayData
{
    public int droppedCoins;
    public int collectedCoins;
    public int destroyedCoins;

    [Header("Coins collected:")]
    public int normalCoins;
    public int alternateCurrencyCoins;
    public int bigCoins;
    public int bigCoinDropper;
    public int coinWallCoins;
    public int coinRainCoins;
    public int highValueCoins;
    public int highValueCoinDropperCoins;
    public int prizeDropCoins;
    public int xpCoins;
}

public class DataCollector : MonoBehaviour {

    public bool active;
    public bool onlyCollectData;
    public bool loadPrevious;

    public PlayData playData;

    public float dropInterval;
    private float timer;

    public string timeElapsed;
    private System.TimeSpan timeSpanElapsed;

    public float speed;

    private void Awake()
    {
        CollectionTray.CollectedCoin += OnCoinCollected;
        Destroyer.DestroyedCoin += OnCoinDestroyed;
        Spawner.DroppedCoin += OnCoinDropped;

        if(loadPrevious)
        {
            // A stored file that loads replaces the inspector values.
            playData = LoadPlayData();
        }

        timer = dropInterval;
    }

    private void OnDestroy()
    {
        CollectionTray.CollectedCoin -= OnCoinCollected;
        Destroyer.DestroyedCoin -= OnCoinDestroyed;
        Spawner.DroppedCoin -= OnCoinDropped;
    }

    private void Update()
    {
        if (active)
        {
        }
        else
        {
            // While data collection is off, any changed time scale is put back to 1 every frame.
            if(Time.timeScale != 1)
            {
                Time.timeScale = 1;
            }
        }
    }

    private void OnApplicationQuit()
    {
        SavePlayData();
    }

    private void SpawnCoin()
    {
        Spawner.instance.SpawnCoinsAtRandomPositionWithStandardRotation(1, 1.5f, 4f);
    }

    private void OnCoinDropped(object sender, System.EventArgs e)
    {
        if(onlyCollectData)
        {
            playData.droppedCoins++;
        }
    }

    private void SavePlayData()
    {
        // Writes to Resources under the project's data folder, the same place LoadPlayData reads
        // through Resources.Load. Deleting first and then using FileMode.Create leaves only the
        // new JSON.
        string filePath = Application.dataPath + "/Resources/PlayData.bytes";

        if(File.Exists(filePath))
        {
            File.Delete(filePath);
        }

        FileStream f = new FileStream(filePath, FileMode.Create);
        StreamWriter writer = new StreamWriter(f);

        writer.Write(JsonUtility.ToJson(playData));
        writer.Close();
    }

    private PlayData LoadPlayData()
    {
        try
        {
            // Resources.Load takes paths without an extension, so this first call is the one
            // expected to find PlayData.bytes. If both calls return null, reading the text throws
            // and the catch handles it.
            TextAsset bindata = Resources.Load<TextAsset>("PlayData");
            if (bindata == null)
            {
                bindata = Resources.Load<TextAsset>("PlayData.bytes");
            }
            return JsonUtility.FromJson<PlayData>(bindata.text);
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
            Debug.LogWarning("File not found ( PlayData.bytes )");
            // A missing file keeps the current playData, so counting goes on from it.
            return playData;
        }
    }

    /// <summary>
    /// Listed in the component's inspector context menu, for clearing the stored counts by hand.
    /// </summary>
    [ContextMenu("Delete Play Data")]
    private void DeleteDataCollection()
    {
        string filePath = Application.dataPath + "/Resources/PlayData.bytes";

        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
    }

    private void OnCoinCollected(object sender, CoinEventArgs e)
    {
        if (active)
        {
            switch (e.coin.data.type)
            {
                case CoinType.Normal:
                    playData.normalCoins++;
                    break;
                case CoinType.Big:
                    playData.bigCoins++;
                    break;
                case CoinType.BigCoinDropper:
                    playData.bigCoinDropper++;
                    break;
                case CoinType.CoinRain:
                    playData.coinRainCoins++;
                    break;
                case CoinType.PrizeDrop:
                    playData.prizeDropCoins++;
                    break;
                case CoinType.XP:
                    playData.xpCoins++;
                    break;
                case CoinType.AlternateCurrency:
                    playData.alternateCurrencyCoins++;
                    break;
                case CoinType.HighValueCoinDropper:
                    playData.highValueCoinDropperCoins++;
                    break;
                case CoinType.HighValue:
                    playData.highValueCoins++;
                    break;
                case CoinType.CoinWallActivator:
                    playData.coinWallCoins++;
                    break;
            }
            // Counts every collected coin, including coins of types with no case above.
            playData.collectedCoins++;
        }
    }

    private void OnCoinDestroyed(object sender, System.EventArgs e)
    {
        if (active)
        {
            playData.destroyedCoins++;
        }
    }
}
