/*
 * Stores coin and prize state, plus player, dozer, reward and tooltip data, in one SaveData object
 * graph written with BinaryFormatter, either as the editor's start setup inside Resources or as
 * the player's save in the persistent data path. Saving first copies each object's current world
 * position and rotation into its gameObjectData, then puts references into arrays indexed like the
 * input. Loading prefers the player save and falls back to the StartSetUp resource when that file
 * is missing or unreadable. The fallback itself returns null if the resource can't be read.
 */
using UnityEngine;

using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public static class SaveLoadManager {
    //Save the level data we generated in the editor, these are the ones used for StartSetUp!
    public static void SaveStartSetUp(Coin[] coins, Prize[] prizes)
    {
        BinaryFormatter bf = new BinaryFormatter();
        // Application.dataPath is the project's Assets folder in the editor, so this writes the
        // asset that LoadStartSetUp later reads through Resources.Load.
        string savePath = Application.dataPath + "/Resources/LevelData/StartSetUp.bytes";
        if (File.Exists(savePath))
        {
            File.Delete(savePath);
        }
        FileStream file = new FileStream(savePath, FileMode.Create);

        SaveData saveData = new SaveData();
        SaveCoins(saveData, coins);
        SavePrizes(saveData, prizes);

        bf.Serialize(file, saveData);
        file.Close();
    }

    /// <summary>
    /// The four data objects are stored by reference, so whatever state they hold when Serialize
    /// runs is what gets written.
    /// </summary>
    public static void SaveSaveData(Coin[] coins, Prize[] prizes, PlayerData playerData, DozerData dozerData,RewardManagerData rewardData,ToolTipsShown toolTipData)
    {
        BinaryFormatter bf = new BinaryFormatter();
        string savePath = Application.persistentDataPath + "/SaveData.bytes";
        if (File.Exists(savePath))
        {
            File.Delete(savePath);
        }

        FileStream file = new FileStream(savePath, FileMode.Create);

        SaveData saveData = new SaveData();

        SaveCoins(saveData, coins);
        SavePrizes(saveData, prizes);

        saveData.playerData = playerData;
        saveData.dozerData = dozerData;
        saveData.rewardData = rewardData;
        saveData.toolTipData = toolTipData;

        bf.Serialize(file, saveData);
        file.Close();
    }

    //Save all PRIZES to savedata
    public static void SavePrizes(SaveData saveData, Prize[] prizes)
    {
        // Both arrays match the input length, so slot i always belongs to prizes[i]. Null prizes
        // leave null slots instead of shifting later entries: three prizes with a null middle give
        // [p0, null, p2].
        saveData.prizes = new PrizeData[prizes.Length];
        saveData.prizeData = new GameObjectData[prizes.Length];
        for (int i = 0; i < prizes.Length; i++)
        {
            if (prizes[i] != null)
            {
                // This refreshes the transform values before the gameObjectData reference is
                // copied, so the save holds the current pose.
                SavePrize(prizes[i]);

                saveData.prizes[i] = prizes[i].data;
                saveData.prizeData[i] = prizes[i].gameObjectData;
            }
        }
    }
    //Save all COINS to savedata
    public static void SaveCoins(SaveData saveData, Coin[] coins)
    {
        saveData.coins = new CoinData[coins.Length];
        saveData.coinData = new GameObjectData[coins.Length];
        // There is no null check here, unlike SavePrizes, so every element of coins must be
        // non-null.
        for (int i = 0; i < coins.Length; i++)
        {
            SaveCoin(coins[i]);

            saveData.coins[i] = coins[i].data;
            saveData.coinData[i] = coins[i].gameObjectData;
        }
    }

    public static void SavePrize(Prize prize)
    {
        if (prize == null)
        {
            return;
        }
        // Only world-space position and rotation are captured; scale and parenting are not stored.
        Transform t = prize.transform;

        //Save gameobject data that is relevant
        prize.gameObjectData.position.SetVector3(t.transform.position);
        prize.gameObjectData.rotation.SetQuaternion(t.transform.rotation);
    }

    public static void SaveCoin(Coin coin)
    {
        Transform t = coin.transform;

        //Save gameobject data that is relevant
        coin.gameObjectData.position.SetVector3(t.transform.position);
        coin.gameObjectData.rotation.SetQuaternion(t.transform.rotation);
    }

    public static SaveData LoadSaveData()
    {
        // The player save always wins when it exists; the start setup is used only for a first run
        // or after DeleteSaveData.
        if (File.Exists(Application.persistentDataPath + "/SaveData.bytes"))
        {
            return LoadSaveFile();
        }
        else
        {
            Debug.Log("No SaveData found, loading StartSetUpData");
            return LoadStartSetUp();
        }
    }

    //Load the save file from the persistent data path
    private static SaveData LoadSaveFile()
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Open(Application.persistentDataPath + "/SaveData.bytes", FileMode.Open);
        try
        {
            // A file holding another type fails the cast, and that failure is caught below like a
            // deserialization error.
            return (SaveData)bf.Deserialize(file);
        }
        catch(System.Exception ex)
        {
            //A corrupted or outdated save file can't be read, so the game starts from the start set up
            Debug.Log(ex);
            Debug.LogWarning("SaveData could not be read, loading StartSetUpData");
            return LoadStartSetUp();
        }
        finally
        {
            // This runs after either branch computes its return value, so the stream is closed on
            // success and on fallback.
            file.Close();
        }
    }

    private static SaveData LoadStartSetUp()
    {
        
        try
        {
            // Resources paths normally omit the extension; if that finds nothing, a name including
            // ".bytes" is tried.
            TextAsset t = Resources.Load<TextAsset>("LevelData/StartSetUp");
            if (t == null)
            {
                t = Resources.Load<TextAsset>("LevelData/StartSetUp.bytes");
            }
            
            BinaryFormatter bf = new BinaryFormatter();
            // If both loads returned null, t.bytes throws here and the catch turns that into a
            // null result.
            System.IO.Stream f = new MemoryStream(t.bytes);

            // Deserialize the start set up data and return it
            return (SaveData)bf.Deserialize(f);
        }
        catch(System.Exception ex)
        {
            //If there are any problems reading the save data
            Debug.Log(ex);
            Debug.LogWarning("File not found ( StartSetUp.bytes )");
            // This null passes through LoadSaveData unchanged, so its callers have to handle a
            // missing start setup.
            return null;
        }
        
    }

    public static void DeleteSaveData()
    {
        string savePath = Application.persistentDataPath + "/SaveData.bytes";
        if (File.Exists(savePath))
        {
            File.Delete(savePath);
        }
    }
}
