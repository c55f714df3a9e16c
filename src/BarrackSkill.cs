/*
 * Drives one reinforcement skill button: a lock overlay, a selection highlight, and a cooldown
 * shown as a countdown, a radial fill and a grey icon tint. A click toggles selection only when
 * the button is unlocked, the wave has started and the cooldown is zero. While the button is
 * selected, a tap that lands on a collider tagged "Map" restarts the cooldown and spawns a soldier
 * point from the pool. A tap anywhere else spawns a "Cross" effect instead. Selection is mirrored
 * into GameManager so that only one selected UI is tracked there.
 */
using UnityEngine;
using UnityEngine.UI;
using HedgehogTeam.EasyTouch;

public class BarrackSkill : MonoBehaviour
{
	protected bool _isSelected;
	public GameObject lockImg;
	public GameObject selected;
	public Image progress;
	public Animator anim;
	public Text countDownText;
	protected float timeCount;
	public bool isLock;

	protected float timeMax = 15;

	private Image icon;

	private Vector3 pos;

	/// <summary>
	/// Setting this keeps the highlight and GameManager in step. Deselecting clears GameManager's
	/// selection only when this button is the one it holds, so another button's selection is left
	/// alone.
	/// </summary>
	public bool IsSelected
	{
		get
		{
			return _isSelected;
		}
		set
		{
			_isSelected = value;
			selected.SetActive(_isSelected);

			if (_isSelected)
			{
				GameManager.instance.ChangeSelectedUI(gameObject);
			}
			else
			{
				if (GameManager.instance.GetSelectedUI() == gameObject)
				{
					GameManager.instance.SetSelectedObj(null);
				}
			}
		}
	}

	public void Unlock()
	{

        isLock = false;
        lockImg.SetActive(isLock);

    }

	public void Deselect()
	{
		IsSelected = false;
	}

	public void OnClick()
	{
		if (isLock)
		{
			return;
		}

		if (WaveManager.Instance.IsStart == false)
		{
			return;
		}

		if (timeCount <= 0)
		{
			IsSelected = !IsSelected;
		}
	}

	private void Update()
	{
		// Start forces the lock image on, so before the wave starts the lock shows whatever isLock
		// is. Once the wave has started, it follows isLock every frame.
		if (WaveManager.Instance.IsStart == true && lockImg != null)
		{
			lockImg.SetActive(isLock);
		}

		if (timeCount > 0)
		{
			timeCount -= Time.deltaTime;
			if (timeCount <= 0)
			{
				anim.Play("white");
				timeCount = 0;
			}
			// The countdown rounds up: 14.2 seconds left shows "15". The fill is the remaining
			// fraction, so with timeMax 15 and 7.5 left it is 0.5.
			countDownText.text = Mathf.CeilToInt(timeCount).ToString();
			progress.fillAmount = (timeCount / timeMax);
			icon.color = new Color32(120, 120, 120, 255);
		}
		else
		{
			// The text is written only when it is not already empty, so an idle button does not
			// reassign it every frame.
			if (countDownText.text != string.Empty)
			{
				countDownText.text = string.Empty;
			}
			icon.color = Color.white;
			
		}

		DoUpdate();
	}

	public virtual void DoUpdate()
	{

	}

	/// <summary>
	/// Cuts the cooldown and clamps it at zero. For example, 5 seconds left minus 8 gives 0, which
	/// also plays "white" straight away rather than waiting for Update.
	/// </summary>
	public void DecreaseTime(float time)
	{
		timeCount = Mathf.Max(timeCount - time, 0);
		progress.fillAmount = (timeCount / timeMax);
		if (timeCount == 0)
		{
			anim.Play("white");
		}
	}

	/// <summary>
	/// Init runs before icon is fetched, but Unity calls Start before the first Update, so icon is
	/// set by the time Update tints it.
	/// </summary>
	private void Start()
	{
		Init();
		icon = GetComponent<Image>();
		if (lockImg != null)
		{
			lockImg.SetActive(true);
		}
	}

	protected virtual void Init()
	{
		timeCount = 0;
		// The cooldown length comes from the reinforcement cooldown table, indexed by the current
		// reinforcement level.
		timeMax = GameData.GetInstance().listValues.reforcementCooldown[Constant.GetCurrentReforcementLevel()];
		if (lockImg != null)
		{
			lockImg.SetActive(isLock);
		}
    }

	public virtual void Deploy(Vector3 position)
	{
		pos = position;
		OnDeploy(Constant.GetCurrentReforcementLevel());
	}

	public virtual void Deploy(Vector3 position, int level)
	{
		pos = position;
		OnDeploy(level);
	}

	/// <summary>
	/// Level 3 and above spawns the "SoliderPoint1" prefab instead of "SoliderPoint". Each deploy
	/// also raises GameManager's reinforcement count, plays the summon sound and reports one
	/// support use when a MissionController exists.
	/// </summary>
	public void OnDeploy(int level)
	{
		string type = "SoliderPoint";
		if (level >= 3)
		{
			type = "SoliderPoint1";
		}
		MyPool.SpawnObj("Bullets", type, pos, Quaternion.identity).GetComponent<SoliderPoint>().Init();
		GameManager.instance.reforcementCount++;

		SoundManager.PlaySound("robot_summon");
        if (MissionController.instance != null)
        {
            MissionController.instance.OnUseSupport(1);
        }
    }

	/// <summary>
	/// Deselects the button and starts a full cooldown. The tap handler calls this just before
	/// Deploy.
	/// </summary>
	public void Reset()
	{
		IsSelected = false;
		timeCount = timeMax;
	}


	/// <summary>
	/// Tap handling is subscribed while the button is enabled. Unsubscribing in both OnDisable and
	/// OnDestroy is harmless, because removing a handler that is not attached does nothing.
	/// </summary>
	private void OnEnable()
	{
		EasyTouch.On_SimpleTap += EasyTouch_On_TouchUp;
	}

	private void OnDisable()
	{
		EasyTouch.On_SimpleTap -= EasyTouch_On_TouchUp;
	}

	private void OnDestroy()
	{
		EasyTouch.On_SimpleTap -= EasyTouch_On_TouchUp;
	}

	protected virtual void EasyTouch_On_TouchUp(Gesture gesture)
	{
		if (!IsSelected)
		{
			return;
		}

		Vector3 worldPos = Camera.main.ScreenToWorldPoint(gesture.position);
		// The z value is zeroed so the point lies on the 2D physics plane. The 0.01 radius makes
		// the overlap act as a point test.
		worldPos.z = 0;
        Collider2D[] cols = Physics2D.OverlapCircleAll(worldPos, 0.01f);
		bool canSpawn = false;
		for (int i = 0; i < cols.Length; i++)
		{
			if (cols[i].tag == "Map")
			{
				canSpawn = true;
				Reset();
				Deploy(worldPos);
				// Stops at the first collider tagged "Map", so one tap deploys at most once even
				// when several map colliders overlap.
				break;
			}
		}

		if (canSpawn == false)
		{
			MyPool.SpawnObj("Effects", "Cross", worldPos, Quaternion.identity);
		}
	}
}
