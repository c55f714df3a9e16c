/*
 * One node in a tower upgrade tree, for a tower type, an upgrade level and a point cost. The node
 * compares its level with UpgradeRoom's current level for its type. It is owned (level at or below
 * current), purchasable (exactly the next level, canUpgrade true) or locked. It refreshes through
 * On_ChangeLevel for its own type or through Reset. The Archer level-1 node selects itself in
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonUpgrade : MonoBehaviour
{
	public GameObject disable;
	public GameObject bgPoint;
	public Text txtPoint;
	public Constant.TOWER_TYPE type;
	public int level;
	public int value;
	public bool canUpgrade;
	private void Start()
	{
		int currentLevel = UpgradeRoom.instance.GetUpgradeLevel(type);
		if (level <= currentLevel)
		{
			disable.SetActive(false);
			bgPoint.SetActive(false);
			txtPoint.gameObject.SetActive(false);
			canUpgrade = false;
			// Only Start subtracts the cost of owned nodes from UpgradeRoom.Points. For example,
			// with levels 1 and 2 owned at costs 1 and 2, Points drops by 3. Init leaves Points
			// alone, so refreshes do not subtract again.
			UpgradeRoom.instance.Points -= value;
		}
		else if (level == currentLevel + 1)
		{
			disable.SetActive(false);
			bgPoint.SetActive(true);
			txtPoint.gameObject.SetActive(true);
			txtPoint.text = value.ToString();
			canUpgrade = true;
		}
		else
		{
			disable.SetActive(true);
			bgPoint.SetActive(false);
			txtPoint.text = value.ToString();
			canUpgrade = false;
		}
		if (level == 1 && type == Constant.TOWER_TYPE.ARCHER)
		{
			UpgradeRoom.instance.select.position = transform.position;
			UpgradeRoom.instance.infoUpgrade.Init(this);
		}
	}

	private void Init()
	{
		int currentLevel = UpgradeRoom.instance.GetUpgradeLevel(type);
		// The text is switched on before branching, and the owned branch hides it again.
		txtPoint.gameObject.SetActive(true);
		if (level <= currentLevel)
		{
			disable.SetActive(false);
			bgPoint.SetActive(false);
			txtPoint.gameObject.SetActive(false);
			canUpgrade = false;
		}
		else if (level == currentLevel + 1)
		{
			disable.SetActive(false);
			bgPoint.SetActive(true);
			txtPoint.gameObject.SetActive(true);
			txtPoint.text = value.ToString();
			canUpgrade = true;
		}
		else
		{
			disable.SetActive(true);
			bgPoint.SetActive(false);
			txtPoint.gameObject.SetActive(true);
			txtPoint.text = value.ToString();
			canUpgrade = false;
		}
	}

	private void UpgradeRoom_instance_On_ChangeLevel(Constant.TOWER_TYPE pTypes, int level)
	{
		if (type == pTypes)
		{
			Init();
		}
	}

	private void OnEnable()
	{
		// The node subscribes only if UpgradeRoom exists when it is enabled.
		if (UpgradeRoom.instance != null)
		{
			UpgradeRoom.instance.On_ChangeLevel += UpgradeRoom_instance_On_ChangeLevel;
		}
	}

	private void OnDisable()
	{
		UpgradeRoom.instance.On_ChangeLevel -= UpgradeRoom_instance_On_ChangeLevel;
	}

	private void OnDestroy()
	{
		UpgradeRoom.instance.On_ChangeLevel -= UpgradeRoom_instance_On_ChangeLevel;
	}

	public void OnClick()
	{
		UpgradeRoom.instance.select.position = transform.position;
		UpgradeRoom.instance.infoUpgrade.Init(this);
		SoundManager.PlaySound("touch");
	}

	public void Reset()
	{
		Init();
	}
}
