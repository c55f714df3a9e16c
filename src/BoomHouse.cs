/*
 * Lets the player tap this object to drop the linked boom for a fixed damage, then ignores further
 * taps until timeRespawn seconds pass. When the wait ends, the boom's scale is restored.
 */
using UnityEngine;
using HedgehogTeam.EasyTouch;

public class BoomHouse : MonoBehaviour {


	public GameObject boom;

	public bool isClick;

	/// <summary>
	/// Seconds since the last drop; it counts only while not ready and resets to zero once it
	/// reaches timeRespawn.
	/// </summary>
	private float timeCount;

	public float timeRespawn = 30;

	public int damage = 100;

	private bool isReady = true;

	void OnEnable()
	{
		EasyTouch.On_SimpleTap += EasyTouch_On_SimpleTap;
	}

	void EasyTouch_On_SimpleTap (Gesture gesture)
	{
		if(gesture.pickedObject == gameObject && isReady)
		{
			isReady =false;
			BoomDrop();
			if(MissionController.instance != null) {
				MissionController.instance.OnMissionAction (MissionData.MISSION_ID.MAP8_BOOM);
			}
		}
	}

	void BoomDrop()
	{
		isClick = true;
		boom.GetComponent<FloatBoom>().Drop(damage);
	}

	void OnDisable()
	{
		EasyTouch.On_SimpleTap -= EasyTouch_On_SimpleTap;
	}

	void OnDestroy()
	{
		EasyTouch.On_SimpleTap -= EasyTouch_On_SimpleTap;
	}

	void Update()
	{
		if(!isReady)
		{
			timeCount += Time.deltaTime;
			if(timeCount >= timeRespawn)
			{
				timeCount = 0;
				isReady = true;
				LeanTween.scale(boom,new Vector3(1,1,1),0.2f);
			}
		}

	}


}
