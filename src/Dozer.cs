/*
 * Moves the pusher back and forth along z between minZ and maxZ, keeping its start x and y, and
 * refills the player's drops as it goes. Its speed is speed plus the reward bonus, scaled by curve
 * evaluated at the fraction of the full distance still left to minZ.
 */
using UnityEngine;

[System.Serializable]
public class DozerData {
	public Vector3Serialized curPos;
}

public class Dozer : MonoBehaviour {

	public float minZ, maxZ;
	public float speed;
	float currentSpeed;
	public bool move;
	public float offset;
	Vector3 startPos, target;
	float distance;
	public DozerData data;

	public AnimationCurve curve;
	float speedMultiplier = 0.5f;
	int currentDrop = 1;

	Rigidbody myRigidbody;

	float refillStep;
	bool checkDrops;

	private void Awake()
	{
		startPos = transform.position;
		target = new Vector3(startPos.x, startPos.y, minZ);
		distance = Vector3.Distance(startPos, target);

		myRigidbody = GetComponent<Rigidbody>();

		Spawner.DroppedCoin += OnDroppedCoin;
		Persistence.FinishedLoadingPlayerData += OnLoadingComplete;
		RewardManager.IncreasedDropAmount += OnUpdatedDropAmount;
	}

	private void OnDestroy()
	{
		Spawner.DroppedCoin -= OnDroppedCoin;
		Persistence.FinishedLoadingPlayerData -= OnLoadingComplete;
		RewardManager.IncreasedDropAmount -= OnUpdatedDropAmount;
	}

	private void FixedUpdate()
	{
		if (move) {
			speedMultiplier = curve.Evaluate(Vector3.Distance(transform.position, new Vector3(startPos.x, startPos.y, minZ)) / distance);

            myRigidbody.MovePosition(Vector3.MoveTowards(new Vector3(startPos.x, startPos.y, transform.position.z), target, Time.deltaTime * (speed + RewardManager.instance.rewardData.dozerSpeed) * speedMultiplier));
            if (transform.position.z <= maxZ + offset)
			{
				target = new Vector3(startPos.x, startPos.y, minZ);
				// Turning back toward minZ restarts the drop thresholds from the first step.
				currentDrop = 1;
			}
			if (transform.position.z >= minZ - offset)
			{
				target = new Vector3(startPos.x, startPos.y, maxZ);
			}

			//Give drops when moving to minZ
			if (target.z == minZ) {
				// refillStep = 4 / (dropLimit + 1). With dropLimit 7 it is 0.5, so drops are
				// granted as z passes 1.5, 2.0, 2.5 and so on. Each dropped coin also bumps
				// currentDrop, moving the next threshold one step further.
				if (transform.position.z >= 1 + refillStep * currentDrop) {                     
					Player.instance.AddDropAmount(1);
					currentDrop++;
				}
			}
		}
	}

	void OnDroppedCoin(object sender, System.EventArgs e) {
		currentDrop++;
	}

	void OnLoadingComplete(object sender, System.EventArgs e)
	{
		refillStep = 4f / (Player.instance.dropLimit + 1);
	}

	void OnUpdatedDropAmount(object sender, System.EventArgs e)
	{
		refillStep = 4f / (Player.instance.dropLimit + 1);
	}
}
