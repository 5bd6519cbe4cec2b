/*
 * Raises a wall of rocks and two pushers for a timed period. ActivateWalls starts ToggleWalls. The
 * first call drops every rock, waits 0.25 s and slides both pushers toward their targets, while a
 * call during an active wall adds another full duration to the timer. Update counts the timer
 * down; at zero it explodes the rocks, snaps the pushers back and clears active. Duration is
 * recomputed from staticDuration plus the reward bonus whenever that bonus grows or player data
 * loads.
 */
using UnityEngine;

public class CoinWall : MonoBehaviour {

	public RockMovement[] rocks;
	public bool active;
	public Rigidbody pusherLeft, pusherRight;
	private Vector3 pusherLeftTarget, pusherRightTarget, pusherLeftStart, pusherRightStart;

	[Header("The time it takes to show the entire wall")]
	[Range(.5f, 2f)]
	public float showTime;

	[Header("The dynamic duration of the CoinWall")]
	public float duration;
	[Header("The standard duration of the CoinWall")]
	public float staticDuration;
	private float timer;

	private void Awake() {
		RewardManager.IncreasedCoinWallDuration += OnCoinWallDurationExtended;
		Persistence.FinishedLoadingPlayerData += OnCoinWallDurationExtended;
	}

	private void OnDestroy() {
		RewardManager.IncreasedCoinWallDuration -= OnCoinWallDurationExtended;
		Persistence.FinishedLoadingPlayerData -= OnCoinWallDurationExtended;
	}

	// Use this for initialization
	void Start() {
		timer = duration;

		SetTimes();

		pusherLeftStart = pusherLeft.transform.position;
		pusherRightStart = pusherRight.transform.position;
		// TransformDirection only rotates the offset. The result is used directly as a world
		// position, not added to the start position.
		pusherLeftTarget = pusherLeft.transform.TransformDirection(new Vector3(-4.3f, 0, -5.0f));
		pusherRightTarget = pusherRight.transform.TransformDirection(new Vector3(4.3f, 0, -5.0f));
	}

	void SetTimes()
	{
		// Staggers the rock drops across showTime: with 1 s and 4 rocks, the delays are 0.25, 0.5,
		// 0.75 and 1.0 s.
		float delay = showTime / rocks.Length;

		for(int i = 0; i < rocks.Length; i++)
		{
			rocks[i].dropDelay = delay * (i + 1);
		}
	}

	// Update is called once per frame
	void Update() {
		if (active) {
			timer -= Time.deltaTime * 1;

			if (timer <= 0) {
				timer = duration;
				for (int i = 0; i < rocks.Length; i++) {
					rocks[i].Explode();
				}

				pusherLeft.transform.position = pusherLeftStart;
				pusherRight.transform.position = pusherRightStart;
				active = false;
			}
		}
	}

	System.Collections.IEnumerator ToggleWalls() {
		if (!active) {
			active = true;
			timer = duration;
			for (int i = 0; i < rocks.Length; i++) {
				rocks[i].Drop();
			}
			yield return new WaitForSeconds(0.25f);
			// Moves in world coordinates until the pushers reach their targets.
			while (pusherLeft.transform.position != pusherLeftTarget) {
				pusherLeft.MovePosition(Vector3.MoveTowards(pusherLeft.transform.position, pusherLeftTarget, Time.deltaTime * 10));
				pusherRight.MovePosition(Vector3.MoveTowards(pusherRight.transform.position, pusherRightTarget, Time.deltaTime * 10));
				yield return null;
			}
		} else {
			Debug.Log("add to timer");
			timer += duration;
		}
	}

	public void ActivateWalls() {
		StartCoroutine(ToggleWalls());
	}

	void OnCoinWallDurationExtended(object sender, System.EventArgs e) {
		duration = staticDuration + RewardManager.instance.rewardData.extraCoinWallDuration;
		// An active wall gets the whole extra amount added, not only the change since the last
		// update.
		if (active) {
			timer += RewardManager.instance.rewardData.extraCoinWallDuration;
		}
	}
}
