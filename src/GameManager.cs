/*
 * Turns coin and prize collections into player rewards, effects and on-screen messages, and tracks
 * combos of quick successive collections. Awake registers a single static instance and subscribes
 * to CollectionTray and Destroyer events, and OnDestroy unsubscribes them. Each collected coin
 * restarts a countdown of comboTimer seconds and raises currentCombo. Update ends the combo when
 * that countdown runs out.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Raised when a combo of more than one coin ends; the combo count is passed as the sender
	/// argument.
	/// </summary>
	public static event EventHandler ComboCompleted = delegate {};

	public static GameManager instance;

	[Header("Combos")]
	public float comboTimer;
	public int currentCombo;
	public int lastCombo;

	/// <summary>
	/// Seconds left before the running combo ends; every collected coin resets it to comboTimer.
	/// </summary>
	private float timer;
	private bool startCombo;
	
	[Header("Coin physics")]
	public float maxXVelocity;
	
	[Header("HolyLight Particle")]
	public CustomParticleSystem holyLight;
	public ParticleSystemRenderer holyLightRenderer;
	public GameObject poofPrefab;

	void Awake()
	{
		if(instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(this);
		}
		
		CollectionTray.CollectedCoin += OnCollectedCoin;
		CollectionTray.CollectedPrize += OnCollectedPrize;
		
		Destroyer.DestroyedCoin += OnDestroyedCoin;
	}
	
	void OnDestroy()
	{
		CollectionTray.CollectedCoin -= OnCollectedCoin;
		CollectionTray.CollectedPrize -= OnCollectedPrize;
		
		Destroyer.DestroyedCoin -= OnDestroyedCoin;
	}
	
	void Start()
	{
		timer = comboTimer;
	}
	
	void Update()
	{
		if(startCombo)
		{
			timer -= Time.deltaTime * 1f;
			
			// Example with comboTimer 1.5: coins collected at 0 s and 1 s make a combo of 2. It
			// ends at 2.5 s, fires ComboCompleted and shows "COMBO X2!".
			if(timer <= 0)
			{
				startCombo = false;
				
				timer = comboTimer;
				
				// lastCombo keeps the finished count because currentCombo is cleared below.
				lastCombo = currentCombo;
				
				if(currentCombo > 1)
				{
					ComboCompleted(currentCombo, null);
				}
				
				if(currentCombo > 1)
				{
					MessageQueue.instance.ShowMessage("COMBO\nX" + currentCombo + "!", false, "orange");
				}
			
				currentCombo = 0;
			}
		}
	}
	
	private void OnCollectedCoin(object sender, CoinEventArgs e)
	{
		// Alternate-currency coins pay in their own currency in the switch below, so their value
		// is not added to chips.
		if(e.coin.data.type != CoinType.AlternateCurrency)
		{
			Player.instance.IncreaseReduceCoins(e.coin.data.value);
		}
		
		Player.instance.IncreaseXP(1);
		
		startCombo = true;
		timer = comboTimer;
		currentCombo++;
		
		// Example: combo 1 gives 3, which is raised to 15; combo 7 gives 21; combo 9 or more is
		// held at 25.
		holyLightRenderer.lengthScale = Mathf.Clamp(3 * currentCombo, 15, 25);
		
		holyLight.Emit(20);
		
		// The poof appears at the coin's x position, with y and z at zero, under the particle
		// system's parent.
		poofPrefab.Spawn(holyLight.transform.parent, new Vector3(e.coin.transform.position.x, 0, 0), Quaternion.Euler(-90, 0, 0));
		
		string message = string.Empty;
		string color = "random";
		
		switch(e.coin.data.type)
		{
			case CoinType.Normal:
					
					break;
					
			case CoinType.Big:
					// Big coins add 4 on top of the coin's own value, which was already credited
					// above.
					Player.instance.IncreaseReduceCoins(4);
					
					message = "+5\nCHIPS";
					
					break;
					
			case CoinType.BigCoinDropper:
					
					Spawner.instance.SpawnSpecialCoins(1, 0.25f, CoinType.Big);
					
					message = "BIG\nCHIP";
					break;
					
			case CoinType.CoinRain:
					BoosterManager.instance.ActivateCoinRain();
					
					message = "CHIP\nRAIN";
					
					break;
			
			case CoinType.PrizeDrop:
					BoosterManager.instance.ActivatePrizeDrop();
					
					message = "TREASURE\nDROP";
					
					break;
					
			case CoinType.XP:
					Player.instance.IncreaseXP(15);
					
					message = "+15\nEXP";
					
					break;
					
			case CoinType.AlternateCurrency:
					Player.instance.IncreaseReduceAlternateCurrency(1);
					
					message = "GOLD\nCOIN";
					
					color = "orange";
					break;
					
			case CoinType.HighValue:
					Player.instance.IncreaseReduceCoins(RewardManager.instance.rewardData.addedHighValueCoinsValue);
				
					message = "+2\nCHIPS";
					break;
					
			case CoinType.HighValue5:
					Player.instance.IncreaseReduceCoins(RewardManager.instance.rewardData.addedHighValueCoinsValue);
				
					message = "+5\nCHIPS";
					break;
					
			case CoinType.HighValue10:
					Player.instance.IncreaseReduceCoins(RewardManager.instance.rewardData.addedHighValueCoinsValue);
				
					message = "+10\nCHIPS";
					break;
					
			case CoinType.HighValueCoinDropper:
					
					Spawner.instance.SpawnSpecialCoins(new CoinType[] {CoinType.HighValue, CoinType.HighValue5, CoinType.HighValue10}, 3);
				
					message = "SPECIAL\nCHIPS";
					break;
					
			case CoinType.CoinWallActivator:
					BoosterManager.instance.ActivateCoinWalls();
				
					message = "CHIP\nWALLS";
					break;
					
			case CoinType.Tornado:
					BoosterManager.instance.ActivateTornado();
				
					message = "CHIP\nTORNADO";
					break;
		}
		
		SoundManager.instance.PlayClip("CoinCollect", true, true);
		
		// Normal coins show no message. Any other type shows the text set in the switch plus an
		// exclamation mark; that text stays empty for types the switch does not list.
		if(e.coin.data.type != CoinType.Normal)
		{
			MessageQueue.instance.ShowMessage(message + "!", false, color);
		}
	}
	
	private void OnDestroyedCoin(object sender, CoinEventArgs e)
	{
		switch(e.coin.data.type)
		{
			case CoinType.Normal:
					
					break;
					
			case CoinType.Big:
					break;	
					
			case CoinType.CoinRain:
					break;
					
			case CoinType.PrizeDrop:
					break;
					
			case CoinType.XP:
					break;
		
			case CoinType.AlternateCurrency:
					break;
					
			case CoinType.HighValue:
					break;
					
			case CoinType.CoinWallActivator:
					break;
		}
	}
	
	private void OnCollectedPrize(object sender, PrizeEventArgs e)
	{
		// Each collected prize raises the count of the collectible it carries.
		CollectionsManager.instance.IncrementCollectible(e.prize.data.collectible);
	}
}
