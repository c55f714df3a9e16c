/*
 * Shows and flips the stored game mode in a settings popup, snapping the animator to its on pose
 * for mode 1 and its off pose otherwise; Active registers the popup on MapController, and Deactive
 * clears it only if it is still this one.
 */
using UnityEngine;

public class SettingMenu : MonoBehaviour {
	private int gameMode;

	public Animator gameModeAnim;

	private void Start() {
	}

	private void OnEnable() {
		gameMode = Constant.GetGameMode();
		if (gameMode == 1) {
			// Normalized time 1 jumps straight to the end of the clip, so no transition is
			// visible.
			gameModeAnim.Play("TurnOn", 0, 1f);
		} else {
			gameModeAnim.Play("TurnOff", 0, 1f);
		}
	}

	public void SwitchGameMode() {
		gameMode = Constant.SwitchGameMode();
		if (gameMode == 1) {
			gameModeAnim.Play("TurnOn", 0, 1f);
		} else {
			gameModeAnim.Play("TurnOff", 0, 1f);
		}
	}

	public void Active() {
		MapController.instance.popup = gameObject;
		gameObject.SetActive(true);
	}

	public void Deactive() {
		if (MapController.instance.popup == gameObject) {
			MapController.instance.popup = null;
		}
		gameObject.SetActive(false);
	}
}
