/*
 * Builds one UI panel per collection once player data has loaded, then keeps those panels current.
 * Panels and their CollectionUI components are kept in two parallel lists. On tier completion or
 * prize collection, the matching panel is found by the collection's UniqueId and its text and
 * values are refreshed. Reset destroys every panel and empties both lists, so SetUpCollections can
 * build them again.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectionUIManager : MonoBehaviour {

    public GameObject collectionContainer;
    public GameObject collectionPanelPrefab;

    private List<GameObject> collectionPanels = new List<GameObject>();
    private List<CollectionUI> collectionUIs = new List<CollectionUI>();

    private void Awake()
    {
        Collection.TierCompleted += OnTierCompleted;
        CollectionTray.CollectedPrize += OnCollectedPrize;
        Persistence.FinishedLoadingPlayerData += OnLoadedComplete;
    }

    private void OnDestroy()
    {
        Collection.TierCompleted -= OnTierCompleted;
        CollectionTray.CollectedPrize -= OnCollectedPrize;
        Persistence.FinishedLoadingPlayerData -= OnLoadedComplete;
    }

    private void OnLoadedComplete(object sender, System.EventArgs e)
    {
        SetUpCollections();
    }

    public void SetUpCollections()
    {
        // Without a prior Reset, each call appends a new full set of panels to both lists.
        for (int i = 0; i < CollectionsManager.instance.Collections.Count; i++)
        {
            Collection c = CollectionsManager.instance.Collections[i];
            GameObject panel = Instantiate(collectionPanelPrefab, transform.position, Quaternion.identity);
            panel.transform.SetParent(collectionContainer.transform, false);
            panel.transform.localPosition = Vector3.zero;
            collectionUIs.Add(panel.GetComponent<CollectionUI>());
            panel.GetComponent<CollectionUI>().SetCollection(c);
            panel.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            collectionPanels.Add(panel);

            // This loop runs inside the outer loop, so every panel built so far is refreshed after
            // each addition: with 3 collections the first panel is updated three times.
            for (int k = 0; k < collectionUIs.Count; k++)
            {
                collectionUIs[k].UpdateValues();
            }
        }
    }

    private void OnTierCompleted(object sender, RewardEventArgs e)
    {
        Collection c = sender as Collection;

        for (int i = 0; i < collectionUIs.Count; i++)
        {
            if (collectionUIs[i].collection.UniqueId == c.UniqueId)
            {
                collectionUIs[i].UpdateText(c);
                collectionUIs[i].UpdateValues();
            }
        }
    }

    private void OnCollectedPrize(object sender, PrizeEventArgs e)
    {
        // The prize's collectible names its collection by ID, and the panels are matched against
        // that collection.
        Collection c = CollectionsManager.instance.GetCollection(e.prize.data.collectible.collectionID);

        for (int i = 0; i < collectionUIs.Count; i++)
        {
            if (collectionUIs[i].collection.UniqueId == c.UniqueId)
            {
                collectionUIs[i].UpdateText(c);
                collectionUIs[i].UpdateValues();
            }
        }
    }

    public void Reset()
    {
        for (int i = 0; i < collectionPanels.Count; i++)
        {
            Destroy(collectionPanels[i]);
        }
        collectionPanels.Clear();
        collectionUIs.Clear();
    }
}
