/*
 * A radial in-game item menu that opens at a world point, lets the player choose an item, and
 * places that item where the player next touches. Init(Vector3) shows the wheel at a position, and
 * Init(ITEM_TYPE) records the chosen type and gets ready for placement. The next touch-down then
 * calls Deploy, which tells ShipManager to place the item, uses up one of the matching GameItem
 * and closes the menu. The IsSelected setter drives every open and close: animations,
 * GameManager's selected UI and ShipManager's cancel. A static instance refers to the most
 * recently awakened copy.
 */
using System;
using System.Collections.Generic;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.UI;

public class ButtonGameItem : MonoBehaviour
{
	public static ButtonGameItem instance;
	public bool isExpBuff;
	public RectTransform listItem;
	protected bool _isSelected;
	public GameObject selected;
	public Sprite[] itemSprites;
	public Transform btBack;
	public Transform btForward;
	[NonSerialized]
	public ShopItem.ITEM_TYPE selectedType;
	private List<GameItem> gameItemList;
	private int index;
	private Sprite current;
	private bool selectItem;
	private Animator anim;
	[NonSerialized]
	public int itemCount;
	[NonSerialized]
	public int[] ItemTime = new int[] { 1, 1, 2, 3, 3, 3, 1 };
	private float _initAngle;
	private bool isTouch;
	public bool IsSelected
	{
		get
		{
			return _isSelected;
		}
		set
		{
			_isSelected = value;
			if (_isSelected)
			{
				// Cancelling any pending Invoke stops a Deselect1 queued by a recent close, so
				// reopening within 0.15 s does not hide the menu again.
				CancelInvoke();
				GameManager.instance.ChangeSelectedUI(gameObject);
				anim.Play("ShopOpen", 0, 0f);
				UpdateList();
			}
			else
			{
				// After an item is chosen, Init(ITEM_TYPE) has already played ShopClose, so the
				// object hides at once. Otherwise the close animation plays first and Deselect1
				// hides the object 0.15 s later.
				if (selectItem)
				{
					Deselect1();
					ShipManager.instance.CancelUI();
				}
				else
				{
					anim.Play("ShopClose", 0, 0f);
					Invoke("Deselect1", 0.15f);
					ShipManager.instance.CancelUI();
				}
				// The chosen-item icon is parked off-screen rather than disabled; Init(ITEM_TYPE)
				// brings it back to local zero.
				selected.transform.localPosition = new Vector3(-2000f, -2000f, 0f);
				selectItem = false;
				// The shared selection is cleared only if it still points here, so another UI
				// selected in the meantime keeps it.
				if (GameManager.instance.GetSelectedUI() == gameObject)
				{
					GameManager.instance.SetSelectedObj(null);
				}
			}
		}
	}

	private void Start()
	{
		UpdateList();
		// The list is built before the object hides itself, so item counts are ready when
		// Init(Vector3) shows it again.
		gameObject.SetActive(false);
	}

	public void UpdateList()
	{
		// On the first call, this scans the direct children of listItem and caches and initialises
		// each one that has a GameItem. Later calls only re-Init the cached list. If no child has
		// a GameItem, the list stays null and the next call scans again.
		if (gameItemList == null)
		{
			for (int i = 0; i < listItem.childCount; i++)
			{
				GameItem item = listItem.GetChild(i).GetComponent<GameItem>();
				if (item != null)
				{
					if (gameItemList == null)
					{
						gameItemList = new List<GameItem>();
					}
					gameItemList.Add(item);
					item.Init();
				}
			}
		}
		else
		{
			for (int i = 0; i < gameItemList.Count; i++)
			{
				gameItemList[i].Init();
			}
		}
	}

	public void Deselect()
	{
		IsSelected = false;
	}

	public void Deselect1()
	{
		gameObject.SetActive(false);
		transform.position = new Vector3(-2000f, -2000f, 0f);
	}

	public void Init(ShopItem.ITEM_TYPE pType)
	{
		selectedType = pType;
		selected.transform.localPosition = Vector3.zero;
		selected.GetComponent<Image>().sprite = itemSprites[(int)pType];
		anim.Play("ShopClose", 0, 0f);
		selectItem = true;
	}

	private void Awake()
	{
		instance = this;
		// The animator comes from the wheel, so ShopOpen and ShopClose play on listItem and not on
		// this object.
		anim = listItem.GetComponent<Animator>();
	}

	public void OnCancelClick()
	{
		IsSelected = false;
	}

	public void Init(Vector3 position)
	{
		gameObject.SetActive(true);
		transform.position = position;
		anim.Play("ShopOpen", 0, 0f);
		IsSelected = true;
	}

