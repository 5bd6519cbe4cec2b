/*
 * Marks a canvas spot where MessageQueue places messages, with a flag showing whether it is taken.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class MessageSpot : MonoBehaviour
{
    public bool isOccupied;

    public Vector3 anchoredPosition3D
    {
        get
        {
            return GetComponent<RectTransform>().anchoredPosition3D;
        }
    }
}
