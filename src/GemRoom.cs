/*
 * Room panel reached through the static instance, which is set when Start runs; Start also hides
 * the panel. Active makes it MapController's current popup, centres it and replays the animation.
 * Deactive clears that registration only if it still points here, then hides the panel 3000 units
 * right.
 */
using UnityEngine;
using UnityEngine.UI;

public class GemRoom : MonoBehaviour 
{
    public Animator anim;
    public static GemRoom instance;
    public GemIapText gemText;
	void Start () 
    {
        gameObject.SetActive(false);
        instance = this;
	}
	public void Active()
    {
        MapController.instance.popup = gameObject;
        gameObject.SetActive(true);
        transform.localPosition = Vector3.zero;
        anim.Play("play",0,0);
        Constant.LogAnalytics("Saga", "select", "wiki room", 0);
    }
    public void Deactive()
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
