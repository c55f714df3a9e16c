/*
 * Drives a captive creature whose fate is set by the current wave relative to moveWave, polled
 * every frame from WaveManager. Two waves before moveWave, it spawns a summon effect on its tower
 * and cries on a shorter random timer. One wave before, it switches once to a locked pose. From
 * moveWave on, it dies if any active child slot is still empty. If every tentacle is dead first,
 * it is freed instead; its child slots then get an enlarged range every frame, and it moves away
 * once. Death and freeing each report a mission action.
 */
using UnityEngine;
using System.Collections;

public class Tortoise : MonoBehaviour
{
    /// <summary>
    /// Every tentacle must die for the creature to be freed, so an empty array frees it on its
    /// first Update.
    /// </summary>
    public Tentacle[] tentacles;
    public GameObject underwater;
    public GameObject eff;
    public GameObject tower;

    public int moveWave;

    private bool isMove;

    /// <summary>
    /// isFree and isDeath never both become true: the free check requires !isDeath, and once free
    /// the death branch is no longer evaluated.
    /// </summary>
    private bool isFree;
    private bool isSummon;
    private bool isCheckLock;
    private bool isDeath;
    public bool IsFree
    {
        get
        {
            return isFree;
        }
    }
    public bool IsDeath
    {
        get
        {
            return isDeath;
        }
    }
    public GameObject flatten;
    public GameObject confusion;
    public Animator anim;
    public GameObject death;

    public float minNormalCryTime;
    public float maxNormalCryTime;
    public float minHurryCryTime;
    public float maxHurryCryTime;
    private float timeCry;
    /// <summary>
    /// Seconds since the last cry, compared against timeCry.
    /// </summary>
    private float timeCount;
    // Use this for initialization
    void Start()
    {
        timeCry = Random.Range(minNormalCryTime, maxNormalCryTime);
    }

    private void KeuCuu()
    {
        // Only tentacles that are still alive play the cry.
        anim.CrossFade("keucuu1", 0.2f);
        for (int i = 0; i < tentacles.Length; i++)
        {
            if (!tentacles[i].IsDeath())
            {
                tentacles[i].anim.CrossFade("keucuu1", 0.2f);
            }
        }
    }
    // Update is called once per frame
    public float rangeEffect = 1.2f;
    void Update()
    {
        // Runs once, guarded by isSummon; with moveWave 5, it fires when wave 3 is reached after
        // the game has started.
        if(WaveManager.Instance.IsStart && !isSummon && WaveManager.Instance.CurrentWave >= moveWave - 2)
        {
            isSummon = true;
            Transform summon = MyPool.SpawnObj ("Effects","Fx_EmptySummon",tower.transform.position,Quaternion.identity);
			summon.GetComponent<EmptySummon> ().Init (tower);
			flatten.SetActive (true);
        }
        // The cry timer runs every frame, even after freeing; cries stop from moveWave - 1 on,
        // where both branches are empty.
        timeCount += Time.deltaTime;
        if (WaveManager.Instance.CurrentWave >= moveWave)
        {
        }
        else
        {
            if (WaveManager.Instance.CurrentWave >= moveWave - 1)
            {
            }
            else if (WaveManager.Instance.CurrentWave >= moveWave - 2)
            {
                if (timeCount > timeCry)
                {
                    timeCount = 0;
                    timeCry = Random.Range(minHurryCryTime, maxHurryCryTime);
                    KeuCuu();
                }
            }
            else
            {
                if (timeCount > timeCry)
                {
                    timeCount = 0;
                    timeCry = Random.Range(minNormalCryTime, maxNormalCryTime);
                    KeuCuu();
                }
            }
        }
        if (!isFree)
        {
            if (isDeath)
            {
                return;
            }
            // One-time switch to the locked pose, guarded by isCheckLock; Play starts the state at
            // once instead of crossfading.
            if (WaveManager.Instance.CurrentWave >= moveWave - 1 && !isCheckLock)
            {
				flatten.SetActive (false);
                confusion.SetActive(true);
                anim.Play("keucuu");
                for (int i = 0; i < tentacles.Length; i++)
                {
                    tentacles[i].anim.Play("keucuu");
                }
                isCheckLock = true;
            }
            if (WaveManager.Instance.CurrentWave >= moveWave)
            {
                for(int i = 0; i < transform.childCount; i++)
                {
                    if(transform.GetChild(i).gameObject.activeInHierarchy)
                    {
                        SlotController sc = transform.GetChild(i).GetComponent<SlotController>();
                        if(sc != null)
                        {
                            // A single empty active slot is enough to kill it, once.
                            if (sc.towerType == Constant.TOWER_TYPE.EMPTY)
                            {
                                isDeath = true;
                                Death();
                                break;
                            }
                        }
                        
                    }
                }
                
            }
            // This runs after the death check; a creature that died this frame is not freed.
            bool anyAlive = false;

            for (int i = 0; i < tentacles.Length; i++)
            {
                if (!tentacles[i].IsDeath())
                {
                    anyAlive = true;
                    break;
                }
            }
            if (!anyAlive && !isDeath)
            {
                isFree = true;
                Free();
            }
        }
        else
        {
            // Reapplied every frame while free, so any slot active at that moment gets
            // rangeEffect.
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).gameObject.activeInHierarchy)
                {
                    SlotController sc = transform.GetChild(i).GetComponent<SlotController>();
                    if (sc != null)
                    {
                        sc.InitRange(rangeEffect);
                    }
                }
            }

            // isMove keeps the coroutine from starting again on later frames.
            if (!isMove)
            {
                isMove = true;
                StartCoroutine(Move());
            }
        }
    }
    /// <summary>
    /// Returns true as soon as one active child slot holds a non-empty tower; inactive children are
    /// skipped.
    /// </summary>
    public bool HasTower()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeInHierarchy)
            {
                SlotController sc = transform.GetChild(i).GetComponent<SlotController>();
                if (sc != null)
                {
                    if (sc.towerType != Constant.TOWER_TYPE.EMPTY)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Hides the tentacles, body and tower and shows the death object; the root itself is
    /// deactivated two seconds later through the invoked Deactive.
    /// </summary>
    public void Death()
    {
        for (int i = 0; i < tentacles.Length; i++)
        {
            tentacles[i].gameObject.SetActive(false);
        }
        anim.gameObject.SetActive(false);
        death.gameObject.SetActive(true);
		flatten.SetActive(false);
        confusion.SetActive(false);
		tower.SetActive (false);
        Invoke("Deactive", 2f);
        if (MissionController.instance != null)
        {
            MissionController.instance.OnMissionAction(MissionData.MISSION_ID.TORTOISE_DEATH);
        }
    }
    void Deactive()
    {
        gameObject.SetActive(false);
    }
    public void Free()
    {
        flatten.SetActive(false);
        confusion.SetActive(false);
        anim.gameObject.SetActive(false);
        underwater.SetActive(true);
        // Shifts the whole object down by 0.3 world units.
        transform.position += Vector3.up * -0.3f;
        eff.SetActive(true);
        if (MissionController.instance != null)
        {
            MissionController.instance.OnMissionAction(MissionData.MISSION_ID.HELP_TORTOISE);
        }
    }
    IEnumerator Move()
    {
        // Waits 3 seconds, then tweens to a fixed world position over 10 seconds.
        yield return new WaitForSeconds(3f);
        LeanTween.move(gameObject, new Vector3(0.5f, 0.33f, 0f), 10f);
    }
}
