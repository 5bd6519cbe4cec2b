using UnityEngine;

/// <summary>
/// Holds the collectible index and the collectible's collection index.
/// Is a serializable class.
/// </summary>

[System.Serializable]
public class Collectible {

    /// <summary>
    /// The unique index of the collectible.
    /// 
    /// Used for player save-data.
    /// </summary>
    public int index;

    /// <summary>
    /// The index of the collection that this specific 
    /// collectible is stored to.
    /// 
    /// Used for player save-data
    /// </summary>
    public int collectionID;

    /// <summary>
    /// Just something to compensate for the quickly scaled objects
    /// and to prevent them from colliding with one and other...
    /// </summary>
    public bool rotateFix;

    /// <summary>
    /// Both values are used as array indices into the collections list and its collected counts.
    /// </summary>
    public Collectible(int index, int collectionID) {
        this.index = index;
        this.collectionID = collectionID;
    }

}
