/*
 * Controls one tower slot on the map. On wake it caches its icon and tower data; on click it opens
 * a pooled info circle and shows its range. While IsChangePoint is set, the next touch-up picks a
 * new barrack point, checked against the map and the range collider. InitRange attaches a pooled
 * range effect that stays until EndRange returns it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using HedgehogTeam.EasyTouch;

public class SlotController : MonoBehaviour
{
	public string slotCircle;
	public SpriteRenderer image;
	public Constant.TOWER_TYPE towerType;
	public int level;
	public bool isEmpty;
	public GameObject range;
	public GameObject slotRange;
	public Transform barrackPoint;
	public GameObject emptySlot;
	public bool lockBarrack;

	private bool isChangePoint;
	/// <summary>
	/// Setting this also shows or hides the range display, so change-point mode and the visible
	/// range stay in step.
	/// </summary>
	public bool IsChangePoint {
		get { return isChangePoint; }
		set { 
			isChangePoint = value;
			range.SetActive (IsChangePoint);
		}
	}

	private TowerData data;
	public TowerData Data { get { return data; } }
	private Sprite currentIcon;

	private Transform aCircle;

	private Transform effRange;
	void Awake ()
	{
		// Cached so Revert can restore the original icon after the sprite or tint has been
		// changed.
		currentIcon = image.sprite;
		// Only tower types up to CANON have data. Other slot types, such as EMPTY, leave data
		// null.
		if (towerType <= Constant.TOWER_TYPE.CANON) {
			// The key is the enum name followed by the level number, so a level 2 tower reads its
			// type's name with "2" appended.
			data = GameData.GetInstance ().towerDic [towerType + "" + level];
		}
		if (towerType == Constant.TOWER_TYPE.EMPTY) {
			emptySlot = gameObject;
		}
	}

	public void Revert ()
	{
		
		slotRange.SetActive (false);
		// While a barrack point is being picked the range must stay visible, so it is only hidden
		// outside that mode.
		if (!isChangePoint) {
			range.SetActive (false);	
		}
		image.sprite = currentIcon;
		image.color = Color.white;
	}

	public void ReActive ()
	{
		Revert ();
		gameObject.SetActive (true);
	}

	public void SetRange (float pRange)
	{
		range.transform.parent.localScale = new Vector3 (pRange, pRange, 1);
	}

	public void SetRangeSlot (float pRange)
	{
		slotRange.transform.localScale = new Vector3 (pRange, pRange, 1);
	}

	bool isLock;
	public void OnClick ()
	{
		// isLock is set by Lock and never cleared here, so after Lock every click is ignored.
		if (isLock) {
			return;
		}
		aCircle = MyPool.SpawnObj ("Circle", slotCircle, transform.position, Quaternion.identity);
		aCircle.SetParent (GameManager.instance.canvasUI);
		aCircle.GetComponent<InfoCircle> ().Active (this);
		if (lockBarrack) {
			aCircle.GetComponent<InfoCircle> ().SetLockSlot (1);
		}
		ShowRange ();
	}

	void ShowRange ()
	{
		range.transform.localPosition = Vector3.zero;
		range.SetActive (true);
	}

	public void ShowRangeSlot (float pRange)
	{
		SetRangeSlot (pRange);
		slotRange.transform.localPosition = Vector3.zero;
		slotRange.SetActive (true);
	}

	public void Destroy ()
	{
		if (towerType == Constant.TOWER_TYPE.EMPTY) {
			gameObject.SetActive (false);
			return;
		}
		// A built tower is told to clean up through OnDestroyTower before its object goes back to
		// the Tower pool; an empty slot is only hidden.
		gameObject.SendMessage ("OnDestroyTower");
		MyPool.DespawnObj ("Tower", transform);
	}

	public int GetSellPrice ()
	{
		int total = 0;
		// Adds the costs of the levels below the current one, capped at the first two, plus the
		// current level's cost, and refunds 60%: at level 2 with costs 100, 150 and 200, the total
		// of 450 gives 270.
		for (int i = 0, iMax=Mathf.Min(2, level); i < iMax; i++) {
			total += GameData.GetInstance ().towerDic [towerType + "" + i].GetBattleCost ();
		}
		total += data.GetBattleCost ();
		return (int)(total * 0.6f);
	}

	#region Setting tower point
	void OnEnable ()
	{
		// The handler is removed in OnDisable, so a pooled slot that is enabled again never holds
		// two copies.
		EasyTouch.On_TouchUp += EasyTouch_On_TouchUp;
		slotRange.SetActive (false);
		range.SetActive (false);
	}

	void EasyTouch_On_TouchUp (Gesture gesture)
	{
		if (isChangePoint) {
			Vector3 worldPoint = Camera.main.ScreenToWorldPoint (gesture.position);
			worldPoint.z = 0;
			int layerMask = 131328;
			// A circle of radius 0.01 probes the touch point, which is accepted once at least two
			// hits qualify by being tagged Map or being the range's parent, such as one map
			// collider plus the range collider.
			Collider2D[] cols = Physics2D.OverlapCircleAll (worldPoint, 0.01f, layerMask);
			int count = 0;
			for (int i = 0; i < cols.Length; i++) {
				if (cols [i].tag == "Map") {
					count++;
				} else if (cols [i].transform == range.transform.parent) {
					count++;
				}
			}

			if (count >= 2) {
				IsChangePoint = false;
				barrackPoint.transform.position = worldPoint;
				gameObject.SendMessage ("OnChangePoint");
				GameManager.instance.SetSelectedObj (null);
			} else {
				// An invalid point leaves change-point mode on and shows a Cross effect, so the
				// player can try again.
				MyPool.SpawnObj ("Effects","Cross",worldPoint);
			}
			return;
		}
	}

	void Deselect ()
	{
		IsChangePoint = false;
		GameManager.instance.SetSelectedObj (null);
	}

	void OnDisable ()
	{
		EasyTouch.On_TouchUp -= EasyTouch_On_TouchUp;
	}

	void OnDestroy ()
	{
		EasyTouch.On_TouchUp -= EasyTouch_On_TouchUp;
	}
	#endregion

	#region Range
	public void InitRange (float eff)
	{
		if (effRange == null) {
			effRange = MyPool.SpawnObj ("Effects", "RangeEnlarge", transform.position);
			effRange.parent = transform;
		}
		TowerBase tower = GetComponent<TowerBase> ();
		if (tower != null) {
			tower.EnlargeRange (eff);
		}

	}

	public void EndRange ()
	{
		MyPool.DespawnObj ("Effects", effRange);
		effRange = null;
		TowerBase tower = GetComponent<TowerBase> ();
		if (tower != null) {
			tower.EndRange ();
		}
	}
	#endregion

	/// <summary>
	/// Turns a blocked slot into a hidden empty slot and passes this object to the spawned effect's
	/// ActiveEmptyBlockAfterFinish.Init.
	/// </summary>
	public void Unblock ()
	{
		GetComponent<SpriteRenderer> ().enabled = false;
		image.enabled = true;
		towerType = Constant.TOWER_TYPE.EMPTY;
		slotCircle = "InfoCircle_EMPTY";
		range.SetActive (false);
		gameObject.SetActive (false);
		var effect = MyPool.SpawnObj ("Effects", "FX_DestroyBlock", transform.position);
		effect.GetComponent<ActiveEmptyBlockAfterFinish> ().Init (gameObject);
	}

	public void Lock ()
	{
		isLock = true;
	}

}
