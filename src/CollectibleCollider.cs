/// <summary>
/// Collider shapes for a collectible; None, value zero, is the default.
/// </summary>
public enum CollectibleCollider {
	None,
	Box,
	Capsule,
	Sphere,
	Mesh,
	CustomMesh
}
