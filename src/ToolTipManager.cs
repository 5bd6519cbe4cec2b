/*
 * Shows tooltips in response to game events, one at a time, each event-driven tooltip only while
 * its flag in toolTipData is unset. After player data loads, it subscribes to the events whose
 * tooltip is still unshown and shows the main-game tooltip if needed. Each handler shows its
 * tooltip, sets its flag and unsubscribes. ShowToolTipRoutine holds a tooltip until no other is
 * visible and no menu is open, and the Hidden event frees the slot for the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ToolTipManager : MonoBehaviour {
  public static ToolTipManager instance;

  public ToolTip mainGameToolTip;
  public ToolTip freeChipsShopToolTip;
  public ToolTip shakeToolTip;
  public ToolTip collectionsToolTip;
  public ToolTip boostersToolTip;

  public ToolTipsShown toolTipData;

  ToolTip currentVisibleToolTip;

  void Awake() {
    if(instance == null) {
      instance = this;
    } else {
      Destroy(gameObject);
    }

    Persistence.FinishedLoadingPlayerData += OnFinishedLoading;
    ToolTip.Hidden += OnHiddenToolTip;
  }

  void OnDestroy() {
    Persistence.FinishedLoadingPlayerData -= OnFinishedLoading;
    ToolTip.Hidden -= OnHiddenToolTip;
    // Removing handlers that were never added, or were already removed, has no effect on C#
    // events.
    Spawner.OutOfCoins -= OnOutOfCoins;
    CollectionTray.CollectedPrize -= OnGatheredPrize;
    CollectionTray.CollectedCoin -= OnGatheredGoldCoin;
    ShakeMeter.ShakeFilled -= OnShakeMeterFilled;
  }

  void SetEventListeners() {
    if(!toolTipData.shownFreeChipsShop) {
      Spawner.OutOfCoins += OnOutOfCoins;
    }

    if(!toolTipData.shownCollections) {
      CollectionTray.CollectedPrize += OnGatheredPrize;
    }

    if(!toolTipData.shownBoosters) {
      CollectionTray.CollectedCoin += OnGatheredGoldCoin;
    }

    if(!toolTipData.shownShake) {
      ShakeMeter.ShakeFilled += OnShakeMeterFilled;
    }
  }

  void ShowToolTip(ToolTip toolTip) {
    StartCoroutine(ShowToolTipRoutine(toolTip));
  }

  IEnumerator ShowToolTipRoutine(ToolTip toolTip) {
    if(currentVisibleToolTip == toolTip) {
      yield break;
    }

    // A request for the tooltip already visible is dropped above; any other request waits here, so
    // tooltips queue rather than overlap.
    while(currentVisibleToolTip != null || UIManager.instance.MenuIsActive()) {
      yield return new WaitForEndOfFrame();
    }

    currentVisibleToolTip = toolTip;
    currentVisibleToolTip.Show();
  }

  void OnFinishedLoading(object sender, System.EventArgs e) {
    SetEventListeners();

    if(!toolTipData.shownMainGame) {
      ShowToolTip(mainGameToolTip);

      toolTipData.shownMainGame = true;
      Persistence.FinishedLoadingPlayerData -= OnFinishedLoading;
    }
  }

  void OnGatheredPrize(object sender, System.EventArgs e) {
    if(!toolTipData.shownCollections) {
      ShowToolTip(collectionsToolTip);

      toolTipData.shownCollections = true;
      CollectionTray.CollectedPrize -= OnGatheredPrize;
    }
  }

  void OnOutOfCoins(object sender, System.EventArgs e) {
    if(!toolTipData.shownFreeChipsShop) {
      ShowToolTip(freeChipsShopToolTip);

      toolTipData.shownFreeChipsShop = true;
      Spawner.OutOfCoins -= OnOutOfCoins;
    }
  }

  void OnGatheredGoldCoin(object sender, CoinEventArgs e) {
    // Only the alternate-currency coin type triggers the boosters tooltip; other coins leave the
    // subscription in place.
    if(e.coin.data.type == CoinType.AlternateCurrency && !toolTipData.shownBoosters) {
      ShowToolTip(boostersToolTip);

      toolTipData.shownBoosters = true;
      CollectionTray.CollectedCoin -= OnGatheredGoldCoin;
    }
  }

  void OnHiddenToolTip(object sender, System.EventArgs e) {
    // When a tooltip other than the current one is hidden, the slot stays occupied.
    if((sender as ToolTip) == currentVisibleToolTip) {
      currentVisibleToolTip = null;
    }
  }

  void OnShakeMeterFilled(object sender, System.EventArgs e) {
    if(!toolTipData.shownShake) {
      ShowToolTip(shakeToolTip);

      toolTipData.shownShake = true;
      ShakeMeter.ShakeFilled -= OnShakeMeterFilled;
    }
  }

  public void ShowShakeMeterToolTip() {
    // This ignores the shown flag, so it can show the shake tooltip again at any time.
    ShowToolTip(shakeToolTip);
  }
}
