// BoosterManager scales the camera shake by the number, so keep these values.
public enum ShakeType {
	None = 0,
	Low = 1,
	Medium = 2,
	High = 3
}
