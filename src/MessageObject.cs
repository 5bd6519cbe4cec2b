using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One pop-up message whose text, shine and base shine scale in and out in a staggered order.
/// </summary>
public class MessageObject : MonoBehaviour
{
    public static event EventHandler Destroyed = delegate { };

    public Image shine;
    public Image baseShine;
    public Text text;
    public CustomParticleSystem particles;

    private CanvasGroup myCanvasGroup;

    private void Awake()
    {
    }

    /// <summary>
    /// The text is reset to one first, because a recycled instance was left at zero by Hide and
    /// ScaleFrom needs the final scale as its target; the shines start at zero and scale in.
    /// </summary>
    public void Show(float time, iTween.EaseType easeType)
    {
        text.transform.localScale = Vector3.one;
        shine.transform.localScale = Vector3.zero;
        baseShine.transform.localScale = Vector3.zero;


        iTween.ScaleFrom(text.gameObject, iTween.Hash("scale", Vector3.one * 5, "time", time, "easeType", easeType));
        // Particles burst 0.1 s before the text settles; time must exceed 0.1 for a non-negative
        // delay.
        particles.EmitWithDelay(50, time - 0.1f);
        iTween.ScaleTo(shine.gameObject, iTween.Hash("scale", Vector3.one, "delay", 0.1f, "time", time, "easeType", easeType));
        iTween.ScaleTo(baseShine.gameObject, iTween.Hash("scale", Vector3.one, "delay", 0.2f, "time", time, "easeType", easeType));
    }

    /// <summary>
    /// Reverse stagger: text first, then base shine after 0.1 s, shine after 0.2 s, so the whole
    /// hide takes time + 0.2 s.
    /// </summary>
    public void Hide(float time, iTween.EaseType easeType)
    {
        iTween.ScaleTo(text.gameObject, iTween.Hash("scale", Vector3.zero, "time", time, "easeType", easeType));
        iTween.ScaleTo(baseShine.gameObject, iTween.Hash("scale", Vector3.zero, "delay", 0.1f, "time", time, "easeType", easeType));
        iTween.ScaleTo(shine.gameObject, iTween.Hash("scale", Vector3.zero, "delay", 0.2f, "time", time, "easeType", easeType));
    }
}
