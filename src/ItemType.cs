/// <summary>
/// Says whether an item is bought through IAP or AlternateCurrency.
/// </summary>
public enum ItemType {
	IAP,
	AlternateCurrency
}
