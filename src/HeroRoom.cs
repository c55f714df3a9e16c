/*
 * A hero room popup that opens with an animation and registers as the map's current popup, then
 * hides, moves aside and refreshes the level info's hero rows.
 */
using UnityEngine;

public class HeroRoom : MonoBehaviour {
	public Animator anim;

	void Start(){
		Invoke ("Hide", .2f);
	}

	void Hide(){
		gameObject.SetActive (false);
	}

	public void Active(){
		MapController.instance.popup = gameObject;
		gameObject.SetActive (true);
		transform.localPosition = Vector3.zero;
		anim.Play ("play",0,0);
		Constant.LogAnalytics ("Saga", "select", "hero room", 0, null);
		SoundManager.PlaySound ("touch");
	}

	public void Deactive(){
		// The map's popup is cleared only if it still points here, so any other popup stays
		// registered.
		if (MapController.instance.popup == gameObject) {
			MapController.instance.popup = null;
		}
		gameObject.SetActive (false);
		transform.localPosition = Vector3.right * 3000;
		MapController.instance.levelInfo.FillHeroRows ();
		SoundManager.PlaySound ("touch");
	}
}
