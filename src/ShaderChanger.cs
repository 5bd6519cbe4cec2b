using UnityEngine;

/// <summary>
/// Sets a Standard-shader material's blend state, as the material inspector does for each mode.
/// </summary>
public static class ShaderChanger {
	// Blend factors as numbered by UnityEngine.Rendering.BlendMode.
	const int Zero = 0, One = 1, SrcAlpha = 5, OneMinusSrcAlpha = 10;

	public static void SetupMaterialWithBlendMode(Material material, BlendMode mode) {
		bool solid = mode == BlendMode.Opaque || mode == BlendMode.Cutout;
		material.SetOverrideTag("RenderType", mode == BlendMode.Opaque ? "" : solid ? "TransparentCutout" : "Transparent");
		material.SetInt("_SrcBlend", mode == BlendMode.Fade ? SrcAlpha : One);
		material.SetInt("_DstBlend", solid ? Zero : OneMinusSrcAlpha);
		material.SetInt("_ZWrite", solid ? 1 : 0);
		SetKeyword(material, "_ALPHATEST_ON", mode == BlendMode.Cutout);
		SetKeyword(material, "_ALPHABLEND_ON", mode == BlendMode.Fade);
		SetKeyword(material, "_ALPHAPREMULTIPLY_ON", mode == BlendMode.Transparent);
		// -1 is the shader's own queue; 2450 is AlphaTest, 3000 Transparent.
		material.renderQueue = mode == BlendMode.Opaque ? -1 : solid ? 2450 : 3000;
	}

	static void SetKeyword(Material material, string keyword, bool on) {
		if (on) { material.EnableKeyword(keyword); } else { material.DisableKeyword(keyword); }
	}
}
