/*
 * Reports objects that enter the tray's trigger. Collectible tags raise CollectedPrize with the
 * Prize component. Coin tags raise CollectedCoin, remove Normal coins from the spawner's list and
 * pass the object to Recycle. Other tags are ignored.
 */
using UnityEngine;

public class CollectionTray : MonoBehaviour {

	public static event System.EventHandler<CoinEventArgs> CollectedCoin = delegate { };
	public static event System.EventHandler<PrizeEventArgs> CollectedPrize = delegate { };

	private void OnTriggerEnter(Collider other) {
		switch (other.tag) {
			case "Collectible":
				CollectedPrize(null, new PrizeEventArgs(other.GetComponent<Prize>()));
				break;
			case "Coin":
				Coin coin = other.GetComponent<Coin>();
				CollectedCoin(null, new CoinEventArgs(coin));

				if (coin.data.type == CoinType.Normal) {
					Spawner.instance.spawnedCoins.Remove(coin);
				}

				other.gameObject.Recycle();

				break;
		}
	}
}

public class CoinEventArgs : System.EventArgs {
	public Coin coin;

	public CoinEventArgs(Coin coin) {
		this.coin = coin;
	}
}

public class PrizeEventArgs : System.EventArgs {
	public Prize prize;

	public PrizeEventArgs(Prize prize) {
		this.prize = prize;
	}
}
