using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CollectionsManager : ScriptableObject {

    protected static CollectionsManager _instance;

    [Header("Drop Rate configurations")]
    [SerializeField]
    float collectionReduceFactor;

    [SerializeField]
    float collectibleReduceFactor;

    [SerializeField]
    bool DebugChanceCalculations;

    [Space(15f)]
    [SerializeField]
    List<int> usedUniqueIds;

    [Space(15f)]
    [SerializeField]
    List<Collection> collections;

    // Voodoo magic to determine ended collections and tiers...
    List<CollectionData> collectionData;

    internal int totalAmountOfUniquePrizes;
    internal int totalAmountOfCollectedUniquePrizes;

    public static CollectionsManager instance {
        get {
            if (_instance == null) {
                _instance = Resources.Load("CollectionsManager") as CollectionsManager;
            }
            return _instance;
        }
    }

    public List<Collection> Collections {
        get {
            if(collections == null) {
                collections = new List<Collection>();
            }
            return collections;
        }

        set {
            collections = value;
        }
    }

    public void NoPlayerDataFound() {
        for(int i = 0; i < Collections.Count; i++) {
            Collections[i].Init();
        }
    }

    public void FinishedLoading() {
        InitCollections();
    }

    public void InitCollections() {
        for (int i = 0; i < Collections.Count; i++) {
            Collections[i].Init();
        }

        LoadCollections();

        GetTotalAmountOfUniquePrizes();
    }

    /// <summary>
    /// Loads the player its collections. Gets 
    /// called when player starts the game.
    /// 
    /// </summary>
    public void LoadCollections() {
        if (Player.instance != null) { // Bad hack
            if (Player.instance.data.collectionSaveData == null) {
                Player.instance.data.collectionSaveData = new List<CollectionData>();
            }
            // Shares the player's list, so entries added while saving are written into the player
            // data directly.
            collectionData = Player.instance.data.collectionSaveData;
        }

        if (collectionData == null) {
            collectionData = new List<CollectionData>();
        }

        for(int i = 0; i < collections.Count; i++) {
            CollectionData cData = GetCollectionDataWithUniqueId(collections[i].UniqueId);
            if (cData == null) {
                // A collection without save data starts with zero counts sized to
                // AmountOfCollectibles.
                collections[i].collected = new int[collections[i].AmountOfCollectibles];
            }
            else {
                // A collection that gained collectibles since the save gets zero counts for them.
                System.Array.Resize(ref cData.collected, Mathf.Max(cData.collected.Length, collections[i].AmountOfCollectibles));
                collections[i].collected = cData.collected;
                int currentTier = 0;
                // Counts how many tiers the loaded counts already satisfy, which also marks those
                // tiers as completed.
                for (int j = 0; j < collections[i].Tiers.Length; j++) {
                    if (collections[i].CheckIfTierComplete(collections[i].Tiers[j])) {
                        currentTier++;
                    }
                }
                collections[i].currentTier = currentTier;
            }
        }
        Debug.Log("Finished loading");
    }

    /// <summary>
    /// Only call this method from player ONLY!
    /// </summary>
    public void SaveCollections() {
        // Needs Player.instance, so this must not be called before the player exists.
        collectionData = Player.instance.data.collectionSaveData;
        for (int i = 0; i < Collections.Count; i++) {
            CollectionData cData = GetCollectionDataWithUniqueId(collections[i].UniqueId);
            if(cData != null) {
                cData.collected = Collections[i].Collected;
            }
            else {
                CollectionData temp = new CollectionData();
                temp.uniqueId = Collections[i].UniqueId;
                temp.collected = Collections[i].Collected;
                collectionData.Add(temp);
            }
        }
        Player.instance.SaveCollections(collectionData);
    }

    public CollectionData GetCollectionDataWithUniqueId(int uniqueId) {
        return collectionData.Find(x => x.uniqueId == uniqueId);
    }

    public Collection GetCollectionWithUniqueId(int uniqueId) {
        return collections.Find(x => x.UniqueId == uniqueId);
    }

    /// <summary>
    /// Adds a collection to the list. This is used in the Collection Creator.
    /// </summary>
    /// <param name="data"></param>
    public void AddCollection(Collection data) {
        // Gives a new collection an id that is not yet in usedUniqueIds before it is added.
        data.UniqueId = GetRandomUniqueId();
        Collections.Add(data);
    }

    /// <summary>
    /// Removes a collection from the list. This is used in the Collection Creator.
    /// </summary>
    public void RemoveCollection(Collection col) {
        for (int i = 0; i < Collections.Count; i++) {

            for(int j = 0; j < Collections[i].Collectibles.Length; j++) {
                // Collectibles store the position of their collection, so those that come after
                // the removed one move down by one to stay valid.
                if(Collections[i].Collectibles[j].collectionID > Collections.IndexOf(col)) {
                    Collections[i].Collectibles[j].collectionID--;
                }
            }
        }

        usedUniqueIds.Remove(col.UniqueId);
        Collections.Remove(col);
    }

    /// <summary>
    /// Clears the collections list. This is used in the Collection Creator.
    /// </summary>
    public void ClearCollections() {
        for(int i = 0; i < Collections.Count; i++) {
            usedUniqueIds.Remove(Collections[i].UniqueId);
        }
        Collections.Clear();
    }

    /// <summary>
    /// Increments the amount of collected for the collectible with the help of the specified
    /// collectible object.
    /// </summary>
    /// <param name="c"></param>
    public void IncrementCollectible(Collectible c) {
        if (Collections[c.collectionID] != null) {
            // collectionID is a list position and index is a slot in collected; either one out of
            // range throws.
            Collections[c.collectionID].Collected[c.index]++;
            Collections[c.collectionID].CheckIfTierComplete();
        }
    }

    public void GetTotalAmountOfUniquePrizes() {
        totalAmountOfUniquePrizes = 0;
        for (int i = 0; i < collections.Count; i++) {
            totalAmountOfUniquePrizes += collections[i].AmountOfCollectibles;
        }
    }

    public int GetTotalAmountOfCollectedUniquePrizes() {
        int ret = 0;
        for(int i = 0; i < collections.Count; i++) {
            for(int j = 0; j < collections[i].collected.Length; j++) {
                // A collectible counts as found once it has been collected at least once, whatever
                // the number.
                if (collections[i].collected[j] > 0) {
                    ret++;
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Returns a collection at the given index.
    /// </summary>
    /// <param name="index"></param>
    public Collection GetCollection(int index) {
        if(index < Collections.Count) {
            return Collections[index];
        }
        else {
            return null;
        }
    }

    /// <summary>
    /// Searches in the list for the exact collection object and returns its index. Returns '0' when
    /// the object it could not find.
    /// </summary>
    public int GetCollectionIndex(Collection c) {
        for(int i = 0; i < Collections.Count; i++) {
            if (Collections[i].Equals(c)) {
                return i;
            }
        }
        Debug.LogError("Index could not be found!");
        return 0;
    }

    /// <summary>
    /// Returns a unique material for the collectible. Used in the Coin's Properties script.
    /// </summary>
    /// <param name="collectibleIndex">
    /// The index of the collectible.
    /// </param>
    /// <param name="collectionIndex">
    /// The collection where the collectible resides.
    /// </param>
    /// <returns>
    /// The material that was picked.
    /// </returns>
    public Material GetMaterialForCollectible(int collectibleIndex, int collectionIndex) {
        Collection c = Collections[collectionIndex];
        return c.CollectibleMaterials[collectibleIndex];
    }

    /// <summary>
    /// Returns a valid UniqueID that has not been assigned yet.
    /// </summary>
    /// <returns></returns>
    public int GetRandomUniqueId() {
        if(usedUniqueIds == null) {
            usedUniqueIds = new List<int>();
        }

        // Enumerable.Range takes a start and a count, so this covers 1000 to 10998 with the used
        // ids left out.
        var source = Enumerable.Range(1000, 9999).Where(randomValue => !usedUniqueIds.Contains(randomValue));

        System.Random random = new System.Random();
        // The bound shrinks with the number of used ids, so the picked position stays inside the
        // remaining candidates.
        int randomNumber = random.Next(0, 9000 - 1 - usedUniqueIds.Count);

        int newRandomValue = source.ElementAt(randomNumber);
        Debug.Log(newRandomValue);

        usedUniqueIds.Add(newRandomValue);

        return newRandomValue;
    }

    /// <summary>
    /// Recalculates the unique ids and adds them to the list.
    /// Used when manually changing save-data.
    /// </summary>
    public void RefreshUniqueIds() {
        if(usedUniqueIds == null) {
            Debug.LogError("List of used unique IDs is null");
            return;
        }

        usedUniqueIds.Clear();
        for (int i = 0; i < Collections.Count; i++) {
            usedUniqueIds.Add(Collections[i].UniqueId);
            Debug.Log(usedUniqueIds[i]);
        }
    }

    /// <summary>
    /// This method is for debugging purposes only.
    /// It resets all collected collectibles.
    /// </summary>
    public void ResetCollected() {
        for (int i = 0; i < collections.Count; i++) {
            Collections[i].Collected = new int[Collections[i].Collectibles.Length];
        }
        Debug.Log("Cleared all Collected collectibles.");
    }

    /// <summary>
    /// Picks a new Collectible based on drop-chance settings.
    /// More info can be found in GameSettings.pdf
    /// </summary>
    /// <returns></returns>
    public Collectible GetCollectible() {

        return PickCollectible(PickCollection());
    }

    private Collection PickCollection() {
        List<float> weightPercentagesBeforeProcessing = new List<float>();

        // Every collection starts from an equal share of 100, for example 25 each for four
        // collections.
        float amountOfCollections = 100f / collections.Count;

        for (int i = 0; i < collections.Count; i++) {
            Collection curCol = collections[i];
            // Maxed-out collections keep only the base share.
            if (curCol.currentTier >= curCol.tiers.Length) {
                weightPercentagesBeforeProcessing.Add(amountOfCollections);
                continue;
            }

            int totalCollected = 0;
            float weight = amountOfCollections;

            int priority = 0;

            // Adds 10 for each tier still left, so collections with more remaining tiers are
            // favoured.
            weight += (curCol.Tiers.Length - curCol.currentTier) * 10;

            for (int j = 0; j < curCol.AmountOfCollectibles; j++) {
                totalCollected += curCol.Collected[j];

                int tmp = curCol.Tiers[curCol.currentTier].RequiredAmount - curCol.Collected[j];
                if (tmp > 0) {
                    priority += tmp;
                }
            }

            if(totalCollected != 0) {
                // Adds more weight when few coins are collected per collectible and when few are
                // still missing for the current tier.
                weight += amountOfCollections * ((float) curCol.AmountOfCollectibles / totalCollected) / priority;
            }

            weightPercentagesBeforeProcessing.Add(weight);
        }


        float totalWeight = 0f;
        for (int i = 0; i < weightPercentagesBeforeProcessing.Count; i++) {
            totalWeight += weightPercentagesBeforeProcessing[i];
        }

        List<float> weightPercentagesCollection = new List<float>();
        for (int i = 0; i < weightPercentagesBeforeProcessing.Count; i++) {
            weightPercentagesCollection.Add((weightPercentagesBeforeProcessing[i] / totalWeight) * 100f);
        }

        // Same cumulative percentage pick as the coin types. A null result is possible only if
        // rounding leaves the sum below the draw.
        float randomNumberCollection = UnityEngine.Random.Range(0f, 100f);
        Collection ret2 = null;
        float lowerBoundCollection = 0;

        for (int i = 0; i < weightPercentagesCollection.Count; i++) {
            lowerBoundCollection += weightPercentagesCollection[i];
            if (randomNumberCollection < lowerBoundCollection) {
                ret2 = collections[i];
                break;
            }
        }

        return ret2;
    }

    private Collectible PickCollectible(Collection collection) {
        List<float> weightPercentagesCollection = new List<float>();
        float amountOfCollectibles = 100f / collection.AmountOfCollectibles;

        for (int i = 0; i < collection.AmountOfCollectibles; i++) {

            int totalCollected = collection.Collected[i];

            if (totalCollected == 0) {
                weightPercentagesCollection.Add(amountOfCollectibles);
                continue;
            }

            // Each collectible already owned has its weight divided by its count times
            // collectibleReduceFactor. With 4 collectibles, a base of 25 and a factor of 2, one
            // held three times weighs 25 / 6.
            float collectionWeight = amountOfCollectibles / (totalCollected * collectibleReduceFactor);
            weightPercentagesCollection.Add(collectionWeight);
        }

        float totalWeight = 0f;
        for(int i = 0; i < weightPercentagesCollection.Count; i++) {
            totalWeight += weightPercentagesCollection[i];
        }

        List<float> weightPercentagesCollectible = new List<float>();
        for(int i = 0; i < weightPercentagesCollection.Count; i++) {
            weightPercentagesCollectible.Add((weightPercentagesCollection[i] / totalWeight) * 100f);
        }

        float randomNumberCollectible = UnityEngine.Random.Range(0f, 100f);
        Collectible ret2 = null;
        float lowerBoundCollectible = 0;

        for (int i = 0; i < weightPercentagesCollection.Count; i++) {
            lowerBoundCollectible += weightPercentagesCollectible[i];
            if (randomNumberCollectible < lowerBoundCollectible) {
                ret2 = collection.Collectibles[i];
                break;
            }
        }

        return ret2;
    }
}
