/*
 * When test is set, Awake adjusts the layout for the phones entry picked by index: every
 * lowerItems rect moves down by lowerBy, and every lowerRectTransformBottom rect gets its bottom
 * edge raised by that amount.
 */
using System.Collections.Generic;
using UnityEngine;

public class Iphone : MonoBehaviour
{
    public bool test;


    public int index;
    public List<PhoneVariables> phones = new List<PhoneVariables>();

    private bool lower;

    void Awake()
    {
        if (test)
        {
            foreach (RectTransform rect in phones[index].lowerItems)
            {
                Vector3 newVal = rect.GetComponent<RectTransform>().anchoredPosition;
                newVal.y -= phones[index].lowerBy;
                rect.GetComponent<RectTransform>().anchoredPosition = newVal;
                Debug.Log(rect.GetComponent<RectTransform>().anchoredPosition.y + "   " + rect);
            }
            foreach (RectTransform tr in phones[index].lowerRectTransformBottom)
            {
                // Raising offsetMin.y moves only the bottom edge, so the rect shrinks from below
                // while offsetMax keeps its top in place.
                tr.offsetMin = new Vector2(tr.offsetMin.x, tr.offsetMin.y + phones[index].lowerBy);
            }
        }
    }
}

[System.Serializable]
public class PhoneVariables
{
    public float lowerBy;

    public List<RectTransform> lowerItems = new List<RectTransform>();
    public List<RectTransform> lowerRectTransformBottom = new List<RectTransform>();
}
