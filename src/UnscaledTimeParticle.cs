using UnityEngine;

public class UnscaledTimeParticle : MonoBehaviour {

	private ParticleSystem eff;

	// Use this for initialization
	void Start () {
		eff = GetComponent<ParticleSystem> ();

	}
	
	// Update is called once per frame
	void Update () {
		// Below 0.01 the game counts as paused, so the effect is stepped by real time. Restart is
		// false so it continues rather than rewinds.
		if (Time.timeScale < 0.01f) {
			eff.Simulate (Time.unscaledDeltaTime, true, false);
		}


	}
}
