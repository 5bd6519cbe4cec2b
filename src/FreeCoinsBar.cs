/*
 * Fills a coin meter over real time, counting time while the app was paused or closed, and pays
 * out the accumulated coins on CashOut. Elapsed time lives in timer, which Update advances per
 * frame and RecalculateTime rebuilds from the saved timer plus wall-clock time since the saved
 * date. SetLabel turns timer into a fraction of timeToFill, updates slider, label and coin count,
 * and starts a pulsing scale once full. SetSpeed derives timeToFill from the inspector duration
 * scaled by a reward multiplier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FreeCoinsBar : MonoBehaviour {
  public static event System.EventHandler CashedOut = delegate { };

  public int hoursToFill;
  public int minutesToFull;
  public float totalCoins;

  public Slider slider;
  int currentCoins;

  bool canEmit = true;
  TimeSpan timer;
  TimeSpan timeToFill;
  float prcComplete;

  float startValue;

  public Text label;

  bool full;

  /// <summary>
  /// OnLoadedData applies the speed again with the loaded rewards.
  /// </summary>
  void Awake() {
    SetSpeed();
    RecalculateTime();

    Persistence.FinishedLoadingPlayerData += OnLoadedData;
    RewardManager.IncreasedFreeCoinsSpeed += OnSpeedIncreased;
  }

  void OnDestroy() {
    Persistence.FinishedLoadingPlayerData -= OnLoadedData;
    RewardManager.IncreasedFreeCoinsSpeed -= OnSpeedIncreased;
    Save();
  }

  void OnLoadedData(object sender, System.EventArgs e) {
    SetSpeed();
    SetLabel();
  }

  // Update is called once per frame
  void Update() {
    if(!full) {
      timer += TimeSpan.FromSeconds(Time.deltaTime * 1);
      SetLabel();
    }
  }

  void OnApplicationPause(bool paused) {
    if(paused) {
      Save();
      ScheduleNotification();
    } else {
      RecalculateTime();
    }
  }

  public void Save() {
    PlayerPrefs.SetString("lastDate", DateTime.Now.ToString());
    PlayerPrefs.SetString("freeChipsTimer", timer.ToString());
  }

  void ScheduleNotification() {
  }

  public void CashOut() {
    Debug.Log("Cash out coins");
    if(currentCoins > 0) {
      iTween.Stop(gameObject);
      transform.localScale = Vector3.one;

      full = false;
      Player.instance.IncreaseReduceCoins(currentCoins);

      int sensorAmount = Mathf.RoundToInt(prcComplete * 10);

      if(sensorAmount == 0) {
        sensorAmount = 1;
      }

      // Progress is reset before CashedOut is raised; the coin amount is passed as the event
      // sender.
      timer = new TimeSpan();
      prcComplete = 0;
      CashedOut(currentCoins, null);
      currentCoins = 0;
      slider.value = 0;

      PlayerPrefs.SetInt("freeCoinsRemaining", currentCoins);
    }
  }

  IEnumerator WaitForChips(float wait) {
    yield return new WaitForSeconds(wait);
    canEmit = true;
  }

  void SetLabel() {
    // The ratio of elapsed to fill time is capped at 1. For example, 90 of 120 minutes gives 0.75,
    // so the slider shows 75 and coins are 75% of total plus extra.
    prcComplete = (float)(timer.TotalSeconds / timeToFill.TotalSeconds);

    if(prcComplete >= 1) {
      prcComplete = 1;
      full = true;
      iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1.05f, 1.05f, 1.05f), "time", 0.5f, "easeType", iTween.EaseType.easeInOutSine, "loopType", iTween.LoopType.pingPong));
    }

    slider.value = prcComplete * 100;
    currentCoins = Mathf.RoundToInt((totalCoins + RewardManager.instance.rewardData.extraFreeCoins) * prcComplete);
    label.text = currentCoins.ToString("n0");
  }

  void RecalculateTime() {
    // A missing saved date defaults to now, so the gap added below is about zero and only the
    // saved timer counts.
    DateTime lastDate = DateTime.Parse(PlayerPrefs.GetString("lastDate", DateTime.Now.ToString()));
    TimeSpan currentTimer = new TimeSpan();
    TimeSpan.TryParse(PlayerPrefs.GetString("freeChipsTimer", null), out currentTimer);

    TimeSpan newSpan = DateTime.Now.Subtract(lastDate);

    timer = currentTimer;
    timer += newSpan;

    SetLabel();
  }

  void OnSpeedIncreased(object sender, System.EventArgs e) {
    SetSpeed();
  }

  void SetSpeed() {
    float totalMinutes = hoursToFill * 60;
    totalMinutes += minutesToFull;

    // For example, 2 h 30 min with a multiplier of 0.8 gives 120 minutes, split into 2 hours and 0
    // minutes.
    int finalTotalMinutes = Mathf.RoundToInt(totalMinutes * RewardManager.instance.rewardData.reduceFreeCoinMeterTime);
    int hours = Mathf.FloorToInt(finalTotalMinutes / 60);
    finalTotalMinutes -= (hours * 60);

    timeToFill = new TimeSpan(hours, finalTotalMinutes, 0);
  }
}
