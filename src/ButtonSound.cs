/*
 * Plays the configured sound by name when the button is clicked.
 */
using UnityEngine;

public class ButtonSound : MonoBehaviour {

	public string soundName;

	public void OnClick(){
		SoundManager.PlaySound (soundName);
	}
}
