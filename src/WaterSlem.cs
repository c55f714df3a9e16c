/*
 * Slime piece thrown out by a splitting enemy. Init flings it to a landing spot. OnGround then
 * shows its land or water body and crawls it back to the split point over five seconds. DoUpdate
 * only watches for death, cancels movement and reports a mission action.
 */
using UnityEngine; 

public class WaterSlem : WaterSmall
{
	private Vector3 targetPosition;
    public GameObject shadow;
    public Animator divideBullet;

	public void Init(Vector3 position, int health, Vector3 movePosition)
	{ 
        LeanTween.cancel(gameObject);
		targetPosition = position;
		// Sets both max and current health to the share given by the splitting enemy.
		unitBody.healthMax = health;
		unitBody.Health = health;
        divideBullet.gameObject.SetActive(true);
        divideBullet.Play("slem_fly");
		anim.gameObject.SetActive(false);
		// The collider stays off until landing, so the piece cannot be hit while in flight.
		GetComponent<Collider2D>().enabled = false;
		waterBody.gameObject.SetActive(false); 
        LeanTween.move(gameObject, movePosition, 0.5f).setOnComplete(()=> {
            StartCoroutine(OnGround());
        }).setEase(LeanTweenType.easeOutCubic);
	}

    System.Collections.IEnumerator OnGround()
    {
        divideBullet.Play("slem_ground");
        yield return new WaitForSeconds(0.5f);
        divideBullet.gameObject.SetActive(false);
		if (inWater)
		{
			anim.gameObject.SetActive(false);
            shadow.gameObject.SetActive(false);
			waterBody.SetActive(true);
		}
		else
		{
			anim.gameObject.SetActive(true);
            shadow.gameObject.SetActive(true);
			waterBody.SetActive(false);
		}
		GetComponent<Collider2D>().enabled = true;
		// Flips on Y so the piece faces back toward the split point before crawling there.
		if (transform.position.x > targetPosition.x)
		{
			transform.eulerAngles = Vector3.up * 180f;
		}
		else
		{
			transform.eulerAngles = Vector3.zero;
		}
        LeanTween.move(gameObject, targetPosition, 5f);
    }

    protected override void OnChangeState()
    {
        base.OnChangeState();
        shadow.SetActive(State != STATE.DEATH && State != STATE.SWIM);
    }

    public override void DoUpdate()
	{
		// Skips the base update and handles only death. Cancelling the tween stops the crawl
		// toward the split point.
		if (unitBody.Health <= 0 & State != STATE.DEATH)
		{
			Death(null);
			LeanTween.cancel(gameObject);

            if (MissionController.instance != null)
            {
                MissionController.instance.OnMissionAction(MissionData.MISSION_ID.KILL_QLOSSEA_FLAG);
            }
        }
	}
}
