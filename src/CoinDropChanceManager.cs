using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Manages and determines the drop chances of coins.
/// </summary>

[System.Serializable]
public class CoinDropChance {

    [HideInInspector]
    public string name;

    public CoinType coinType;

    // The drop chance for this specific coin.
    public float dropChance;

}

public class DropChanceManager : ScriptableObject {

    protected static DropChanceManager _instance;

    public List<CoinDropChance> coins;

    public List<float> percentages;

    public static DropChanceManager instance {
        get {
            if (_instance == null) {
                _instance = Resources.Load("DropChanceManager") as DropChanceManager;
            }
            return _instance;
        }
    }

    /// <summary>
    /// Returns a valid CoinType, this is determined by the drop chances of each coin
    /// in the CoinDropChance-list.
    /// </summary>
    public CoinType GetRandomCoinType() {
        CoinType ret = PickCoinType();

        Debug.Log("Returning CoinType: " + ret);
        return ret;
    }

    /// <summary>
    /// Returns the appropriate coinType, depending on the current
    /// percentages list.
    /// </summary>
    private CoinType PickCoinType() {

        // The draw runs from 0 to 100 because percentages is kept normalised to sum to 100 by
        // CalculateDropChances.
        float randomNumber = Random.Range(0f, 100f);
        CoinType ret = CoinType.Normal;
        float lowerBound = 0;
            
        // Cumulative walk: with percentages 70, 20, 10, a draw of 85 passes 70 and stops at 90,
        // picking the second coin. If no bound is reached, Normal is returned.
        for(int i = 0; i < percentages.Count; i++) {
            lowerBound += percentages[i];
            if (randomNumber < lowerBound) {
                // Indexes coins by the position in percentages, so both lists must stay the same
                // length and order; rerun Recalculate after editing coins.
                ret = coins[i].coinType;
                break;
            }
        }

        return ret;
    }

    [ContextMenu("Recalculate")]
    public void CalculateDropChances() {
        Debug.Log("Calculating drop chances...");

        float totalDropChances = 0f;

        for (int i = 0; i < coins.Count; i++) {
            totalDropChances += coins[i].dropChance;
        }

        percentages = new List<float>();

        for (int i = 0; i < coins.Count; i++) {
            percentages.Add((coins[i].dropChance / totalDropChances) * 100f);
            // The name shown in the inspector is rebuilt here so each entry lists its resulting
            // percentage.
            coins[i].name = coins[i].coinType.ToString() + "   (" + percentages[i].ToString("0.00") + "%)";
        }
    }

}
