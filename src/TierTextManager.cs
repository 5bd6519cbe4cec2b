using UnityEngine;

public class TierTextManager : MonoBehaviour {
	public static TierTextManager instance;

	void Awake() {
		if (instance == null) { instance = this; } else { Destroy(this); }
	}

	/// <summary>
	/// tierIndex is zero-based, so tier index 1 puts "2" in the text.
	/// </summary>
	public string GetText(CollectionReward reward, int tierIndex) {
		return string.Format(RewardManager.instance.collectionRewardText.Find(x => x.reward == reward).text, tierIndex + 1);
	}
}
