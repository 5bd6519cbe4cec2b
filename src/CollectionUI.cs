/*
 * Builds and refreshes the screen for one Collection. SetCollection stores the collection, spawns
 * one CollectibleUI per collectible under the container, and then writes the name, tier and reward
 * texts and each collectible's progress. It must run before UpdateText or UpdateValues, since both
 * read the stored collection and UpdateValues also reads the spawned UI list by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles the UI for the collectable screen.
/// </summary>
public class CollectionUI : MonoBehaviour {

    internal Collection collection;

    public Text collectionName;

    public Text currentTier;

    public Text currentReward;

    public Text nextReward;

    public GameObject CollectiblesContainer;

    public GameObject CollectibleUI_Prefab;

    /// <summary>
    /// Filled in collectible order; UpdateValues indexes it from 0 up to AmountOfCollectibles.
    /// </summary>
    List<CollectibleUI> collectibleUIs = new List<CollectibleUI>();

    public static event EventHandler<RewardEventArgs> ClaimedReward = delegate { };

    /// <summary>
    /// Gets called when the collectable screen gets loaded. This method
    /// spawns all of the collectables and gives them the corresponding look.
    /// </summary>
    /// <param name="c"></param>
    public void SetCollection(Collection c) {
        collection = c;
        SetCollectibles(collection.Collectibles);

        //Update Text
        UpdateText(c);
        UpdateValues();
    }

    public void SetCollectibles(Collectible[] collectibles) {
        for (int i = 0; i < collectibles.Length; i++) {

            Collectible collectible = collectibles[i];
            GameObject cloned_C_UI_Coin = Instantiate(CollectibleUI_Prefab);
            cloned_C_UI_Coin.transform.SetParent(CollectiblesContainer.transform, false);

            if (collection == null) {
                return;
            }

            CollectibleUI ui = cloned_C_UI_Coin.GetComponent<CollectibleUI>();

            ui.MeshFilter.mesh = collection.Mesh;
            // The material is looked up in CollectionsManager through the collectible's own index
            // and collection ID.
            ui.MeshRenderer.material = CollectionsManager.instance.GetMaterialForCollectible(collectible.index, collectible.collectionID);
            if (collection.OuterMaterial != null) {
                // A collection with an outer material gets its inner material switched to opaque
                // blending.
                ShaderChanger.SetupMaterialWithBlendMode(ui.MeshRenderer.material, BlendMode.Opaque);
            }

            if (collection.rotateFix) {
                ui.MeshRenderer.transform.rotation = Quaternion.Euler(-90, 0, 0);
            }

            collectibleUIs.Add(ui);
        }
    }

    internal void UpdateText(Collection c) {
        collectionName.text = collection.CollectionName.ToUpper();

        if (c.currentTier > 0) {
            // Shows the reward of the last completed tier: at currentTier 2 it reads tiers[1], and
            // at 0 the text is blank.
            currentReward.text = TierTextManager.instance.GetText(collection.tiers[collection.currentTier - 1].CollectionReward,collection.currentTier - 1).ToUpper();
        } else {
            currentReward.text = string.Empty;
        }
        currentTier.text = "TIER " + collection.currentTier;
        // While a tier remains, the next reward is tiers[currentTier]; once currentTier reaches
        // the tier count, the completed message is shown instead.
        if (collection.currentTier < collection.tiers.Length) {
            nextReward.text = TierTextManager.instance.GetText(c.tiers[c.currentTier].CollectionReward, collection.currentTier).ToUpper();
        } else {
            nextReward.text = ("COMPLETED ALL TIERS!");
        }
    }

    internal void UpdateValues() {
        for (int i = 0; i < collection.AmountOfCollectibles; i++) {
            int temp = collection.currentTier;
            // After all tiers are done, progress is measured against the last tier, so a
            // collection with 3 tiers at currentTier 3 uses tiers[2].
            if (temp >= collection.Tiers.Length) {
                temp = collection.Tiers.Length - 1;
            }

            collectibleUIs[i].Counter.text = (collection.Collected[i] + "/" + collection.Tiers[temp].RequiredAmount);

            if (collection.Collected[i] >= collection.Tiers[temp].RequiredAmount) {
                collectibleUIs[i].Checkmark.gameObject.SetActive(true);
            } else {
                collectibleUIs[i].Checkmark.gameObject.SetActive(false);
            }
        }
    }

}
