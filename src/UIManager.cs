using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Single scene instance reached through `instance`. It drives the main and upsell Animators only
/// through bool parameters, and keeps the currency labels and drop meter in step with game events.
/// </summary>
public class UIManager : MonoBehaviour {
	
	public static UIManager instance;
	public static event EventHandler OpenedCollectionMenu = delegate {};
	public static event EventHandler ClosedCollectionMenu = delegate {};
	
	public Animator mainAnimator;
	public Animator upsellAnimator;
	public Text[] coinLabels;
	public Text[] alternateCurrencyLabels;
	[Header("Tap Here")]
	public SpriteRenderer tapHereImage;
	public MeshRenderer tapHereText;
	public float returnAfterSeconds;
	private float tapHereTimer;
	private bool tapHereTimerStart;
	[Header("Level Up")]
	public Text levelUpReachedLabel;
	public Text levelUpRewardLabel;
	[Header("Drop Meter")]
	public GameObject dropMeter;
	public Image[] coins;
	public Sprite coinOn;
	public Sprite coinOff;
	[Header("Achievement Popup")]
	public Text achievementText;
	public Image achievementIcon;
	private bool showingAchievementNotification;
	[Header("Shop Panels")]
	public GameObject chipsPanel;
	public GameObject coinsPanel;
	private bool showingPrizeNotification;
	
	/// <summary>
	/// The events subscribed here are static and hold this component, so every += below has a
	/// matching -= in OnDestroy.
	/// </summary>
	void Awake () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.targetFrameRate = 60;
		if (instance == null) {
			instance = this;
		} else {
			Destroy(this);
		}
		// Both handlers run on UpdatedCoins. Both refresh the labels, but only OnGatheredCoin adds
		// the punch.
		Player.UpdatedCoins += OnGatheredCoin;
		Player.UpdatedCoins += OnDestroyedCoin;
		Player.UpdatedAlternateCurrency += OnGatheredAlternateCurrency;
		Player.UpdatedDropAmount += OnUpdateCoinDropMeter;
		Player.LevelUp += OnLevelUp;
		Spawner.DroppedCoin += OnUpdateCoinDropMeter;
		Spawner.DroppedCoin += HideTapHere;
		RewardManager.IncreasedDropAmount += OnIncreasedDropAmount;
		Persistence.FinishedLoadingPlayerData += SetLabels;
		GoogleAnalyticsV4.instance.LogScreen("Game");
	}
	
	void OnDestroy () {
		Player.UpdatedCoins -= OnGatheredCoin;
		Player.UpdatedCoins -= OnDestroyedCoin;
		Player.UpdatedAlternateCurrency -= OnGatheredAlternateCurrency;
		Player.UpdatedDropAmount -= OnUpdateCoinDropMeter;
		Player.LevelUp -= OnLevelUp;
		Spawner.DroppedCoin -= OnUpdateCoinDropMeter;
		Spawner.DroppedCoin -= HideTapHere;
		RewardManager.IncreasedDropAmount -= OnIncreasedDropAmount;
		Persistence.FinishedLoadingPlayerData -= SetLabels;
	}

	void Start () {
		
	}
	
	void Update () {
		// Counts down from the last drop. Once it runs out, the hint fades back in only when it is
		// fully faded out (alpha exactly 0). Until then the flag stays set, so the check repeats
		// each frame.
		if (tapHereTimerStart) {
			tapHereTimer -= Time.deltaTime * 1.0f;
			if (tapHereTimer < 0.0f) {
				if (tapHereImage.color.a == 0.0f) {
					tapHereTimerStart = false;
					ChangeAlphaTapHere(0.0f, 0.5f);
				}
			}
		}
		// Escape closes help first if it is open over settings, otherwise settings. Shop, booster,
		// collection and upsell close on every press.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (mainAnimator.GetBool("ShowSettings") && mainAnimator.GetBool("ShowHelp")) {
				mainAnimator.SetBool("ShowHelp", false);
			} else if (mainAnimator.GetBool("ShowSettings") && !mainAnimator.GetBool("ShowHelp")) {
				mainAnimator.SetBool("ShowSettings", false);
			}
			mainAnimator.SetBool("ShowShop", false);
			mainAnimator.SetBool("ShowBoosterMenu", false);
			mainAnimator.SetBool("ShowCollectionMenu", false);
			upsellAnimator.SetBool("ShowUpsell", false);
		}
#if UNITY_EDITOR
		// Editor-only shortcut to try the achievement pop-up; it also grants its coins.
		if (Input.GetKeyDown(KeyCode.A)) {
			StartCoroutine(ShowAchievementNotificationRoutine());
		}
