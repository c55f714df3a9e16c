/*
 * Keeps a hero's HUD card in step with its HeroUnit. Init binds the unit, fills the icon, level
 * and bars, then subscribes to the unit's experience, level and health events, whose handlers
 * refill the matching bars.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroInfo : MonoBehaviour {

	public HeroUnit controller;
	public Image health;
	public Image exp;
	public Image icon;
	public Text level;
	public GameObject selected;
	public Transform black;
	private bool isSelect = false;

	public void OnGainExp(){
		exp.fillAmount = (float)controller.Exp / (float)Constant.GetNextExperianceLevel (controller.Level);
	}

	public void OnLevelUp(){
		level.text = controller.Level.ToString ();
		exp.fillAmount = (float)controller.Exp / (float)Constant.GetNextExperianceLevel (controller.Level);
		health.fillAmount = (float)controller.body.Health / (float)controller.body.healthMax;
	}

	public void OnChangeHearth(){
		health.fillAmount = (float)controller.body.Health / (float)controller.body.healthMax;
	}


	public void Init (HeroUnit aHero){
		gameObject.SetActive (true);
		controller = aHero;
		icon.sprite = controller.icon;
		// OnLevelUp runs before the subscriptions so the card shows current values at once.
		OnLevelUp ();
		controller.OnExpGain += OnGainExp;
		controller.OnLevelUp += OnLevelUp;
		controller.body.OnChangeHeart += OnChangeHearth;
	}

	void Update(){
		if (controller == null) {
			gameObject.SetActive (false);
			return;
		}

		if (controller.State == HeroUnit.STATE.DEATH) {
			// The black overlay shrinks as the death timer rises: TimeDeath 5 gives a height of 1
			// - 5/15, about 0.67.
			black.localScale = new Vector3 (1, 1 - controller.TimeDeath / 15f, 1);
		}
	}

	public void Select(bool value){
		isSelect = value;
		selected.SetActive (isSelect);

	}

	public void OnClick(){
		if (!isSelect) {
			selected.SetActive (true);
		} else {
			selected.SetActive (false);
		}

		// isSelect follows the toggled object. Deselecting clears the game's selected UI instead
		// of selecting the unit.
		isSelect = selected.activeSelf;
		if (isSelect) {
			controller.Select ();
		} else {
			GameManager.instance.ChangeSelectedUI (null);
		}
	}
}
