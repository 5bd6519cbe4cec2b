/*
 * Holds the parts of one collectible's entry in the collection menu (counter text, checkmark
 * image, mesh filter and renderer) behind plain properties that CollectionUI fills in. While the
 * menu is open, each frame it hides the mesh's object outside a vertical band and shows it inside.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectibleUI : MonoBehaviour {

    [SerializeField]
    Text counter;
    [SerializeField]
    Image checkmark;
    [SerializeField]
    MeshFilter meshFilter;
    [SerializeField]
    MeshRenderer meshRenderer;

    /// <summary>
    /// Set true by UIManager's opened-menu event and false by its closed-menu event; while false,
    /// Update changes nothing, so the mesh keeps its last active state.
    /// </summary>
    bool checkBounds;

    public Text Counter {
        get {
            return counter;
        }

        set {
            counter = value;
        }
    }

    public Image Checkmark {
        get {
            return checkmark;
        }

        set {
            checkmark = value;
        }
    }

    public MeshFilter MeshFilter {
        get {
            return meshFilter;
        }

        set {
            meshFilter = value;
        }
    }

    public MeshRenderer MeshRenderer {
        get {
            return meshRenderer;
        }

        set {
            meshRenderer = value;
        }
    }

    void Awake() {
        UIManager.ClosedCollectionMenu += (sender, args) => checkBounds = false; // save a method lol

        UIManager.OpenedCollectionMenu += (sender, args) => checkBounds = true; // save a method lol
    }

    void Update() {
        if(checkBounds) {
            // The band is world y from -5 to 5 inclusive: y = 5.2 hides the mesh, y = 5 keeps it
            // shown.
            if(meshFilter.transform.position.y > 5f || meshFilter.transform.position.y < -5f) {
                meshFilter.gameObject.SetActive(false);
            }
            else {
                meshFilter.gameObject.SetActive(true);
            }
        }
    }

}
