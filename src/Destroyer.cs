/*
 * Works like CollectionTray but raises DestroyedCoin and DestroyedPrize instead, so listeners can
 * handle these triggers apart from collections.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour {

	public static event System.EventHandler<CoinEventArgs> DestroyedCoin = delegate { };
	public static event System.EventHandler<PrizeEventArgs> DestroyedPrize = delegate { };

	private void OnTriggerEnter(Collider other) {
		switch (other.tag) {
			case "Collectible":
				DestroyedPrize(null, new PrizeEventArgs(other.GetComponent<Prize>()));
				break;
			case "Coin":
				Coin coin = other.GetComponent<Coin>();
				DestroyedCoin(null, new CoinEventArgs(coin));

				if (coin.data.type == CoinType.Normal) {
					Spawner.instance.spawnedCoins.Remove(coin);
				}

				other.gameObject.Recycle();

				break;
		}
	}
}
