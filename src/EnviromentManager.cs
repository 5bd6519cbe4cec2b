using System.Collections;
using UnityEngine;

public class EnviromentManager : MonoBehaviour {
	public static EnviromentManager instance;

	[Header("Rain")]
	public ParticleSystem rain;
	public float baseRainDuration;
	public float rainDuration { get { return baseRainDuration * RewardManager.instance.rewardData.increaseCoinRainDurationFactor; } }
	[Header("Tornado")]
	public GameObject tornado;
	public float tornadoDuration;
	public TornadoPath[] tornadoPaths;

	int rains;
	int tornadoRuns;

	void Awake() {
		if (instance == null) { instance = this; } else { Destroy(this); }
	}

	public void ToggleRain(bool on) {
		if (on) {
			rain.Play();
			StartCoroutine(StopRain());
		} else {
			rain.Stop();
		}
	}

	// A rain started while one falls keeps it falling until the later one has lasted rainDuration.
	IEnumerator StopRain() {
		rains++;
		yield return new WaitForSeconds(rainDuration);
		if (--rains == 0) { ToggleRain(false); }
	}

	public void ActivateTornado() {
		StartCoroutine(MoveTornado(tornadoPaths[Random.Range(0, tornadoPaths.Length)]));
	}

	/// <summary>
	/// Shows the tornado in the path's colour at its first point and moves it point by point in
	/// tornadoDuration, then hides it; a new tornado takes over from one still running.
	/// </summary>
	IEnumerator MoveTornado(TornadoPath p) {
		int run = ++tornadoRuns;
		tornado.GetComponent<Renderer>().material.color = p.color;
		tornado.transform.position = p.path[0].position;
		tornado.SetActive(true);

		float step = tornadoDuration / (p.path.Length - 1);
		for (int i = 1; i < p.path.Length && run == tornadoRuns; i++) {
			iTween.MoveTo(tornado, iTween.Hash("position", p.path[i].position, "time", step, "easetype", iTween.EaseType.linear));
			yield return new WaitForSeconds(step);
		}

		if (run == tornadoRuns) { tornado.SetActive(false); }
	}
}
