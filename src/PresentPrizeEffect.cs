using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows each collected prize at the centre of the view, then flies it into the collections button.
/// Only one prize is presented at a time.
/// </summary>
public class PresentPrizeEffect : MonoBehaviour {

    public Camera mainCamera;
    public RectTransform collectionsButton;
    public Transform prizeContainer;
    public float showAtCenterFor;

    public GameObject testObject;

    private Transform lastPrize;
    bool animating = false;

    Vector3 startPosition;
    Quaternion startRotation;

    public Text text;
    public CustomParticleSystem shineEffect;
    public bool showingPrize = false;

    private void Awake()
    {
        CollectionTray.CollectedPrize += OnPrizeCollected;
        // Kept so RecycleLastPrize can put the container back after each prize has flown off and
        // shrunk.
        startPosition = prizeContainer.position;
        startRotation = prizeContainer.rotation;
    }

    private void OnDestroy()
    {
        CollectionTray.CollectedPrize -= OnPrizeCollected;
    }

    private void Start()
    {
        transform.rotation = mainCamera.transform.rotation;
        transform.position = mainCamera.transform.position;
    }

    void Update()
    {

    }

    private void OnPrizeCollected(object sender, PrizeEventArgs e)
    {
        // Every collection starts its own routine. The routines queue behind lastPrize rather than
        // interrupting one another.
        StartCoroutine(PresentPrizeEffectRoutine(e.prize));
    }

    private IEnumerator PresentPrizeEffectRoutine(Prize prize)
    {
        //disable the collider until it's sent back to the pool
        if (prize.GetComponent<Collider>())
        {
            // Collider and physics stay off while the prize waits and flies. RecycleLastPrize
            // turns both back on.
            prize.GetComponent<Collider>().enabled = false;
        }
        prize.GetComponent<Rigidbody>().isKinematic = true;
        prize.data.ignoreForSave = true;

        //if we are already presenting a prize, wait for it to be done
        while (lastPrize != null && lastPrize != prize || UIManager.instance.MenuIsActive())
            yield return null;

        // Reached only when no other prize holds lastPrize and no menu is active. Since && binds
        // before ||, an open menu also holds back the prize that is already lastPrize.
        text.text = CollectionsManager.instance.GetCollection(prize.data.collectible.collectionID).CollectionName.ToUpper();

        lastPrize = prize.transform;
        showingPrize = true;
        yield return new WaitForEndOfFrame();
        StartMovement();
    }

    private void StartMovement()
    {
        //move the last prize to the middle of the camera and center its x and y so it is in
        //position to start its journey into the collections menu button
        lastPrize.transform.SetParent(prizeContainer);
        // SetParent keeps the world scale, so the local scale is reset to the container's unit
        // scale.
        lastPrize.transform.localScale = Vector3.one;

        Vector3 rotation = Vector3.zero;
        if (lastPrize.GetComponent<Prize>().data.collectible.rotateFix)
        {
            // Collectibles flagged rotateFix are tilted -90 degrees about local X for the
            // presentation.
            rotation = new Vector3(-90, 0, 0);
        }

        // When the 1 s move ends, iTween calls MoveObject on this object. The rotation runs
        // alongside it with no callback.
        iTween.MoveTo(lastPrize.gameObject, iTween.Hash("position", Vector3.zero, "islocal", true, "time", 1.0f, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "MoveObject", "oncompletetarget", this.gameObject));
        iTween.RotateTo(lastPrize.gameObject, iTween.Hash("rotation", rotation, "islocal", true, "time", 1.0f));
    }

    //move the object towards the collections button
    void MoveObject()
    {
        //start rotating
        prizeContainer.GetComponent<AutoRotate>().enabled = true;

        //emit the particles
        shineEffect.Emit(300);

        //play sound
        SoundManager.instance.PlayClip("PrizeCollect",true,true);

        //move the prize holder towards the corner
        //scale it a bit before
        iTween.ScaleTo(text.gameObject, iTween.Hash("scale", Vector3.one, "time", .5f, "easetype", iTween.EaseType.easeOutBack, "onstart", "DisableRotate", "onstarttarget", this.gameObject));
        // Both text tweens start together. With showAtCenterFor = 2, the name grows from 0 to 0.5
        // s, stays until 2 s and is gone by 2.5 s.
        iTween.ScaleTo(text.gameObject, iTween.Hash("scale", Vector3.zero, "delay", showAtCenterFor, "time", .5f, "easetype", iTween.EaseType.easeInBack));
        Debug.Log(collectionsButton.transform.position);
        // The button's world x and y are used as local coordinates, with z fixed at 10. When the
        // move finishes, PunchCollectionsButton runs.
        iTween.MoveTo(prizeContainer.gameObject, iTween.Hash("x", collectionsButton.transform.position.x, "y", collectionsButton.transform.position.y, "z", 10, "islocal", true, "delay", showAtCenterFor, "time", 1.0f, "easetype", iTween.EaseType.easeInSine, "oncomplete", "PunchCollectionsButton", "oncompletetarget", this.gameObject));
        // The shrink starts 0.5 s after the move and lasts 1 s. It ends at showAtCenterFor + 1.5
        // s, while the punch is still running.
        iTween.ScaleTo(prizeContainer.gameObject, iTween.Hash("scale", Vector3.zero, "delay", showAtCenterFor + .5f, "time", 1.0f, "easetype", iTween.EaseType.easeOutSine));
    }

    //Play a punch scale animation on the collections button
    void PunchCollectionsButton()
    {
        // RecycleLastPrize runs when this 1 s punch ends, after the container has fully shrunk.
        iTween.PunchScale(collectionsButton.gameObject, iTween.Hash("amount", new Vector3(.5f, .5f, .5f), "time", 1.0f, "easeType", iTween.EaseType.easeInOutSine, "oncomplete", "RecycleLastPrize", "oncompletetarget", this.gameObject));
    }

    void DisableRotate()
    {
        prizeContainer.GetComponent<AutoRotate>().enabled = true;
    }

    /// <summary>
    /// Undoes every change made for the presentation and frees the next queued prize.
    /// </summary>
    void RecycleLastPrize()
    {
        lastPrize.transform.localScale = Vector3.one;
        if (lastPrize.GetComponent<Collider>())
        {
            lastPrize.GetComponent<Collider>().enabled = true;
        }
        lastPrize.GetComponent<Rigidbody>().isKinematic = false;

        prizeContainer.localScale = Vector3.one;
        prizeContainer.transform.position = startPosition;
        prizeContainer.GetComponent<AutoRotate>().enabled = false;
        prizeContainer.transform.rotation = startRotation;
        
        animating = false;

        //tell the prize to return to the pool and reset it
        lastPrize.GetComponent<Prize>().Reset();
        lastPrize.Recycle();

        showingPrize = false;

        // Cleared last. Waiting routines check lastPrize every frame and continue once it is null.
        lastPrize = null;
    }
}