	public void OnClick()
	{
		IsSelected = !IsSelected;
	}

	private void OnEnable()
	{
		EasyTouch.On_TouchDown += EasyTouch_On_TouchDown;
	}

	private void OnDisable()
	{
		EasyTouch.On_TouchDown -= EasyTouch_On_TouchDown;
	}

	private void OnDestroy()
	{
		EasyTouch.On_TouchDown -= EasyTouch_On_TouchDown;
	}

	protected virtual void EasyTouch_On_TouchDown(Gesture gesture)
	{
		// While the menu is closed, touches are ignored. With no item chosen, a touch more than
		// 1.5 world units from the centre closes the menu. With an item chosen, any touch deploys
		// the item at that point, with z flattened to 0.
		Vector3 worldPos = Camera.main.ScreenToWorldPoint(gesture.position);
		if (!IsSelected)
		{
			return;
		}
		if (!selectItem)
		{
			if (Vector2.Distance(transform.position, worldPos) > 1.5f)
			{
				IsSelected = false;
			}
			return;
		}
		worldPos.z = 0f;
		Deploy(worldPos);
	}

	public void Deploy(Vector3 position)
	{
		// Missions hear about the item use before it is placed, and only when a MissionController
		// exists.
		if (MissionController.instance != null)
		{
			MissionController.instance.OnUseItem(selectedType);
		}
		switch (selectedType)
		{
		case ShopItem.ITEM_TYPE.HEALTH:
			ShipManager.instance.Deploy(ShopItem.ITEM_TYPE.HEALTH, position);
			break;
		case ShopItem.ITEM_TYPE.OIL:
			ShipManager.instance.Deploy(ShopItem.ITEM_TYPE.OIL, position);
			break;
		case ShopItem.ITEM_TYPE.BOOM:
			ShipManager.instance.Deploy(ShopItem.ITEM_TYPE.BOOM, position);
			break;
		case ShopItem.ITEM_TYPE.SHIELD:
			ShipManager.instance.Deploy(ShopItem.ITEM_TYPE.SHIELD, position);
			break;
		case ShopItem.ITEM_TYPE.EXP:
			// EXP also sets isExpBuff, which nothing in this class clears.
			isExpBuff = true;
			ShipManager.instance.Deploy(ShopItem.ITEM_TYPE.EXP, position);
			break;
		case ShopItem.ITEM_TYPE.TOWER_BOOST:
			ShipManager.instance.Deploy(ShopItem.ITEM_TYPE.TOWER_BOOST, position);
			break;
		}
		// Only the first GameItem whose type matches consumes one.
		for (int i = 0; i < gameItemList.Count; i++)
		{
			if (gameItemList[i].type == selectedType)
			{
				gameItemList[i].Consume();
				break;
			}
		}
		IsSelected = false;
	}

	public void OnBack()
	{
		// Each index step turns the wheel by 60°. Going back from 0 wraps to 5 (300°).
		index--;
		if (index < 0)
		{
			index = 5;
		}
		LeanTween.rotateLocal(listItem.gameObject, new Vector3(0f, 0f, index * 60), 0.2f);
	}

	public void OnForward()
	{
		index++;
		// Going forward past 6 wraps to 1. For example, index 6 becomes 1, and the wheel turns to
		// 60°.
		if (index > 6)
		{
			index = 1;
		}
		LeanTween.rotateLocal(listItem.gameObject, new Vector3(0f, 0f, index * 60), 0.2f);
	}

	private void Update()
	{
		// A press within 1.5 units of the centre starts a drag and stores the pointer's angle
		// around the centre. Each later frame turns the wheel by the change in that angle. For
		// example, if the stored angle is 30° and the pointer is now at 45°, the wheel turns +15°
		// and 45° becomes the new base.
		if (Input.GetMouseButtonDown(0) && !isTouch)
		{
			Vector3 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			if (Vector2.Distance(transform.position, touchPos) < 1.5f)
			{
				isTouch = true;
				Vector2 dir = touchPos - transform.position;
				_initAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
			}
		}
		if (Input.GetMouseButtonUp(0))
		{
			isTouch = false;
		}
		if (isTouch)
		{
			Vector3 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Vector2 dir = touchPos - transform.position;
			float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
			listItem.eulerAngles += Vector3.forward * (angle - _initAngle);
			_initAngle = angle;
		}
	}

	public void AddItem(ShopItem.ITEM_TYPE aType)
	{
		// Only the first entry of the matching type gains the item.
		for (int i = 0; i < gameItemList.Count; i++)
		{
			if (gameItemList[i].type == aType)
			{
				gameItemList[i].AddItem();
				break;
			}
		}
	}
}
