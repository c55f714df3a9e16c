using UnityEngine;
using HedgehogTeam.EasyTouch;

/// <summary>
/// A character that talks when tapped: the tap plays its "interact" animation and raises its
/// talk mission once. When the animator reaches the finish state, SMBFinishInteractAction calls
/// DeactiveAnimation, which stops the animator.
/// </summary>
public class ClickConversation : MonoBehaviour
{
	public MissionData.MISSION_ID missionID;

	private Animator anim;
	private bool isTalked;

	void Awake()
	{
		anim = GetComponent<Animator>();
	}

	void OnEnable()
	{
		EasyTouch.On_SimpleTap += EasyTouch_On_SimpleTap;
	}

	void EasyTouch_On_SimpleTap(Gesture gesture)
	{
		if (gesture.pickedObject == gameObject && !isTalked)
		{
			isTalked = true;
			anim.Play("interact", 0, 0);
			if (MissionController.instance != null)
			{
				MissionController.instance.OnMissionAction(missionID);
			}
		}
	}

	public void DeactiveAnimation()
	{
		anim.enabled = false;
	}

	void OnDisable()
	{
		EasyTouch.On_SimpleTap -= EasyTouch_On_SimpleTap;
	}

	void OnDestroy()
	{
		EasyTouch.On_SimpleTap -= EasyTouch_On_SimpleTap;
	}
}
