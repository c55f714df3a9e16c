/*
 * Reveals one reward card. Init grants the reward at once (an item for typeIndex 0, a hero card
 * for 1, gems otherwise), shows the back sprite and tweens the card in while spinning. OnDone
 * swaps every renderer to the reward's face. A mouse release while isDone is set cancels the
 * tweens, parks the card under listCard at half scale and shows the face; clearing isDone makes
 * that run once.
 */
using UnityEngine;

public class CardItem : MonoBehaviour {

	public SpriteRenderer[] spr;
	public Sprite[] listItemImg;
	public Sprite[] listHeroImg;
	public Sprite defaultImg;
	public Sprite gemImg;
	public TextMesh textMesh;
	public int index;
	public GameObject listCard;
	public ParticleSystem doneEff;

	int typeIndex;
	int number;
	bool isDone;

	public void Init(int pTypeIndex, int pindex, int pnumber = 0) {
		typeIndex = pTypeIndex;
		index = pindex;
		number = pnumber;
		for (int i = 0; i < spr.Length; i++) {
			spr [i].sprite = defaultImg;
		}
		isDone = true;
		transform.localScale = Vector3.zero;
		LeanTween.scale (gameObject, new Vector3(1f, 1f, 1f), 1);
		LeanTween.moveLocal (gameObject, Vector3.forward * -500, 2).setEase (LeanTweenType.easeOutCubic);
		LeanTween.rotate (gameObject, Vector3.up * 3600, 2).setEase (LeanTweenType.easeOutCubic).setOnComplete (()=> {
			OnDone();
			doneEff.Play();
		});

		if(typeIndex == 0) {
			// Item
			Constant.AddItem((ShopItem.ITEM_TYPE)index);
		} else if(typeIndex == 1) {
			// Hero
			if(index == 1) index = 0;
			Constant.AddHeroCard((HeroData.HERO_TYPE)index);
		} else {
			// Gem
			CoinManager.instance.Gem += number;
			textMesh.text = number.ToString ();
		}
	}

	void OnDone() {
		Sprite sprite;

		if (typeIndex == 0) {
			// Item
			sprite = listItemImg [index];
		} else if (typeIndex == 1) {
			// Hero
			sprite = listHeroImg [index];
		} else { // Gem
			sprite = gemImg;
			textMesh.gameObject.SetActive (true);
		}
		for (int i = 0; i < spr.Length; i++) {
			spr [i].sprite = sprite;
		}
		SoundManager.PlaySound ("open");
	}
	
	void Update () {
		if (Input.GetMouseButtonUp (0) && isDone) {
			LeanTween.cancel (gameObject);
			transform.eulerAngles = Vector3.zero;
			transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
			transform.parent = listCard.transform;
			isDone = false;
			OnDone ();
		}
	}
}
