/*
 * Mirrors a scroll position onto a Slider and fades the slider's handle out once scrolling stops.
 * The scroll callbacks pass in the normalized position, and ValueChanged compares it with the
 * slider's current value to decide whether it is moving or still. While moving, the handle is
 * shown at targetAlpha; when still, an iTween fade to zero starts. The flags isMoving,
 * isFadingOut, isFadedOut and pointerDown hold the state, and Update starts a fade whenever none
 * of them is set.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class SliderScrollRect : MonoBehaviour
{
    private Slider slider;
    public Image sliderHandleImage;

    /// <summary>
    /// Duration in seconds of the fade to zero alpha.
    /// </summary>
    public float fadeOutSpeed = 0.75f;
    public float targetAlpha;

    private bool pointerDown;
    private bool isFadingOut;
    private bool isFadedOut;
    private bool isMoving;
    private Color startColor;

    private void Awake()
    {
        slider = GetComponent<Slider>(); startColor = sliderHandleImage.color;
    }

    private void Update()
    {
        if(!pointerDown && !isMoving && !isFadingOut && !isFadedOut)
        {
            FadeOut();
        }
    }

    public void UpdateSliderNormalizedYPos(Vector2 value)
    {
        // Compared before assigning, since after the assignment the two values would be equal.
        ValueChanged(slider.normalizedValue, value.y);
        slider.normalizedValue = value.y;
    }

    public void UpdateSliderNormalizedXPos(Vector2 value)
    {
        ValueChanged(slider.normalizedValue, value.x);
        slider.normalizedValue = value.x;
    }

    private void ValueChanged(float value, float newValue)
    {
        // The scrollbar is no longer used
        if (Mathf.Abs(value - newValue) < 0.0005f)
        {
            isMoving = false;

            if (!isFadingOut)
            {
                FadeOut();
            }
        }
        // The scrollbar is being used
        else if (Mathf.Abs(value - newValue) > 0.001f)
        {
            // Stops a running fade so it cannot overwrite the alpha just set.
            iTween.Stop(gameObject);

            isMoving = true;
            isFadingOut = false;
            ChangeAlpha(targetAlpha);
            isFadedOut = false;

            // Near either end (below 0.01 or above 0.99) isMoving is cleared, so Update fades the
            // handle even while the value still changes there.
            if (newValue < 0.01f || newValue > 0.99f)
            {
                isMoving = false;
            }
        }
    }

    private void ChangeAlpha(float value)
    {
        sliderHandleImage.color = new Color(startColor.r, startColor.g, startColor.b, value);
    }

    private void FadeOut()
    {
        // Returns while the pointer is held or a fade is running or done, so at most one fade
        // tween runs at a time.
        if (isFadingOut == true || isFadedOut == true || pointerDown == true)
        {
            return;
        }

        isFadingOut = true;

        iTween.Stop(gameObject);

        iTween.ValueTo(gameObject, iTween.Hash
        (
            "from", sliderHandleImage.color.a,
            "to", 0.0f,
            "time", fadeOutSpeed,
            "onupdatetarget", gameObject,
            "onupdate", "ChangeAlpha",
            "oncomplete", "OnFadedOut"
        ));
    }

    private void OnFadedOut()
    {
        iTween.Stop(gameObject);

        // Keeps Update from starting new fades until movement clears the flag again.
        isFadedOut = true;
        isFadingOut = false;
    }

    public void OnPointerDown()
    {
        pointerDown = true;
    }

    public void OnPointerUp()
    {
        pointerDown = false;
    }
}
