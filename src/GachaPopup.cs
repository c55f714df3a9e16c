/*
 * Popup panel that hides itself at start. Active registers it as MapController's current popup,
 * centres it and replays its animation. OnBack clears that registration only if it still points
 * here, then hides the panel 3000 units to the right.
 */
using UnityEngine;

public class GachaPopup : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
    {
        gameObject.SetActive(false);
	}
	
    public void Active()
    {
        MapController.instance.popup = gameObject;
        gameObject.SetActive(true);
        transform.localPosition = Vector3.zero;
        SoundManager.PlaySound("touch");
        GetComponent<Animator>().Play("play", 0, 0);
    }

    public void OnBack()
    {
        if(MapController.instance.popup == gameObject)
        {
            MapController.instance.popup = null;
        }
        gameObject.SetActive(false);
        transform.localPosition = Vector3.right * 3000;
        SoundManager.PlaySound("touch");
    }
}
