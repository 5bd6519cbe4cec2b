/*
 * Runs the boosters and the board shake. When ShakeMeter raises ShakeActivated, Shake scales the
 * chosen base force by the reward multiplier, plays sound, camera shake and optional vibration,
 * then pushes nearby rigidbodies along negative z. ActivateBooster is the purchase entry point: it
 * raises the matching Purchased event and then calls the Activate method. Each Activate method
 * drives CoinWall, EnviromentManager or Spawner and then raises its Activated event. One static
 * instance is kept, and every event starts with an empty delegate so it can be raised without a
 * null check.
 */
using UnityEngine;

public class BoosterManager : MonoBehaviour
{

	public static BoosterManager instance;

	[Header("Shake")]
	public Transform shakeOrigin;
	public float lowShakeForce;
	public float mediumShakeForce;
	public float highShakeForce;
	public float radius;
	[Header("Camera Shake")]
	public float cameraShakeDuration;
	public float cameraShakeForce;
	[Header("Coin wall")]
	public CoinWall coinWall;
	[Header("Coin rain")]
	public int coinRainAmount;
	public float coinRainRadius;
	[Header("Prize drop")]
	public int prizeDropAmount;
	public float prizeDropRadius;


	#region Events

	public static event System.EventHandler CoinWallActivated = delegate { };
	public static event System.EventHandler CoinRainActivated = delegate { };
	public static event System.EventHandler PrizeDropActivated = delegate { };
	public static event System.EventHandler FillShakeMeterActivated = delegate { };
	public static event System.EventHandler TornadoActivated = delegate { };

	public static event System.EventHandler CoinWallPurchased = delegate { };
	public static event System.EventHandler CoinRainPurchased = delegate { };
	public static event System.EventHandler PrizeDropPurchased = delegate { };
	public static event System.EventHandler FillShakeMeterPurchased = delegate { };
	public static event System.EventHandler TornadoPurchased = delegate { };

	#endregion

	private void Awake()
	{
		// A second copy destroys only this component, so the first one stays as instance.
		if (instance == null) { instance = this; } else { Destroy(this); }

		ShakeMeter.ShakeActivated += OnShakeMeterActivated;
	}

	private void OnDestroy() {
		ShakeMeter.ShakeActivated -= OnShakeMeterActivated;
	}

	private void Update () {
	}

	/// <summary>
	/// Low, Medium and High each take their own base force times shakeForceMultiplier, and any
	/// other value leaves force at 0. Camera shake strength is cameraShakeForce times the enum's
	/// integer value.
	/// </summary>
	private void Shake(ShakeType type) {
		float force = 0;

		switch (type) {
			case ShakeType.Low:
				force = lowShakeForce * RewardManager.instance.rewardData.shakeForceMultiplier;
				break;

			case ShakeType.Medium:
				force = mediumShakeForce * RewardManager.instance.rewardData.shakeForceMultiplier;
				break;

			case ShakeType.High:
				force = highShakeForce * RewardManager.instance.rewardData.shakeForceMultiplier;
				break;
		}

		SoundManager.instance.PlayClip("Shake", true, true);
		CameraShake.instance.ShakeCamera(cameraShakeDuration, cameraShakeForce * (int)type, Camera.main, false);
		if (GameSettings.instance.data.Vibration) { Handheld.Vibrate(); }

		Vector3 origin = shakeOrigin.position;

		Collider[] hitColliders = Physics.OverlapSphere(origin, radius);
		for (int i = 0; i < hitColliders.Length; i++) {

			Rigidbody rb = hitColliders[i].GetComponent<Rigidbody>();

			if (rb != null) {
				// Only bodies behind the origin (smaller z) are pushed, and always further toward
				// negative z. Bodies at or beyond the origin's z are left alone.
				if (rb.transform.position.z < origin.z) {
					rb.AddForce(new Vector3(0, 0, -force), ForceMode.Force);
				}
			}
		}
	}

	private void OnShakeMeterActivated(object sender, ShakeEventArgs e) {

		Shake(e.type);
	}

	/// <summary>
	/// Returns true for CoinWall, CoinRain and PrizeDrop. FillShakeMeter and CoinTornado break out
	/// of the switch and, like any other value, reach return false.
	/// </summary>
	public bool ActivateBooster(BoosterType boosterType) {
		switch (boosterType) {
			case BoosterType.CoinWall:
				CoinWallPurchased(null, null);
				ActivateCoinWalls();
				return true;

			case BoosterType.CoinRain:
				CoinRainPurchased(null, null);
				ActivateCoinRain();
				return true;

			case BoosterType.PrizeDrop:
				PrizeDropPurchased(null, null);
				ActivatePrizeDrop();
				return true;

			case BoosterType.FillShakeMeter:
				FillShakeMeterPurchased(this, null);
				ActivateFillShakeMeter();
				break;

			case BoosterType.CoinTornado:
				TornadoPurchased(this, null);
				ActivateTornado();
				break;
		}

		return false;
	}

	public void ActivateCoinWalls() {
		coinWall.ActivateWalls();
		SoundManager.instance.PlayClip("CoinWallActivated", true, true);

		CoinWallActivated(null, null);
	}

	public void ActivateCoinRain() {
		EnviromentManager.instance.ToggleRain(true);
		// The looping clip runs 1.5 seconds past the rain duration, so it outlasts the rain.
		SoundManager.instance.PlayClipLoop("CoinRainActivated", EnviromentManager.instance.rainDuration + 1.5f);

		// Spawn coins
		Spawner.instance.SpawnCoinsAtRandomPositionOverTime(coinRainAmount - 3 + RewardManager.instance.rewardData.extraCoinsForCoinRain, coinRainRadius, null, EnviromentManager.instance.rainDuration);
		// Spawns the three high-value coin types over the rain duration. The ordinary coins
		// spawned alongside them number coinRainAmount minus 3 plus the reward's extra coins.
		Spawner.instance.SpawnSpecialCoinsOverTime(coinRainRadius, new Vector3(0, 0, -4), new CoinType[] { CoinType.HighValue, CoinType.HighValue5, CoinType.HighValue10 }, 11f, EnviromentManager.instance.rainDuration);

		CoinRainActivated(null, null);
	}

	public void ActivatePrizeDrop() {
		Spawner.instance.SpawnPrizesAtRandomPosition(prizeDropAmount, prizeDropRadius);
		SoundManager.instance.PlayClip("PrizeDrop", true, true);

		PrizeDropActivated(null, null);
	}

	public void ActivateFillShakeMeter() {
		FillShakeMeterActivated(this, null);
	}

	public void ActivateTornado() {
		EnviromentManager.instance.ActivateTornado();

		TornadoActivated(this, null);
	}

	void OnForceIncrease(object sender, System.EventArgs e) {

		float multiplier = RewardManager.instance.rewardData.shakeForceMultiplier;

		lowShakeForce *= multiplier;
		mediumShakeForce *= multiplier;
		highShakeForce *= multiplier;
	}

	private void OnDrawGizmos() {
		Gizmos.color = Color.red;
		// Draws a 6 by 2 box centered half the radius behind shakeOrigin in z, marking where Shake
		// pushes bodies.
		Gizmos.DrawWireCube(new Vector3(shakeOrigin.position.x, shakeOrigin.position.y, shakeOrigin.position.z - radius / 2), new Vector3(6f, 2f, -radius));
	}
}
