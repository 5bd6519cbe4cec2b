/*
 * Holds tag name constants for comparing against GameObject tags.
 */
using UnityEngine;

public class TagManager : MonoBehaviour
{
    public const string COIN = "Coin";
    public const string COLLECTIBLE = "Collectible";
}
