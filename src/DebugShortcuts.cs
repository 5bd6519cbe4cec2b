/*
 * Empty component; it adds no fields or behaviour.
 */
using UnityEngine;

public class DebugShortcuts : MonoBehaviour {

}
