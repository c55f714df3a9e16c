/*
 * Plays a ring that grows to scale 6 and fades out over 2 seconds, then returns to the pool; every
 * Tower-tagged collider it touches gets a TowerBase buff.
 */
using UnityEngine;

public class TowerBuff : MonoBehaviour {
	public SpriteRenderer spr;
	public void Init()
	{
		transform.localScale = Vector3.zero;
		LeanTween.scale (gameObject,new Vector3(6f,6f,6f),2f);
		LeanTween.value (1, 0f, 2f).setOnUpdate((float value) => {
			spr.color = new Color(1f,1f,1f,value);
		}).setOnComplete(()=> {
			MyPool.DespawnObj("Effects",transform);
		});
	}
	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.tag == "Tower") {
			TowerBase tower = col.GetComponent<TowerBase> ();
			if (tower != null) {
				tower.InitBuff ();
			}
		}
	}
}
