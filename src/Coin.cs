/*
 * Defines a coin's serialized type and values, along with the pooled coin body. While the coin is
 * active, a non-Big coin's mass grows from startMass toward double as it moves away along z from
 * -9.71. A Big coin instead fires a one-time ground impact blast on collision. OnEnable gives the
 * coin a downward launch velocity, and OnDisable calls ResetCoin to turn a morphed coin back into
 * the spawner's normal coin prefab.
 */
using UnityEngine;

[System.Serializable]
public class CoinData
{
	[Header("Coin Type")]
	public CoinType type;
	public int value;
	public int dropOffValue;
}

public class Coin : MonoBehaviour
{
	public CoinData data;
	public GameObjectData gameObjectData;

	public CustomParticleSystem mainTransformEffect;
	public CustomParticleSystem secondaryTransformEffect;

	internal bool doneEffect;

	Rigidbody myRigidbody;
	MeshFilter myMeshFilter;
	MeshRenderer myMeshRenderer;
	float startMass;

	static float distanceToCenter;

	internal bool limitX;
	internal bool morphed;

	private float magnitude;
	private Vector3 distanceTo;

	private void Awake() {
		myRigidbody = GetComponent<Rigidbody>();
		myMeshFilter = GetComponent<MeshFilter>();
		myMeshRenderer = GetComponent<MeshRenderer>();
		startMass = myRigidbody.mass;

		Persistence.FinishedLoadingPlayerData += LoadedAllComplete;
	}

	private void OnDestroy() {
		Persistence.FinishedLoadingPlayerData -= LoadedAllComplete;
	}

	public void LoadGameObjectData() {
		transform.position = gameObjectData.position.Vector3;
		transform.rotation = gameObjectData.rotation.Quaternion;
	}

	private void OnEnable() {
		myRigidbody.velocity = new Vector3(0, -6.66f, 0);
		limitX = false;
	}

	private void OnDisable() {
		ResetCoin();
	}

	private void Update() {
		if (data.type != CoinType.Big) {
			distanceTo = new Vector3(0f, 0f, -9.71f) - new Vector3(0f, 0f, transform.position.z);
			distanceTo.y = 0;
			// Example with startMass 2 at z -5.71: distance 4, magnitude 0.75, mass Round(3.5) =
			// 4. Within one unit of -9.71 the magnitude clamps to 0 and the mass stays 2.
			magnitude = Mathf.Clamp(1 - 1 / distanceTo.magnitude, 0, 1);

			myRigidbody.mass = Mathf.Round(Mathf.Clamp(startMass + (startMass * magnitude), startMass, startMass * 2f));
		}

		// limitX is cleared on enable. While it is set, x speed is capped at GameManager's
		// maxXVelocity and keeps its sign.
		if (limitX) {
			Vector3 velocity = myRigidbody.velocity;
			if (Mathf.Abs(velocity.x) > GameManager.instance.maxXVelocity) {
				myRigidbody.velocity = new Vector3(Mathf.Sign(velocity.x) * GameManager.instance.maxXVelocity, velocity.y, velocity.z);
			}
		}
	}

	public void OnCollisionEnter(Collision collision) {
		if (collision != null && collision.collider != null)
			if (data.type == CoinType.Big) {
				if (!doneEffect) {
					Ray ray = new Ray(transform.position, Vector3.down);
					RaycastHit hit = new RaycastHit();

					Debug.DrawRay(ray.origin, ray.direction, Color.green, 10f);
					// doneEffect is set only when the ray hits something within 15 units, so a Big
					// coin tries again on each collision until then.
					if (Physics.Raycast(ray, out hit, 15f)) {
						Vector3 hitPosition = hit.point;

						CameraShake.instance.ShakeCamera(0.25f, 10f, Camera.main, true);
						if (GameSettings.instance.data.Vibration) { Handheld.Vibrate(); }

						Collider[] hitColliders = Physics.OverlapSphere(hitPosition, 10f);
						for (int i = 0; i < hitColliders.Length; i++) {

							Rigidbody rb = hitColliders[i].GetComponent<Rigidbody>();

							if (rb != null && rb != myRigidbody) {
								if (rb.transform.position.z < hitPosition.z) {
									// The force falls off with distance to this coin: 175000 / 5 =
									// 35000 at 5 units. The coin's own body is skipped.
									rb.AddExplosionForce(175000f * (1f /Vector3.Distance(rb.transform.position, transform.position)), hitPosition, 100f, 3.0f);
								}
							}
						}

						doneEffect = true;
					}
				}
			}
	}

	public void ResetCoin() {
		if (morphed) {
			iTween.Stop(gameObject);

			myMeshFilter.sharedMesh = Spawner.instance.coinPrefab.GetComponent<MeshFilter>().sharedMesh;
			myMeshRenderer.sharedMaterial = Spawner.instance.coinPrefab.GetComponent<MeshRenderer>().sharedMaterial;
			transform.localScale = Spawner.instance.coinPrefab.transform.localScale;

			data.value = Spawner.instance.coinPrefab.data.value;
			data.dropOffValue = Spawner.instance.coinPrefab.data.dropOffValue;
			data.type = CoinType.Normal;

		}
		// Cleared on every reset so a recycled Big coin can blast again.
		doneEffect = false;
	}

	void LoadedAllComplete(object sender, System.EventArgs e) {
		// Lets physics move the coin once player data has finished loading.
		myRigidbody.isKinematic = false;
	}
}
