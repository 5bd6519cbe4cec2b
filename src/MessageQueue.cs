/*
 * Pops up short text messages at a fixed set of screen spots, with each message holding one spot
 * for its whole life. ShowMessage starts a coroutine that waits for a free spot, claims a random
 * one and spawns a pooled message near it with a random tilt and a font chosen by color. The
 * coroutine then shows the message, hides it after hideAFter seconds and recycles it, and finally
 * frees the spot and returns any randomly drawn font. Spot flags and the font list are shared by
 * all running coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a font with the shine sprite drawn behind the message; lookups by color match against the
/// font's name.
/// </summary>
[System.Serializable]
public class MessageFont
{
    public Font font;
    public Sprite shine;
}

public class MessageQueue : MonoBehaviour
{
    /// <summary>
    /// The first instance becomes the singleton; any later one destroys its GameObject.
    /// </summary>
    public static MessageQueue instance;

    public RectTransform originPoint;
    public RectTransform messagePrefab;
    public RectTransform messageContainer;
    public List<MessageFont> fontColors;
    public MessageFont defaultFont;

    public List<MessageSpot> messageSpots;

    [Header("Customization")]
    public float timeToShow;
    /// <summary>
    /// Seconds a message stays fully shown before it starts to hide.
    /// </summary>
    public float hideAFter;
    public iTween.EaseType easeType;

    private List<RectTransform> prevObjects;
    private bool done;

    private int count;

    private RectTransform comboText;

    private float sizeY;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        MessageObject.Destroyed += OnDestroyed;
    }

    private void OnDestroy()
    {
        MessageObject.Destroyed -= OnDestroyed;
    }

    // Start is called before the first frame update
    void Start()
    {
        prevObjects = new List<RectTransform>();
        done = true;
        sizeY = messagePrefab.sizeDelta.y;
    }

    // Update is called once per frame
    void Update()
    {
        // Pressing M queues ten messages with random fonts; those that find no free spot wait in
        // their coroutines.
        if (Input.GetKeyDown(KeyCode.M))
        {
            for (int i = 0; i < 10; i++)
            {
                ShowMessage("COIN RAIN!", false, "random");
            }
        }
    }

    private MessageFont GetMessageFont(string color)
    {
        // A "random" draw removes the font from the list, so running messages don't share it; it
        // is added back when that message ends.
        if (color == "random")
        {
            MessageFont font = fontColors[UnityEngine.Random.Range(0, fontColors.Count)];
            fontColors.Remove(font);
            return font;
        }
        else
        {
            for (int i = 0; i < fontColors.Count; i++)
            {
                // Only the font name is lower-cased, so color must be lower case; "gold" matches a
                // font named "Gold_Font". If no font matches, defaultFont is returned.
                if (fontColors[i].font.name.ToLower().Contains(color))
                {
                    return fontColors[i];
                }
            }

            return defaultFont;
        }
    }

    private MessageSpot GetRandomSpot()
    {
        // Picks an index at random and retries by recursion until it hits a free spot, so at least
        // one spot must be free when it is called.
        MessageSpot spot = messageSpots[UnityEngine.Random.Range(0, messageSpots.Count)];

        if (!spot.isOccupied)
        {
            // Marked before returning, so the next coroutine cannot take the same spot.
            spot.isOccupied = true;
            return spot;
        }
        else
        {
            return GetRandomSpot();
        }
    }

    private bool AllSpotsOccupied()
    {
        for (int i = 0; i < messageSpots.Count; i++)
        {
            if(!messageSpots[i].isOccupied)
            {
                return false;
            }
        }

        return true;
    }

    public void ShowMessage(string newMessage, bool combo, string color)
    {
        StartCoroutine(ShowMessagePopup(newMessage, color));
    }

    private IEnumerator ShowMessagePopup(string message, string color)
    {
        // Polls once per frame until any spot is free.
        while (AllSpotsOccupied())
        {
            yield return new WaitForEndOfFrame();
        }

        // No yield comes between the check and this claim, so another coroutine cannot take the
        // last free spot in between.
        MessageSpot spot = GetRandomSpot();
        // The instance comes from Spawn under messageContainer and is handed back with Recycle
        // when it is done.
        MessageObject m = messagePrefab.Spawn(messageContainer).GetComponent<MessageObject>();

        m.transform.localScale = Vector3.one;

        m.text.text = message;
        MessageFont messageFont = GetMessageFont(color);
        m.text.font = messageFont.font;
        m.shine.sprite = messageFont.shine;

        // Random tilt of up to 12.5 degrees either way.
        m.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.Range(-12.5f, 12.5f)));

        RectTransform currentRect = m.GetComponent<RectTransform>();

        // Random offset of up to 75 units on x and y around the spot; z stays the same.
        currentRect.localPosition = new Vector3(spot.transform.localPosition.x + UnityEngine.Random.Range(-75f, 75f), 
                                                spot.transform.localPosition.y + UnityEngine.Random.Range(-75f, 75f),
                                                spot.transform.localPosition.z);

        yield return new WaitForEndOfFrame();

        m.Show(timeToShow, iTween.EaseType.easeOutBack);
        SoundManager.instance.PlayClip("MessageShow", true, true);

        yield return new WaitForSeconds(hideAFter);

        // Hiding takes half of timeToShow.
        m.Hide(timeToShow / 2, iTween.EaseType.easeInBack);

        // The extra 0.2 s covers the last shine's delay in Hide; for example, with timeToShow 0.6
        // the hide lasts 0.3 s and the wait is 0.5 s.
        yield return new WaitForSeconds((timeToShow / 2) + 0.2f);

        m.gameObject.Recycle();

        // Puts the font back if it is no longer in the list, as happens after a "random" draw.
        if (!fontColors.Contains(messageFont))
        {
            fontColors.Add(messageFont);
        }

        // The spot is freed only after the message is recycled.
        spot.isOccupied = false;
    }

    private void OnDestroyed(object sender, System.EventArgs e)
    {
        prevObjects.Remove((sender as MessageObject).GetComponent<RectTransform>());
    }

    private void MarkDone()
    {
        done = true;
    }

    private void AddToPrevious(RectTransform previous)
    {
        done = true;
    }
}
