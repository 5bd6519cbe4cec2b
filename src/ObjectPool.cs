using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace ObjectPooling {
	/// <summary>
	/// Keeps recycled copies of each prefab for its next Spawn. Copies are made in the active scene,
	/// so those destroyed with it are dropped rather than handed out again.
	/// </summary>
	public static class ObjectPool {
		static readonly ConditionalWeakTable<GameObject, List<GameObject>> recycled = new ConditionalWeakTable<GameObject, List<GameObject>>();
		static readonly ConditionalWeakTable<GameObject, GameObject> prefabOf = new ConditionalWeakTable<GameObject, GameObject>();

		public static GameObject Spawn(GameObject prefab, Transform parent, Vector3 position, Quaternion rotation) {
			List<GameObject> list = recycled.GetOrCreateValue(prefab);
			list.RemoveAll(x => x == null);

			if (list.Count == 0) {
				GameObject copy = Object.Instantiate(prefab, position, rotation, parent);
				prefabOf.Add(copy, prefab);
				return copy;
			}

			GameObject obj = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
			obj.transform.SetParent(parent);
			obj.transform.position = position;
			obj.transform.rotation = rotation;
			obj.SetActive(true);
			return obj;
		}

		/// <summary>
		/// An object the pool did not make has no prefab to go back to, so it is destroyed.
		/// </summary>
		public static void Recycle(GameObject obj) {
			if (!prefabOf.TryGetValue(obj, out GameObject prefab)) {
				Object.Destroy(obj);
				return;
			}

			obj.SetActive(false);
			List<GameObject> list = recycled.GetOrCreateValue(prefab);
			if (!list.Contains(obj)) { list.Add(obj); }
		}
	}
}