#endif
	}
	
	/// <summary>
	/// ShowHelp, ShowPopup and ShowCoinFeedback are not checked, so they do not hold back the
	/// achievement pop-up.
	/// </summary>
	public bool MenuIsActive () {
		if (mainAnimator.GetBool("ShowSettings") || mainAnimator.GetBool("ShowCollectionMenu") || mainAnimator.GetBool("ShowLevelUp") || mainAnimator.GetBool("ShowShop") || mainAnimator.GetBool("ShowBoosterMenu") || mainAnimator.GetBool("ShowCompletedCollection") || upsellAnimator.GetBool("ShowUpsell")) {
			return true;
		} else {
			return false;
		}
	}

	private void OnIncreasedDropAmount (object sender, EventArgs e) {
		SetCoinDropMeter();
	}

	private void SetLabels (object sender, EventArgs e) {
		SetCoinDropMeter();
		UpdateLabels();
	}
	
	/// <summary>
	/// "n0" adds group separators and drops decimals, following the current culture. For example,
	/// 1234567 becomes "1,234,567" where commas group digits.
	/// </summary>
	private void UpdateLabels () {
		for (int i = 0; i < coinLabels.Length; i++) {
			coinLabels[i].text = Player.instance.data.coins.ToString("n0");
		}
		for (int i = 0; i < alternateCurrencyLabels.Length; i++) {
			alternateCurrencyLabels[i].text = Player.instance.data.alternateCurrency.ToString("n0");
		}
	}
	
	/// <summary>
	/// Sender must be a boxed int; any other sender makes the cast throw. Only values of 1 or more
	/// punch the labels, and inactive labels are skipped.
	/// </summary>
	private void OnGatheredCoin (object sender, EventArgs e) {
		UpdateLabels();
		if ((int)sender >= 1) {
			for (int i = 0; i < coinLabels.Length; i++) {
				if (coinLabels[i].gameObject.activeInHierarchy) {
					iTween.PunchScale(coinLabels[i].gameObject, iTween.Hash("amount", new Vector3(1.1f, 1.1f, 1.1f), "time", 1.0f, "easeType", iTween.EaseType.easeInOutBack));
				}
			}
		}
	}

	private void OnGatheredAlternateCurrency (object sender, EventArgs e) {
		UpdateLabels();
		if ((int)sender >= 1) {
			for (int i = 0; i < alternateCurrencyLabels.Length; i++) {
				if (alternateCurrencyLabels[i].gameObject.activeInHierarchy) {
					iTween.PunchScale(alternateCurrencyLabels[i].gameObject, iTween.Hash("amount", new Vector3(1.1f, 1.1f, 1.1f), "time", 1.0f, "easeType", iTween.EaseType.easeInOutBack));
				}
			}
		}
	}
	
	private void OnDestroyedCoin (object sender, EventArgs e) {
		UpdateLabels();
	}
	
	/// <summary>
	/// Shows 5 + extraDropAmount slots and lights them all. For example, extraDropAmount 2 shows 7
	/// slots. coins must have at least that many entries or the indexing throws.
	/// </summary>
	private void SetCoinDropMeter () {
		for (int i = 0; i < coins.Length; i++) {
			coins[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < 5 + RewardManager.instance.rewardData.extraDropAmount; i++) {
			coins[i].gameObject.SetActive(true);
		}
		for (int i = 0; i < coins.Length; i++) {
			coins[i].sprite = coinOff;
		}
		for (int i = 0; i < 5 + RewardManager.instance.rewardData.extraDropAmount; i++) {
			coins[i].sprite = coinOn;
		}
	}
	
	/// <summary>
	/// Only changes sprites and never which slots are active. It lights the first canDrop slots,
	/// and canDrop above coins.Length throws.
	/// </summary>
	private void OnUpdateCoinDropMeter (object sender, EventArgs e) {
		for (int i = 0; i < coins.Length; i++) {
			coins[i].sprite = coinOff;
		}
		for (int i = 0; i < Player.instance.data.canDrop; i++) {
			coins[i].sprite = coinOn;
		}
	}

	public void LoadMainMenu () {
		SceneLoader.instance.LoadMainMenu();
	}

	public void ShowBoosterMenu () {
		mainAnimator.SetBool("ShowBoosterMenu", true);
	}

	public void HideBoosterMenu () {
		mainAnimator.SetBool("ShowBoosterMenu", false);
	}

	public void ShowCollectionMenu () {
		mainAnimator.SetBool("ShowCollectionMenu", true);
		StartCoroutine(ShownCollectionMenu());
	}
	
	/// <summary>
	/// OpenedCollectionMenu is raised 0.25 s after the bool is set, while ClosedCollectionMenu is
	/// raised at once. Both pass null sender and args.
	/// </summary>
	private IEnumerator ShownCollectionMenu () {
		yield return new WaitForSeconds(0.25f);
		OpenedCollectionMenu(null, null);
	}

	public void HideCollectionMenu () {
		mainAnimator.SetBool("ShowCollectionMenu", false);
		ClosedCollectionMenu(null, null);
	}
	
	public void ShowShop (bool showCoins) {
		if (showCoins) {
			chipsPanel.SetActive(false);
			coinsPanel.SetActive(true);
		} else {
			chipsPanel.SetActive(true);
			coinsPanel.SetActive(false);
		}
		mainAnimator.SetBool("ShowShop", true);
	}

	public void HideShop () {
		mainAnimator.SetBool("ShowShop", false);
	}

	public void ShowSettings () {
		mainAnimator.SetBool("ShowSettings", true);
	}

	public void HideSettings () {
		mainAnimator.SetBool("ShowSettings", false);
	}
	
	/// <summary>
	/// Each call starts its own reset, so the flag goes false 0.5 s after the earliest pending
	/// call.
	/// </summary>
	public void ShowCoinFeedback () {
		mainAnimator.SetBool("ShowCoinFeedback", true);
		StartCoroutine(HideCoinFeedback());
	}
	
	private IEnumerator HideCoinFeedback () {
		yield return new WaitForSeconds(0.5f);
		mainAnimator.SetBool("ShowCoinFeedback", false);
	}

	public void ShowPopup () {
		mainAnimator.SetBool("ShowPopup", true);
	}

	public void HidePopup () {
		mainAnimator.SetBool("ShowPopup", false);
	}

	public void ShowUpsell () {
		upsellAnimator.SetBool("ShowUpsell", true);
	}

	public void HideUpsell () {
		upsellAnimator.SetBool("ShowUpsell", false);
	}
	
	public void ShowUpsellLoading () {
		upsellAnimator.SetBool("ShowUpsellLoading", true);
	}
	
	public void HideUpsellLoading () {
		upsellAnimator.SetBool("ShowUpsellLoading", false);
	}

	/// <summary>
	/// Reward types not listed in the switch keep the default "SPECIAL COIN EARNED!" text.
	/// </summary>
	public void ShowLevelUp () {
		string s = "SPECIAL COIN EARNED!";
		switch (LevelManager.instance.GetLevel(Player.instance.data.currentLevel).coinDropReward) {
			case CoinType.BigCoinDropper:
				s = "BIG COIN DROPPER EARNED!";
				break;
			case CoinType.CoinRain:
				s = "COIN RAIN COIN EARNED!";
				break;
			case CoinType.PrizeDrop:
				s = "TREASURE DROP COIN EARNED!";
				break;
			case CoinType.XP:
				s = "XP COIN EARNED!";
				break;
			case CoinType.AlternateCurrency:
				s = "GOLD COIN EARNED!";
				break;
			case CoinType.HighValueCoinDropper:
				s = "HIGH VALUE COIN DROPPER EARNED!";
				break;
			case CoinType.CoinWallActivator:
				s = "COIN WALL ACTIVATOR EARNED!";
				break;
		}
		// Shows currentLevel + 1; for example, currentLevel 4 reads "LEVEL 5".
		levelUpReachedLabel.text = "LEVEL <color=#0093D3FF>" + (Player.instance.data.currentLevel + 1) + "</color> REACHED!";
		levelUpRewardLabel.text = s;
		mainAnimator.SetBool("ShowLevelUp", true);
	}
	
	public void HideLevelUp () {
		mainAnimator.SetBool("ShowLevelUp", false);
	}

	public void ShowHelp () {
		mainAnimator.SetBool("ShowHelp", true);
	}
	
	public void HideHelp () {
		mainAnimator.SetBool("ShowHelp", false);
	}
	
	public void ShowCompletedCollection () {
		mainAnimator.SetBool("ShowCompletedCollection", true);
	}
	
	public void HideCompletedCollection () {
		mainAnimator.SetBool("ShowCompletedCollection", false);
	}
	
	/// <summary>
	/// Sprite.Create makes a new sprite from the whole texture with a centred pivot on every call.
	/// The icon keeps its previous sprite when either reference is null.
	/// </summary>
	public void ShowAchievementNotification (GameServiceAchievementArgs e) {
		StartCoroutine(ShowAchievementNotificationRoutine());
		if (e.icon != null && achievementIcon != null) {
			achievementIcon.sprite = Sprite.Create(e.icon, new Rect(0.0f, 0.0f, e.icon.width, e.icon.height), new Vector2(0.5f, 0.5f));
		}
		achievementText.text = e.name;
	}
	
	/// <summary>
	/// Waits while any menu counted by MenuIsActive is shown. It then shows the pop-up, adds 10
	/// coins 0.25 s later, and hides it 2 s after that. The flag clears 0.15 s after hiding.
	/// </summary>
	private IEnumerator ShowAchievementNotificationRoutine () {
		while (MenuIsActive()) {
			yield return null;
		}
		showingAchievementNotification = true;
		mainAnimator.SetBool("ShowAchievementNotification", true);
		yield return new WaitForSeconds(0.25f);
		Player.instance.IncreaseReduceCoins(10);
		StartCoroutine(HideAchievementNotification());
	}

	private IEnumerator HideAchievementNotification () {
		yield return new WaitForSeconds(2.0f);
		mainAnimator.SetBool("ShowAchievementNotification", false);
		yield return new WaitForSeconds(0.15f);
		showingAchievementNotification = false;
	}
	
	private void OnLevelUp (object sender, EventArgs e) {
		ShowLevelUp();
	}
	
	public void PulseAllCoinLabels () {
		for (int i = 0; i < coinLabels.Length; i++) {
			if (coinLabels[i].gameObject.activeInHierarchy) {
				TweenColorRed(1.0f, coinLabels[i]);
			}
		}
	}
	
	public void PulseAllAlternateCurrencyLabels () {
		for (int i = 0; i < alternateCurrencyLabels.Length; i++) {
			if (alternateCurrencyLabels[i].gameObject.activeInHierarchy) {
				TweenColorRed(1.0f, alternateCurrencyLabels[i]);
			}
		}
	}

	/// <summary>
	/// Skipped while any iTween runs on the meter, so rapid calls do not stack punch offsets.
	/// </summary>
	public void ShakeDropMeter () {
		if (iTween.Count(dropMeter.gameObject) == 0) {
			iTween.PunchPosition(dropMeter, iTween.Hash("amount", new Vector3(0.25f, 0.1f, 0.0f), "islocal", true, "time", 0.25f, "easeType", iTween.EaseType.easeInOutSine));
		}
	}
	
	/// <summary>
	/// Every drop restarts the countdown. The hint fades out and the timer arms only when it is at
	/// least half visible, which is its shown alpha of 0.5. A drop while it is hidden just pushes
	/// the return back.
	/// </summary>
	private void HideTapHere (object sender, EventArgs e) {
		if (tapHereImage.color.a >= 0.5f) {
			ChangeAlphaTapHere(0.5f, 0.0f);
			tapHereTimerStart = true;
		}
		tapHereTimer = returnAfterSeconds;
	}
	
	/// <summary>
	/// iTween calls TweenAlpha on this object by name, so renaming that method stops the fade
	/// without any error.
	/// </summary>
	private void ChangeAlphaTapHere (float from, float to) {
		iTween.ValueTo(tapHereImage.gameObject, iTween.Hash("from", from, "to", to, "time", 0.5f, "onupdatetarget", this.gameObject, "onupdate", "TweenAlpha"));
	}
	
	private void TweenAlpha (float value) {
		tapHereImage.color = new Color(1.0f, 1.0f, 1.0f, value);
		// Text alpha is double the image's, so the image at 0.5 gives fully opaque text.
		tapHereText.material.color = new Color(1.0f, 1.0f, 1.0f, value * 2.0f);
	}

	/// <summary>
	/// Scale punch and colour pulse share the duration. For example, 1.0 s gives 0.5 s from white
	/// to red and 0.5 s back.
	/// </summary>
	private void TweenColorRed (float duration, Text text) {
		iTween.PunchScale(text.gameObject, iTween.Hash("amount", new Vector3(1.1f, 1.1f, 1.1f), "time", duration, "easeType", iTween.EaseType.easeInOutBack));
		StartCoroutine(ColorTweenTextRed(duration, text));
	}

	private IEnumerator ColorTweenTextRed (float duration, Text text) {
		float elapsedTime = 0.0f;
		duration = duration / 2.0f;
		while (elapsedTime < duration) {
			text.color = Color.Lerp(Color.white, Color.red, (elapsedTime / duration));
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		
		elapsedTime = 0.0f;
		while (elapsedTime < duration) {
			text.color = Color.Lerp(Color.red, Color.white, (elapsedTime / duration));
			elapsedTime += Time.deltaTime;
			yield return null;
		}
	}
}
