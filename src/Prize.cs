/*
 * Turns a pooled placeholder into the physical prize for one collectible, and back again. SetPrize
 * strips the previous collider and child shells. It then takes mesh, materials, drop-off value,
 * scale, mass, drag and collider type from the collectible's collection, and gives every collider
 * the prize physics material. The rigidbody becomes non-kinematic once player data has loaded, and
 * a prize that falls below y = -100 is moved up and returned to the pool.
 */
using ObjectPooling;
using UnityEngine;

/// <summary>
/// Per-prize state: the collectible, its drop-off value copied from the collection, and a flag to
/// leave the prize out of saving.
/// </summary>
[System.Serializable]
public class PrizeData
{
    public Collectible collectible;
    public int dropOffValue;
    public bool ignoreForSave;
}

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class Prize : MonoBehaviour {

    public GameObjectData gameObjectData;

    public PrizeData data;

    private MeshFilter myMeshFilter;
    private MeshRenderer myMeshRenderer;
    private Rigidbody myRigidbody;

    public PhysicMaterial prizePhysicsMaterial;
    public CustomParticleSystem sparkles;

    private void Awake()
    {
        myMeshFilter = GetComponent<MeshFilter>();
        myMeshRenderer = GetComponent<MeshRenderer>();
        // May be null; the rigidbody steps below are skipped in that case.
        myRigidbody = GetComponent<Rigidbody>();
        Persistence.FinishedLoadingPlayerData += LoadedAllComplete;
    }

    private void OnDestroy()
    {
        Persistence.FinishedLoadingPlayerData -= LoadedAllComplete;
    }

    private void Start()
    {
        // Sparkles for one second when the prize first starts.
        sparkles.PlayForSeconds(1f);
    }

    private void Update()
    {
        if (transform.position.y < -100)
        {
            transform.position = new Vector3(0, 100, 0);
            gameObject.Recycle();
        }
    }

    public void SetPrize(Collectible collectible, bool changeScale)
    {
        // Child renderers (an outer shell from a previous SetPrize) are removed whether or not a
        // collider exists.
        if (gameObject.GetComponent<Collider>())
        {
            Destroy(gameObject.GetComponent<Collider>());
        }
        MeshRenderer[] renderers = gameObject.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            if (renderers[i].gameObject != gameObject)
            {
                Destroy(renderers[i].gameObject);
            }
        }

        data.ignoreForSave = false;
        // A fresh PrizeData sets dropOffValue back to 0 and ignoreForSave to false before the
        // collection fills them in.
        data = new PrizeData();
        data.collectible = collectible;
        Collection c = CollectionsManager.instance.GetCollection(collectible.collectionID);
        // For an unknown collection, this returns after setting the collectible; this call then
        // sets no name, mesh, material or collider.
        if(c == null)
        {
            return;
        }
        this.name = c.CollectionName;
        data.collectible.rotateFix = c.rotateFix;
        myMeshFilter.mesh = c.Mesh;
        myMeshRenderer.material = CollectionsManager.instance.GetMaterialForCollectible(collectible.index, collectible.collectionID);

        // The shell is a child with the same mesh at 1.01 scale, drawn with the outer material
        // around the main one.
        if (c.OuterMaterial != null)
        {
            GameObject go = new GameObject();
            MeshFilter outerFilter = go.AddComponent<MeshFilter>();
            MeshRenderer outerRenderer = go.AddComponent<MeshRenderer>();
            outerFilter.mesh = c.Mesh;
            outerRenderer.material = c.OuterMaterial;
            go.transform.SetParent(transform, false);
            go.transform.localScale = new Vector3(1.01f, 1.01f, 1.01f);
        }
        data.dropOffValue = c.DropOffValue;

        if (changeScale)
        {
            transform.localScale = new Vector3(c.Scale, c.Scale, c.Scale);
        }

        if (myRigidbody != null)
        {
            myRigidbody.mass = c.Mass;
            myRigidbody.drag = c.Drag;
        }

        switch (c.CollectibleColliderType)
        {
            case CollectibleCollider.None:
                break;
            case CollectibleCollider.Box:
                gameObject.AddComponent<BoxCollider>();
                break;
            case CollectibleCollider.Capsule:
                gameObject.AddComponent<CapsuleCollider>();
                break;
            case CollectibleCollider.Sphere:
                gameObject.AddComponent<SphereCollider>();
                break;
            case CollectibleCollider.Mesh:
                // A MeshCollider added to an object with a MeshFilter takes that filter's mesh,
                // set above from the collection. Convex is needed for it to collide while the
                // rigidbody is non-kinematic.
                MeshCollider collider = gameObject.AddComponent<MeshCollider>();
                collider.convex = true;
                break;
            case CollectibleCollider.CustomMesh:
                MeshCollider colliderTwo = gameObject.AddComponent<MeshCollider>();
                colliderTwo.sharedMesh = c.CollisionModel;
                colliderTwo.convex = true;
                break;
        }

        // Destroy runs at the end of the frame, so the collider removed at the top is still found
        // here and also gets the material.
        Collider[] cs = gameObject.GetComponents<Collider>();
        for (int i = 0; i < cs.Length; i++)
        {
            cs[i].material = prizePhysicsMaterial;
        }
    }

    private void LoadedAllComplete(object sender, System.EventArgs e)
    {
        if(myRigidbody != null)
        {
            myRigidbody.isKinematic = false;
        }
    }

    public void Reset()
    {
        // Unlike SetPrize, this removes child renderers only when a collider exists.
        this.name = "PrizePlaceholder";

        Debug.Log("Reset prize");
        if (gameObject.GetComponent<Collider>())
        {
            Destroy(gameObject.GetComponent<Collider>());
            MeshRenderer[] renderers = gameObject.GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                if (renderers[i].gameObject != gameObject)
                {
                    Destroy(renderers[i].gameObject);
                }
            }
        }
    }
}
