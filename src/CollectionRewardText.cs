/// <summary>
/// A reward's description; "{0}" in the text stands for the tier's number.
/// </summary>
[System.Serializable]
public class CollectionRewardText {
	public CollectionReward reward;
	public string text;
}
