/// <summary>
/// Collection achievement keys, numbered from zero; SheriffBadge is the default value.
/// </summary>
public enum CollectionAchievementID {
	SheriffBadge,
	MetalNugget,
	Boots,
	Horseshoe,
	Barrel,
	Tnt,
	CowSkull,
	Diamond,
	RoyalFlushSpades,
	RoyalFlushHearts,
	RoyalFlushDiamonds,
	RoyalFlushClubs
}
