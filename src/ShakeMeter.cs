/*
 * Tracks a saved shake charge and shows it as a slider with three thresholds. Destroyed coins and
 * prizes add their drop-off value to Progress, and every write saves to PlayerPrefs and runs
 * OnShakeAmountChange. That refresh recolors the labels, moves the slider and starts a pulsing
 * tween once the low threshold is reached. ActivateShake spends the charge at the highest tier
 * reached and raises ShakeActivated, or shakes the meter if no tier is reached. Reward changes
 * rescale the thresholds from the values captured in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShakeMeter : MonoBehaviour
{
    private float _progress;
    /// <summary>
    /// The getter reads PlayerPrefs, not _progress, so the stored value is what counts; it is 0
    /// when nothing has been saved.
    /// </summary>
    public float Progress
    {
        get { return PlayerPrefs.GetFloat("ShakeMeter", 0); }
        set
        {
            _progress = value;
            PlayerPrefs.SetFloat("ShakeMeter", _progress);
            OnShakeAmountChange();
        }
    }

    public float lowShakeThreshold, mediumShakeThreshold, highShakeThreshold;
    /// <summary>
    /// Copies of the inspector thresholds taken in Awake; rescaling always starts from these, so
    /// repeated adjustments don't compound.
    /// </summary>
    private float baseLowShakeThreshold, baseMediumShakeThreshold, baseHighShakeThreshold;

    public Slider slider;

    [Header("Text labels")]
    public Text lowLabel, medLabel, highLabel;

    [Header("Markers")]
    public Image marker1, marker2;

    [Header("Colors")]
    public Image sliderImage;
    public Sprite color0, color1, color2, color3;

    float startValue;
    bool full;

    /// <summary>
    /// Both events start with an empty delegate, so raising them with no subscribers does not
    /// throw.
    /// </summary>
    public static event System.EventHandler<ShakeEventArgs> ShakeActivated = delegate { };
    public static event System.EventHandler ShakeFilled = delegate { };

    private void Awake()
    {
        // Base values are captured before any handler can rescale the thresholds.
        baseLowShakeThreshold = lowShakeThreshold;
        baseMediumShakeThreshold = mediumShakeThreshold;
        baseHighShakeThreshold = highShakeThreshold;

        Destroyer.DestroyedCoin += OnCoinDestroyed;
        Destroyer.DestroyedPrize += OnDestroyedPrize;
        RewardManager.IncreasedShakeMeterSpeed += OnShakeMeterSpeedIncreased;
        Persistence.FinishedLoadingPlayerData += OnShakeMeterSpeedIncreased;

        BoosterManager.FillShakeMeterActivated += OnActivatedFillShakeMeter;

        // maxValue is set before value, so a saved Progress above the slider's previous maximum is
        // not clamped down.
        slider.maxValue = highShakeThreshold;
        slider.value = Progress;

        InitLines();
        SetLabels();
    }
    private void OnDestroy()
    {
        // The events are static, so handlers left attached would keep firing on this destroyed
        // component.
        Destroyer.DestroyedCoin -= OnCoinDestroyed;
        Destroyer.DestroyedPrize -= OnDestroyedPrize;
        RewardManager.IncreasedShakeMeterSpeed -= OnShakeMeterSpeedIncreased;
        Persistence.FinishedLoadingPlayerData -= OnShakeMeterSpeedIncreased;

        BoosterManager.FillShakeMeterActivated -= OnActivatedFillShakeMeter;
    }
    // Update is called once per frame
    void Update()
    {
        // Holding X adds 1 to Progress every frame.
        if (Input.GetKey(KeyCode.X))
        {
            Progress += 1;
        }
    }

    void InitLines()
    {
        // Each marker sits at its threshold's fraction of the slider width, centered on that
        // point: with width 300, low 10, high 30 and a 20-wide marker, x = 300 * 10/30 - 10 = 90.
        float width = slider.GetComponent<RectTransform>().sizeDelta.x;
        float x = lowShakeThreshold / highShakeThreshold;
        float y = mediumShakeThreshold / highShakeThreshold;
        x = width * x;
        y = width * y;
        x -= marker1.rectTransform.sizeDelta.x / 2;
        y -= marker2.rectTransform.sizeDelta.x / 2;
        marker1.rectTransform.anchoredPosition = new Vector3(x, 0);
        marker2.rectTransform.anchoredPosition = new Vector3(y, 0);
    }

    void SetLabels()
    {
        // Checks run from the highest tier down, so only the reached tier's label is white; the
        // others get translucent black, and the fill sprite follows the tier.
        if (Progress >= highShakeThreshold)
        {
            lowLabel.color = new Color(0, 0, 0, 0.7f);
            medLabel.color = new Color(0, 0, 0, 0.7f);
            highLabel.color = Color.white;

            sliderImage.sprite = color3;
        }
        else if(Progress >= mediumShakeThreshold)
        {
            lowLabel.color = new Color(0, 0, 0, 0.7f);
            medLabel.color = Color.white;
            highLabel.color = new Color(0, 0, 0, 0.7f);

            sliderImage.sprite = color2;
        }
        else if (Progress >= lowShakeThreshold)
        {
            lowLabel.color = Color.white;
            medLabel.color = new Color(0, 0, 0, 0.7f);
            highLabel.color = new Color(0, 0, 0, 0.7f);

            sliderImage.sprite = color1;
        }
        else
        {
            lowLabel.color = new Color(0, 0, 0, 0.7f);
            medLabel.color = new Color(0, 0, 0, 0.7f);
            highLabel.color = new Color(0, 0, 0, 0.7f);

            sliderImage.sprite = color0;
        }           
    }
    public void ActivateShake()
    {
        // Stops the pulse or punch tweens and resets the scale before the meter is drained or
        // shaken.
        iTween.Stop(this.gameObject);
        this.transform.localScale = Vector3.one;

        ShakeType shakeType = ShakeType.None;
        if (Progress >= highShakeThreshold)
        {
            shakeType = ShakeType.High;
        }
        else if(Progress >= mediumShakeThreshold)
        {
            shakeType = ShakeType.Medium;
        }
        else if (Progress >= lowShakeThreshold)
        {
            shakeType = ShakeType.Low;
        }

        if(shakeType != ShakeType.None)
        {
            ShakeActivated(this, new ShakeEventArgs(shakeType));
            // The slider is zeroed as well as Progress, whose setter saves 0 and refreshes the
            // labels.
            slider.value = 0;
            Progress = 0;
        }
        else
        {
            ToolTipManager.instance.ShowShakeMeterToolTip();
            iTween.ShakePosition(
                this.gameObject,
                iTween.Hash(
                    "amount",
                    new Vector3(1.5f, 1.5f, 1.5f),
                    "time",
                    0.2f,
                    "easeType",
                    iTween.EaseType.easeInOutSine));
        }
    }

    void OnShakeAmountChange()
    {
        SetLabels();
        slider.value = Progress;
        CheckLoop();
        // The slider clamps to its maxValue, so full is set once Progress reaches
        // highShakeThreshold.
        if (slider.value == slider.maxValue)
        {
            full = true;
        }
    }
    void CheckLoop()
    {
        // ShakeFilled is raised on every change at or above the low threshold, not just the first;
        // the pulse starts only when no other tween runs on this object.
        if(Progress >= lowShakeThreshold)
        {
            ShakeFilled(this, null);
            if (iTween.Count(this.gameObject) == 0)
            {
                iTween.ScaleTo(
                    this.gameObject,
                    iTween.Hash(
                        "scale",
                        new Vector3(1.05f, 1.05f, 1.05f),
                        "time", 
                        0.5f, 
                        "easeType", 
                        iTween.EaseType.easeInOutSine, 
                        "loopType",
                        iTween.LoopType.pingPong));
            }
        }
    }

    #region Event Listeners
    void OnActivatedFillShakeMeter(object sender, System.EventArgs e)
    {
        // Fills to slider.maxValue, which equals the current high threshold.
        Progress = slider.maxValue;
    }
    void OnCoinDestroyed(object sender, CoinEventArgs e)
    {
        // The punch is skipped while another tween, such as the threshold pulse, is running.
        if (iTween.Count(this.gameObject) == 0)
        {
            iTween.PunchScale(
               this.gameObject,
               iTween.Hash(
                   "amount",
                   new Vector3(0.5f, 0.5f, 0.5f),
                   "time", 0.5f,
                   "easeType",
                   iTween.EaseType.easeInOutSine));
        }
        Progress += e.coin.data.dropOffValue;
    }
    void OnDestroyedPrize(object sender, PrizeEventArgs e)
    {
        if (iTween.Count(this.gameObject) == 0)
        {
            iTween.PunchScale(
            this.gameObject,
            iTween.Hash(
                "amount",
                new Vector3(1.025f, 1.025f, 1.025f),
                "time", 0.5f,
                "easeType",
                iTween.EaseType.easeInOutSine));
        }
        Progress += e.prize.data.dropOffValue;
    }
    void OnShakeMeterSpeedIncreased(object sender, System.EventArgs e)
    {
        // Example: base thresholds 10, 20, 30 with an adjustment of 0.5 become 5, 10, 15, and the
        // markers and labels are redrawn for the new scale.
        lowShakeThreshold = baseLowShakeThreshold * RewardManager.instance.rewardData.shakeMeterAdjustment;
        mediumShakeThreshold = baseMediumShakeThreshold * RewardManager.instance.rewardData.shakeMeterAdjustment;
        highShakeThreshold = baseHighShakeThreshold * RewardManager.instance.rewardData.shakeMeterAdjustment;
        slider.maxValue = highShakeThreshold;
        InitLines();
        SetLabels();
    }
    #endregion
}
