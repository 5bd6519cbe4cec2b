using UnityEngine;

public class ToolTip : MonoBehaviour {
	public static event System.EventHandler Hidden = delegate { };

	public void Show() {
		gameObject.SetActive(true);
	}

	/// <summary>
	/// The close button's action; Hidden lets ToolTipManager show the next queued tooltip.
	/// </summary>
	public void Hide() {
		gameObject.SetActive(false);
		Hidden(this, System.EventArgs.Empty);
	}
}
