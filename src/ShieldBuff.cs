/*
 * Runs a shield pulse. Over two seconds it grows from zero to scale 6 and fades out, then returns
 * to the Effects pool. Every soldier or hero collider it touches while growing gets a shield.
 */
using UnityEngine;

public class ShieldBuff : MonoBehaviour {

	public SpriteRenderer spr;

	public void Init(){
		transform.localScale = Vector3.zero;
		LeanTween.scale (gameObject, new Vector3 (6, 6, 6), 2);
		LeanTween.value (1, 0, 2).setOnUpdate((float value)=>{
			spr.color = new Color(1,1,1,value);
		}).setOnComplete(()=>{
			MyPool.DespawnObj("Effects", transform);
		});
	}

	void OnTriggerEnter2D(Collider2D col){
		if (col.tag == "soldier" || col.tag == "Hero") {
			var body = col.GetComponent<UnitBody> ();
			if (body != null) {
				body.InitShield ();
			}
		}
	}

}
