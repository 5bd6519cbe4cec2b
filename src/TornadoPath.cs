/*
 * Serializable pairing of a display color with an ordered array of path transforms.
 */
using UnityEngine;

[System.Serializable]
public class TornadoPath {
	public Color color;
	public Transform[] path;
}
