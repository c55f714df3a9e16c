/*
 * Button that asks its GachaList controller to make this object's list active.
 */
using UnityEngine;

public class BtGacha : MonoBehaviour {

	public GachaList controller;

	// Use this for initialization
	void Start () {
	
	}
	
	public void OnClick () {
		controller.ActiveList (gameObject);
	}

	public void OnBought(){
		
	}
}
