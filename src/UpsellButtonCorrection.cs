/*
 * On start, when Screen.width is at least ratioScale times Screen.height, shifts each listed
 * RectTransform's anchored x by a quarter of Screen.width, added for plus and subtracted for min.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpsellButtonCorrection : MonoBehaviour
{
	public List<Info> correctedButtons = new List<Info>();


	public float ratioScale = 0.6f;

	void Start ()
	{
		foreach (Info info in correctedButtons) {
			float correction = (Screen.width * 0.5f) * 0.5f;
			if (Screen.width >= Screen.height * ratioScale) {
				Vector2 val = info.item.anchoredPosition;
				val.x +=  (int)info.dir * correction;
				info.item.anchoredPosition = val;
				Debug.Log((int)info.dir);
			}
		}
	}
}

[System.Serializable]
public class Info
{
	public RectTransform item;
	public enum direction
	{
		plus = 1,
		min = -1
	};

	public direction dir;
}
