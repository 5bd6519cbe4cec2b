/// <summary>
/// Coin kinds, numbered from zero; Normal is the default value.
/// </summary>
public enum CoinType {
	Normal,
	Big,
	BigCoinDropper,
	CoinRain,
	PrizeDrop,
	XP,
	AlternateCurrency,
	HighValue,
	HighValue5,
	HighValue10,
	HighValueCoinDropper,
	CoinWallActivator,
	Tornado
}
