/*
 * Runs a boss that surfaces and submerges on a schedule tied to the wave timer, fires bubble
 * volleys at set times, and plays a long camera cutscene before it starts walking a path. DoUpdate
 * reads WaveManager's wave number and timer. It steps through the current BossWave's shot times
 * with indexBubble and indexShot, and starts NormalAppear or NormalHide, moving index through
 * bossWave.waves. When the wave reaches waveHide, Hide takes over the camera and hands off to
 * OnReturn. OnReturn restores the camera, re-adds the boss to the enemy list and moves it along a
 * fixed path that ends in EndPoint.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WaterBoss : EnemyBase
{
    /// <summary>
    /// Passed to unitBody.Init as the health, in place of a value from enemyData.
    /// </summary>
    public int health;
    /// <summary>
    /// When WaveManager.CurrentWave reaches this value, DoUpdate starts the one-time Hide sequence.
    /// </summary>
    public int waveHide;
    public int waveReturn;
    public PodiStory storyController;
    public Animator land;
    public Animator deathAmin;
    public Boss2Wave bossWave;
    public GameObject shootPoint;
    public GameObject sleepEffect;
    public Animator water_appear;
    public Animator water_appear1;
    public GameObject soundEffect;
    public GameObject stone;
    public GameObject rockEffect;
    public GameObject healthBar;

    /// <summary>
    /// Bounds for each bubble's Random.Range damage roll. The int overload excludes the upper
    /// bound, so bubbleMaxDamage itself is never rolled.
    /// </summary>
    public int bubbleMinDamage;
    public int bubbleMaxDamage;

    private bool isHide;
    /// <summary>
    /// Latches after the first Hide start, so the cutscene never runs twice.
    /// </summary>
    private bool isFinalHide;
    /// <summary>
    /// NormalAppear sets this and NormalHide clears it. It stops DoUpdate from restarting
    /// NormalAppear on every frame while the boss is up.
    /// </summary>
    private bool isReturn;
    private BossWave currentWave;
    private Bubble currentBubble;
    /// <summary>
    /// index selects the wave in bossWave.waves. indexBubble and indexShot walk that wave's bubbles
    /// and each bubble's timeShot list.
    /// </summary>
    private int index;
    private int indexBubble;
    private int indexShot;
    /// <summary>
    /// Camera position and size saved by Hide and restored at the end of OnReturn.
    /// </summary>
    private Vector3 currentPos;
    private float currentSize;

    private void Start()
    {
        // Starts with an empty path. canFind stays false until NormalAppear or OnReturn sets it.
        Init(string.Empty); 
        canFind = false;
        isHide = true;

        // With no waves configured, currentWave stays null and DoUpdate skips all scheduling.
        if (bossWave.waves.Length > 0)
        {
            currentWave = bossWave.waves[index];
        }
    }

    public override void Init(string pathName, EnemyData aData = null, int index = 0, bool includeCoin = true)
    { 
        if (target != null)
        {
            target = null;
        }

        if (aData == null)
        {
            // Without passed data, stats come from the global enemy table, keyed by the name of
            // enemyType.
            enemyData = GameData.GetInstance().enemyDic[enemyType.ToString()];
        }
        else
        {
            enemyData = aData;
        }
        unitBody = GetComponent<UnitBody>(); 
        unitBody.Init(gameObject, enemyData.GetDamage(), enemyData.fireRate, health, enemyData.velocity, enemyData.physicArmor); 
        this.pathName = pathName;
        State = STATE.SWIM;
        timeStun = 0f; 
        subtargetCount = 0;
        spawnCoin = includeCoin;
    }

    public override int PathIndex()
    {
        return 1;
    }

    public override int PointDistance()
    {
        return 1;
    }

    public override void Death(UnitBody aBody)
    {
        // Removes the boss from the wave list and turns off its collider. Cancelling its tweens
        // stops the OnReturn path tween, so EndPoint will not fire. The body is hidden while the
        // death animator plays boss_die at the center point.
        State = STATE.DEATH; 
        WaveManager.Instance.listEnemies.Remove(this);
        GetComponent<Collider2D>().enabled = false;
        anim.gameObject.SetActive(false);
        LeanTween.cancel(gameObject);
        deathAmin.transform.position = centerPoint.position;
        deathAmin.gameObject.SetActive(true);
        deathAmin.Play("boss_die", 0, 0f);
    } 



    protected override void OnMoveUpdate()
    {

    }

    protected override void OnChangeState()
    {

    }

    public override void DoUpdate()
    {
        base.DoUpdate();
        
        if(WaveManager.Instance.CurrentWave >= waveHide && !isFinalHide)
        {
            isFinalHide = true;
            StartCoroutine(Hide());
        }

        if (currentWave != null)
        {
            // Fires once the wave timer passes the next shot time of the current bubble, playing
            // attack and recording the bubble in currentBubble for nhaquai. Example: with timeShot
            // {2, 5}, it fires at 2 s (indexShot becomes 1) and again at 5 s. Then indexShot
            // resets to 0 and indexBubble moves on.
            if (indexBubble < currentWave.bubbles.Length && indexShot < currentWave.bubbles[indexBubble].timeShot.Length && WaveManager.Instance.TimeCount >= currentWave.bubbles[indexBubble].timeShot[indexShot])
            {
                indexShot++;
                anim.Play("attack");
                currentBubble = currentWave.bubbles[indexBubble];

                if (indexShot >= currentWave.bubbles[indexBubble].timeShot.Length)
                {
                    indexShot = 0;
                    indexBubble++;
                }
            }

            // Surfacing starts 3 s before timeAppear. The hide check runs only on frames where
            // this branch does not fire. Example: timeAppear 10 and timeHide 30 give a rise at 7 s
            // and a dive at 30 s. After the dive, the next wave's times apply.
            if (WaveManager.Instance.TimeCount >= currentWave.timeAppear - 3 && !isReturn)
            {
                StartCoroutine(NormalAppear());
            }
            else if (WaveManager.Instance.TimeCount >= currentWave.timeHide)
            {
                StartCoroutine(NormalHide());
                index++;
                indexBubble = 0;
                indexShot = 0;
                // Past the last wave, currentWave becomes null, which ends all bubble and surface
                // scheduling.
                if (bossWave.waves.Length <= index)
                {
                    currentWave = null;
                }
                else
                {
                    currentWave = bossWave.waves[index];
                }
            }
        }
    }

    private IEnumerator Hide()
    {
        // Locks camera dragging and saves the camera state before panning and zooming to a fixed
        // view over 3 s.
        GameManager.instance.canDragcam = false;
        currentPos = Camera.main.transform.position;
        currentSize = Camera.main.orthographicSize;
        LeanTween.move(Camera.main.gameObject, new Vector3(0f,2.6f, -10f), 3f);
        LeanTween.value(currentSize, 2.2f, 3f).setOnUpdate((float value)=> {
            Camera.main.orthographicSize = value;
        });
        yield return new WaitForSeconds(3f);
        water_appear.gameObject.SetActive(true);
        water_appear.Play("play", 0, 0f);
        yield return new WaitForSeconds(1f);
        water_appear.gameObject.SetActive(false);
        MyPool.SpawnObj("BOSS2", "water_explosion_boss", centerPoint.position, Quaternion.identity);
        deathAmin.gameObject.SetActive(true);
        deathAmin.transform.position = centerPoint.position;
        deathAmin.Play("boss_appear");
        yield return new WaitForSeconds(0.6f);
        anim.gameObject.SetActive(true);
        anim.Play("idle");
        yield return new WaitForSeconds(0.8f);
        // Clearing currentWave stops all further scheduled surfacing, diving and shots from
        // DoUpdate.
        currentWave = null;
        anim.Play("gam");
        yield return new WaitForSeconds(0.1f);
        soundEffect.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        CameraShake.instance.ShakeCamera(1f, 0.15f);
        yield return new WaitForSeconds(1f);
        LeanTween.move(Camera.main.gameObject, new Vector3(1.75f , 2.6f, -10f), 3f);
        yield return new WaitForSeconds(4f);
        sleepEffect.SetActive(false);
        storyController.StartStory();
        yield return new WaitForSeconds(4.5f);
        stone.SetActive(false);
        yield return new WaitForSeconds(2f);
        soundEffect.SetActive(false);
        rockEffect.SetActive(true);
        anim.speed = 1f;
        yield return new WaitForSeconds(0.1f);
        // The hide clip starts at 10% of its normalized time.
        anim.Play("hide", 0, 0.1f);
        yield return new WaitForSeconds(2.25f);
        MyPool.SpawnObj("BOSS2", "water_explosion_boss", centerPoint.position, Quaternion.identity);
        yield return new WaitForSeconds(1f);
        // The boss ends this half hidden and untargetable. OnReturn then brings it back for the
        // final phase.
        anim.gameObject.SetActive(false);
        canFind = false;
        GetComponent<Collider2D>().enabled = false;

        StartCoroutine(OnReturn());
    }

    IEnumerator OnReturn()
    {
        // Camera slides to the origin while keeping z at -10.
        LeanTween.move(Camera.main.gameObject, Vector3.forward * -10f, 3f);
        yield return new WaitForSeconds(4f); 
        land.Play("attack");
        yield return new WaitForSeconds(0.6f); 

        CameraShake.instance.ShakeCamera(0.7f, 0.1f);
        yield return new WaitForSeconds(2f);
        // Moves the boss to its fixed re-entry point before the surfacing effects play there.
        transform.position = new Vector3(0f, -0.3f, 0f);
        water_appear1.gameObject.SetActive(true);
        water_appear1.Play("play", 0, 0f);
        yield return new WaitForSeconds(1f);
        water_appear1.gameObject.SetActive(false);
        MyPool.SpawnObj("BOSS2", "water_explosion_boss", centerPoint.position, Quaternion.identity);
        deathAmin.transform.position = centerPoint.position;
        deathAmin.gameObject.SetActive(true);
        deathAmin.Play("boss_appear", 0, 0f);
        yield return new WaitForSeconds(0.6f);
        anim.gameObject.SetActive(true);
        anim.Play("boi2");
        yield return new WaitForSeconds(1f);
        LeanTween.move(Camera.main.gameObject, new Vector3(2.6f, 2.3f, -10f), 3f);
        yield return new WaitForSeconds(4f);
        storyController.PodiAppear();
        yield return new WaitForSeconds(2f);
        LeanTween.move(Camera.main.gameObject, currentPos, 3f);
        LeanTween.value(2.2f, currentSize, 3f).setOnUpdate((float value) => {
            Camera.main.orthographicSize = value;
        });
        yield return new WaitForSeconds(3f);
        // Re-adds the boss to the enemy list, which Death and EndPoint remove it from. It then
        // starts a 90 s tween along a four-point path that calls EndPoint on arrival.
        WaveManager.Instance.listEnemies.Add(this);
        LeanTween.move(gameObject, new Vector3[4] { transform.position, new Vector3 (1f, 0f, 0f), new Vector3(1f, -3f, 0f), new Vector3(1f, -6f, 0f) }, 90f)
            .setOnComplete(EndPoint);
        canFind = true;
        GetComponent<Collider2D>().enabled = true;
        healthBar.SetActive(true);
        // Camera dragging comes back only after the whole cutscene.
        GameManager.instance.canDragcam = true;
    }
    protected override void OnSwimUpdate()
    {
        
    }

    private IEnumerator NormalHide()
    {
        // The submerge reuses the boss_die clip. The boss becomes untargetable before the clip
        // plays.
        canFind = false;
        GetComponent<Collider2D>().enabled = false;
        anim.gameObject.SetActive(false);

        deathAmin.gameObject.SetActive(true);
        deathAmin.Play("boss_die", 0, 0f);
        yield return new WaitForSeconds(0.2f);
        MyPool.SpawnObj("BOSS2", "water_explosion_boss", centerPoint.position, Quaternion.identity);

        // Clearing isReturn lets DoUpdate surface the boss again for the next wave.
        isReturn = false;
        isHide = true;
    }

    private IEnumerator NormalAppear()
    {
        // isReturn is set before any yield, so the next frame's DoUpdate does not start another
        // NormalAppear. canFind is set only after the 1.5 s surfacing effects.
        isHide = false;
        isReturn = true;
        water_appear.gameObject.SetActive(true);
        water_appear.Play("play", 0, 0f);
        yield return new WaitForSeconds(1f);
        water_appear.gameObject.SetActive(false);
        MyPool.SpawnObj("BOSS2", "water_explosion_boss", centerPoint.position, Quaternion.identity);
        deathAmin.gameObject.SetActive(true);
        deathAmin.Play("boss_appear", 0, 0f);
        yield return new WaitForSeconds(0.5f);
        anim.gameObject.SetActive(true);
        anim.Play("idle", 0, 0f);
        canFind = true;
    }

    public override void EndPoint()
    {
        // Reached at the end of OnReturn's path: costs the player enemyData.skull hearts and takes
        // the boss out of the list.
        GameManager.instance.DecreaseHeart(enemyData.skull);
        WaveManager.Instance.listEnemies.Remove(this);
        State = STATE.DEATH;
    }

    private void nhaquai() 
    {
        if (currentWave != null)
        {
            // A single coin flip per call picks the second and third Init values (0 and 25, or 2
            // and 35) for the whole volley. Each bubble still rolls its own damage.
            bool randSkull = Constant.HasChance(0.5f);

            // Spawns one pooled bubble per entry in currentBubble.enemies. It relies on DoUpdate's
            // shot step having set currentBubble.
            for (int i = 0; i < currentBubble.enemies.Length; i++)
            {
                Transform bubble = MyPool.SpawnObj("BOSS2", "BubbleBullet",
                shootPoint.transform.position, Quaternion.identity);

                if (randSkull)
                {
                    bubble.GetComponent<BossBubble>().Init(currentBubble.enemies[i], 0, 25, Random.Range(bubbleMinDamage, bubbleMaxDamage));
                }
                else
                {
                    bubble.GetComponent<BossBubble>().Init(currentBubble.enemies[i], 2, 35, Random.Range(bubbleMinDamage, bubbleMaxDamage));
                }
            }
        }
    }

}
