/*
 * Wiki popup that starts hidden, registers itself as the map's current popup when opened and
 * restores it off screen when closed.
 */
using UnityEngine;

public class WikiRoom : MonoBehaviour {

	public Animator anim;

	// Use this for initialization
	void Start () {
		gameObject.SetActive (false);
	}

	public void Active() {
		MapController.instance.popup = gameObject;
		gameObject.SetActive (true);
		transform.localPosition = Vector3.zero;
		anim.Play ("play", 0, 0);
		Constant.LogAnalytics ("Saga", "select", "wiki room", 0);
	}

	public void Deactive() {
		if (MapController.instance.popup == gameObject)
			MapController.instance.popup = null;
		gameObject.SetActive (false);
		// Parked 3000 units right; Active moves it back to zero.
		transform.localPosition = Vector3.right * 3000;
		SoundManager.PlaySound ("touch");
	}
}
