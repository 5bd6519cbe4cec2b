using UnityEngine;

/// <summary>
/// Apple Game Center counterpart of GPGSManager. This build talks to Google Play Games only, so it
/// has nothing to do; GameServicesManager requires it on its GameObject.
/// </summary>
public class GameCenterManager : MonoBehaviour
{
}
