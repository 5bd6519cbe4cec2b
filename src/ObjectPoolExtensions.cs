using ObjectPooling;
using UnityEngine;

/// <summary>
/// Spawn and Recycle through ObjectPool; positions and rotations are world space.
/// </summary>
public static class ObjectPoolExtensions {
	public static GameObject Spawn(this GameObject prefab, Transform parent, Vector3 position, Quaternion rotation) {
		return ObjectPool.Spawn(prefab, parent, position, rotation);
	}

	public static T Spawn<T>(this T prefab, Transform parent, Vector3 position, Quaternion rotation) where T : Component {
		return ObjectPool.Spawn(prefab.gameObject, parent, position, rotation).GetComponent<T>();
	}

	public static T Spawn<T>(this T prefab, Vector3 position, Quaternion rotation) where T : Component {
		return prefab.Spawn(null, position, rotation);
	}

	// Placed as the prefab is; the caller lays it out under the parent.
	public static T Spawn<T>(this T prefab, Transform parent) where T : Component {
		return prefab.Spawn(parent, prefab.transform.position, prefab.transform.rotation);
	}

	public static void Recycle(this GameObject obj) {
		ObjectPool.Recycle(obj);
	}

	public static void Recycle(this Component obj) {
		ObjectPool.Recycle(obj.gameObject);
	}
}
