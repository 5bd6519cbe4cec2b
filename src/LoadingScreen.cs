/*
 * Plays the loading screen's intro and outro and tells listeners when the outro has finished.
 * Start hides the text, lifts the object, makes the background transparent and tweens everything
 * in; when the object's bounce ends, CompleteOpeningAnimation turns on the per-frame spin. When
 * SceneLoader raises LoadingComplete, ClosingAnimation stops the spin, shrinks the object and text
 * and fades the background. When the object's shrink ends, the Complete event is raised, which
 * SceneLoader answers by unloading the LoadingScreen scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour
{
    /// <summary>
    /// Starts as an empty delegate, so raising it with no subscribers does not throw.
    /// </summary>
    public static event EventHandler Complete = delegate {};

    public Rigidbody objectToRotate;
    public Image backgroundImage;
    public Text loadingText;

    /// <summary>
    /// Per-axis weights from 0 to 1; they are multiplied by speed to give degrees per second.
    /// </summary>
    [Range(0, 1)]
    public float xRotation;
    [Range(0, 1)]
    public float yRotation;
    [Range(0, 1)]
    public float zRotation;

    public float speed;

    /// <summary>
    /// False until the opening bounce completes; ClosingAnimation clears it again.
    /// </summary>
    private bool rotate = false;

    private void Awake()
    {
        // The event is static, so the handler is removed in OnDestroy to stop calls reaching a
        // destroyed screen.
        SceneLoader.LoadingComplete += OnLoadingDataComplete;
    }

    private void OnDestroy()
    {
        SceneLoader.LoadingComplete -= OnLoadingDataComplete;
    }

    // Start is called before the first frame update
    void Start()
    {
        loadingText.transform.localScale = Vector3.zero;
        // Starts at y 6, and OpeningAnimation drops it to y 5.5 with a bounce.
        objectToRotate.transform.position = new Vector3(0, 6, 90);
        // White at zero alpha; ChangeAlpha later writes black, so the background turns black as it
        // fades in.
        backgroundImage.color = new Color(1, 1, 1, 0);
        OpeningAnimation();
    }

    // Update is called once per frame
    void Update()
    {
        // Space replays the intro and the 1 key runs the outro at any time.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            OpeningAnimation();
        }
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            ClosingAnimation();
        }

        if (rotate)
        {
            // Rotates in local space; for example yRotation 1 and speed 90 give 90 degrees per
            // second about y.
            objectToRotate.transform.Rotate(new Vector3(xRotation, yRotation, zRotation) * Time.deltaTime * speed);
        }
    }

    private void OpeningAnimation()
    {
        // Only this tween reports completion, and it is what starts the spin.
        iTween.MoveTo
        (
            objectToRotate.gameObject,
            iTween.Hash
            (
                "y", 5.5f,
                "time", 1.0f,
                "easeType", iTween.EaseType.easeOutBounce,
                "oncompletetarget", gameObject,
                "oncomplete", "CompleteOpeningAnimation"
            )
        );

        iTween.ScaleTo
        (
            loadingText.gameObject,
            iTween.Hash
            (
                "scale", Vector3.one,
                "time", 1.0f,
                "easeType", iTween.EaseType.easeOutBack
            )
        );

        // Calls ChangeAlpha each frame with values going from 0 to 1 over 0.2 s.
        iTween.ValueTo
        (
            gameObject,
            iTween.Hash
            (
                "from", 0,
                "to", 1,
                "time", 0.2f,
                "onupdatetarget", gameObject,
                "onupdate", "ChangeAlpha"
            )
        );
    }

    private void ClosingAnimation()
    {
        // Clears any physics spin as well as the scripted one.
        objectToRotate.angularVelocity = Vector3.zero;
        rotate = false;

        // Complete is raised when this 0.25 s shrink ends, while the 0.5 s text shrink and the
        // fade (0.2 s delay plus 0.2 s) are still running.
        iTween.ScaleTo
        (
            objectToRotate.gameObject,
            iTween.Hash
            (
                "scale", Vector3.zero,
                "time", 0.25f,
                "oncompletetarget", gameObject,
                "oncomplete", "CompleteLoading",
                "easeType", iTween.EaseType.easeInBack
            )
        );

        iTween.ScaleTo
        (
            loadingText.gameObject,
            iTween.Hash
            (
                "scale", Vector3.zero,
                "time", 0.5f,
                "easeType", iTween.EaseType.easeInBack
            )
        );

        iTween.ValueTo
        (
            gameObject,
            iTween.Hash
            (
                "from", 1,
                "to", 0,
                "delay", 0.2f,
                "time", 0.2f,
                "onupdatetarget", gameObject,
                "onupdate", "ChangeAlpha"
            )
        );
    }

    /// <summary>
    /// Receives the tweened value and applies it as the alpha of a black color.
    /// </summary>
    private void ChangeAlpha(float value)
    {
        backgroundImage.color = new Color(0, 0, 0, value);
    }

    private void CompleteOpeningAnimation()
    {
        rotate = true;
    }

    private void CompleteLoading()
    {
        Complete(this, null);
    }

    /// <summary>
    /// Raised by SceneLoader when the target scene has finished loading.
    /// </summary>
    private void OnLoadingDataComplete(object sender, EventArgs e)
    {
        ClosingAnimation();
    }
}
