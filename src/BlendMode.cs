/// <summary>
/// Material blend states that ShaderChanger sets up on a Standard material.
/// </summary>
public enum BlendMode {
	Opaque,
	Cutout,
	Fade,
	Transparent
}
