using System;
using UnityEngine;

[Serializable]
public class Collection {

    [SerializeField]
    string collectionName;

    [SerializeField]
    int uniqueId;

    /// <summary>
    /// The mesh that all coins in this collection will use. 
    /// Applied in C_PropertySetter.
    /// </summary>
    [SerializeField]
    Mesh mesh;

    /// <summary>
    /// Optional. Is applied to outer layer of the mesh.
    /// Can be null. In that case, it wont spawn an outer object.
    /// </summary>
    [SerializeField]
    Material outerMaterial;

    /// <summary>
    /// Optional. The mesh that all coins in this collection will use
    /// for collision logic.
    /// Applied in C_PropertySetter.
    /// Can be null, in that case the regular mesh will be used.
    /// </summary>
    [SerializeField]
    Mesh collisionModel;

    /// <summary>
    /// Optional. The drag that all coins will get.
    /// 
    /// Set to "-1" to not use it. When the value is anything but -1, it
    /// will set the drag to the specified value.
    /// </summary>
    [SerializeField]
    float drag;

    /// <summary>
    /// Is how many collectibles are in this collections.
    /// 
    /// This is the way to determine if the player has found
    /// a unique coin.
    /// </summary>
    [SerializeField]
    int amountOfCollectibles;

    /// <summary>
    /// The collectibles itself, every index in the list represents
    /// a unique index.
    /// 
    /// Which in turn corresponds to a collectionMaterial of the same index.
    /// </summary>
    [SerializeField]
    public Collectible[] collectibles;

    /// <summary>
    /// The look that every coin with the corresponding index in the 
    /// collectibles array, will have.
    /// 
    /// Copies to look to the exact clone that Properties.cs handles.
    /// 
    /// </summary>
    [SerializeField]
    public Material[] collectibleMaterials;

    /// <summary>
    /// C.O.I.N. collider type. Collider types supported:
    /// 
    /// SPHERE: A simple sphere collider. Default.
    /// MESH: A convex mesh collider.
    /// </summary>
    [SerializeField]
    CollectibleCollider collectibleColliderType;

    // -1 if not used, else the mass of the rigidbody
    [SerializeField]
    int mass = 100;

    // -1 if not used, else the rigidbody will be set to this
    [SerializeField]
    int dropOffValue = 3;

    [SerializeField]
    int amountOfRewards;

    /// <summary>
    /// Until all of the collectables in this array are collected,
    /// CollectionUI will keep showing up.
    /// </summary>
    [SerializeField]
    public Tier[] tiers;

    [SerializeField]
    CollectionAchievementID achievementID;

    [SerializeField]
    float scale = 1.5f;

    [SerializeField]
    public bool rotateFix;

    [SerializeField]
    public int currentTier;

    /// <summary>
    /// One count per collectible, matched by index to collectibles and collectibleMaterials.
    /// </summary>
    public int[] collected;

    /// <summary>
    /// When starting the game, this method will be called.
    /// It resets the completed state of every tier.
    /// </summary>
    internal void Init() {
        for (int i = 0; i < tiers.Length; i++) {
            tiers[i].Completed = false;
        }
    }

    /// <summary>
    /// A tier is complete only when every collectible in this collection reaches the required
    /// amount, so one zero count blocks it.
    /// </summary>
    public bool CheckIfTierComplete(Tier r) {

        for (int i = 0; i < collected.Length; i++) {
            if (collected[i] < r.RequiredAmount)
                return false;
        }

        r.Completed = true;
        
        return true;
    }

    public void CheckIfTierComplete() {
        if(currentTier > tiers.Length) {
            return;
        }

        // Moves forward at most one tier per call and raises TierCompleted with the tier just
        // finished.
        if(Tiers.Length > 0 && currentTier < Tiers.Length && !Tiers[currentTier].Completed && CheckIfTierComplete(Tiers[currentTier])) {
            currentTier++;

            TierCompleted(this, new RewardEventArgs(Tiers[currentTier - 1]));
        }

        // Fires on every call once all tiers are done, not only on the call that finishes the last
        // one.
        if(currentTier >= tiers.Length) {
            CollectionMaxedOut(this, null);
        }
    }

    public int[] Collected {
        get {
            return collected;
        }

        set {
            collected = value;
        }
    }

    public int AmountOfCollectibles {
        get {
            return amountOfCollectibles;
        }

        set {
            amountOfCollectibles = value;
        }
    }

    public Mesh Mesh {
        get {
            return mesh;
        }

        set {
            mesh = value;
        }
    }

    public Material OuterMaterial {
        get {
            return outerMaterial;
        }

        set {
            outerMaterial = value;
        }
    }

    public string CollectionName {
        get {
            return collectionName;
        }

        set {
            collectionName = value;
        }
    }

    public Collectible[] Collectibles {
        get {
            return collectibles;
        }

        set {
            collectibles = value;
        }
    }

    public Material[] CollectibleMaterials {
        get {
            return collectibleMaterials;
        }

        set {
            collectibleMaterials = value;
        }
    }

    public int Mass {
        get {
            return mass;
        }

        set {
            mass = value;
        }
    }

    public int DropOffValue {
        get {
            return dropOffValue;
        }

        set {
            dropOffValue = value;
        }
    }

    public int AmountOfRewards {
        get {
            return amountOfRewards;
        }

        set {
            amountOfRewards = value;
        }
    }

    public Tier[] Tiers {
        get {
            return tiers;
        }

        set {
            tiers = value;
        }
    }

    public int UniqueId {
        get {
            return uniqueId;
        }
        set {
            uniqueId = value;
            // Save data is keyed by this id, so changing it breaks the link to existing progress.
            Debug.LogWarning("UniqueID of collection[" + CollectionName + "] has been modified! \nThis might affect player SaveData!");
        }
    }

    public CollectibleCollider CollectibleColliderType {
        get {
            return collectibleColliderType;
        }

        set {
            collectibleColliderType = value;
        }
    }

    public static event EventHandler<RewardEventArgs> TierCompleted = delegate { };
    public static event EventHandler CollectionMaxedOut = delegate { };

    public Mesh CollisionModel {
        get {
            return collisionModel;
        }

        set {
            collisionModel = value;
        }
    }

    public float Drag {
        get {
            return drag;
        }

        set {
            drag = value;
        }
    }

    public float Scale {
        get {
            return scale;
        }

        set {
            scale = value;
        }
    }

    public CollectionAchievementID AchievementID {
        get {
            return achievementID;
        }

        set {
            achievementID = value;
        }
    }
}
