/// <summary>
/// Flags that record which of five tooltips have already been shown.
/// </summary>
[System.Serializable]
public class ToolTipsShown {
	public bool shownMainGame;
	public bool shownFreeChipsShop;
	public bool shownCollections;
	public bool shownBoosters;
	public bool shownShake;
}
