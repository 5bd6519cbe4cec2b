/*
 * Keeps a slider filled in proportion to the player's XP toward the next level. The slider's range
 * is rebuilt at Start, after player data loads and on level-up, while XP gains only move its
 * value. Handlers attach in Awake and detach in OnDestroy, so the static events never call a
 * destroyed bar.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class PlayerXPBar : MonoBehaviour
{
    Slider mySlider;

    public Text levelText;

    [Range(0f, 1f)]
    public float startPercentage;

    private float startValue;

    /// <summary>
    /// Override Methods
    /// </summary>
    #region
    void Awake()
    {
        Persistence.FinishedLoadingPlayerData += OnLoaded;
        Player.XPGained += OnXPGained;
        Player.LevelUp += OnLevelUp;
        mySlider = GetComponent<Slider>();
    }

    void OnDestroy()
    {
        Persistence.FinishedLoadingPlayerData -= OnLoaded;
        Player.XPGained -= OnXPGained;
        Player.LevelUp -= OnLevelUp;
    }

    void Start()
    {
        SetXPBar();
    }
    #endregion

    /// <summary>
    /// Projects Specific
    /// </summary>
    #region
    void SetXPBar()
    {
        mySlider.maxValue = LevelManager.instance.GetLevel(Player.instance.data.currentLevel + 1).xpRequired;
        // The slider is padded so it starts partly filled: 1000 XP required with startPercentage
        // 0.1 gives a maxValue of 1100 and a value of 100 at zero XP.
        startValue = mySlider.maxValue * startPercentage;
        mySlider.maxValue += startValue;
        mySlider.value = startValue;
        // Shows currentLevel + 1, the same level whose xpRequired sets the range.
        levelText.text = "LEVEL " + (Player.instance.data.currentLevel + 1);
        mySlider.value = startValue + Player.instance.data.currentXp;
    }
    #endregion

    /// <summary>
    /// Events
    /// </summary>

    #region
    void OnXPGained(object sender, EventArgs e)
    {
        // Only the value changes here, so the range stays fixed until the next level-up or load.
        mySlider.value = startValue + Player.instance.data.currentXp;
    }

    void OnLoaded(object sender, EventArgs e)
    {
        SetXPBar();
    }

    void OnLevelUp(object sender, EventArgs e)
    {
        SetXPBar();
    }
    #endregion
}
