/*
 * Shows a completion banner with particles when a collection tier completes. The tier-completed
 * event starts a coroutine that waits until no menu is open and no prize presentation is running.
 * It then fills the two texts, sets up and plays the first particle system, and asks the UI
 * manager to show the panel. Continue stops every particle system and hides the panel again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CollectionCompletedUI : MonoBehaviour {

    public ParticleSystem[] particleSystems;
    public ParticleSystemRenderer[] particleEmitters;
    public Text collectionCompletedText;
    public Text collectionRewardText;
    
    public PresentPrizeEffect prizePresentation;

    private void Awake()
    {
        Collection.TierCompleted += OnTierCompleted;
    }

    private void OnDestroy()
    {
        Collection.TierCompleted -= OnTierCompleted;
    }

    private void PlayAll(Collection c)
    {
        collectionCompletedText.text = "COMPLETED " + c.CollectionName.ToUpper();
        // Indexes the tier before currentTier, so currentTier must be at least 1 when this runs;
        // the text manager supplies the reward text for that tier index.
        collectionRewardText.text = "REWARD: \n" + TierTextManager.instance.GetText(c.Tiers[c.currentTier-1].CollectionReward, c.currentTier-1).ToUpper();

        // Integer division: 7 collectibles give 14 particles, more than 100 give 0, and 0
        // collectibles throws.
        int amountforparticleSystems = 100 / c.AmountOfCollectibles;

        particleEmitters[0].material = c.collectibleMaterials[Random.Range(0, c.collectibleMaterials.Length)];
        particleEmitters[0].mesh = c.Mesh;
        particleSystems[0].maxParticles = amountforparticleSystems;
        particleSystems[0].Play();
    }

    private void OnTierCompleted(object sender, System.EventArgs e)
    {
        StartCoroutine(ShowTierCompleted(sender as Collection));
    }

    private IEnumerator ShowTierCompleted(Collection c)
    {
        yield return new WaitForSeconds(0.1f);

        while(UIManager.instance.MenuIsActive() || prizePresentation.showingPrize)
        {
            yield return null;
        }

        Debug.Log("show all");

        PlayAll(c);
        UIManager.instance.ShowCompletedCollection();
    }

    public void Continue()
    {
        StopAll();
        UIManager.instance.HideCompletedCollection();
    }

    private void StopAll()
    {
        for (int i = 0; i < particleSystems.Length; i++)
        {
                particleSystems[i].Stop();
        }
    }
}
