/*
 * Companion that follows a Tin hero. It flies after the hero's flyPoint and shoots BarrackBullet
 * shots at flying units or at the hero's target. When the hero's HP is low, it heals the hero with
 * a beam, and on Fusion it flies to pipiPoint. Its behaviour is a state machine: the State setter
 * runs OnChangeState only when the value changes, which reparents the companion or fetches a
 * target. Update runs the current state every frame and then the heal check.
 */
using UnityEngine;
using Forge3D;

public class Pipi : MonoBehaviour
{
    public enum STATE
    {
        IDLE,
        MOVE,
        DIE,
        HEAL,
        SKILL,
        ATTACK,
    }
    private STATE state = STATE.MOVE;
    public STATE State
    {
        // Setting the state it already has does nothing, so the OnChangeState side effects run
        // once per transition.
        set
        {
            if (state != value)
            {
                state = value;
                OnChangeState();
            }
        }
        get { return state; }
    }
    private void OnChangeState()
    {
        switch (State)
        {
            case STATE.IDLE:
                transform.parent = controller.model;
                break;
            case STATE.MOVE:
                transform.parent = controller.transform;
                shadow.gameObject.SetActive(true);
                break;
            // The target is read from the controller only on entering ATTACK, then kept until it
            // dies or becomes null.
            case STATE.ATTACK:
                target = controller.GetTarget();
                break;
            case STATE.SKILL:
                transform.eulerAngles = Vector3.up * pipiPoint.eulerAngles.y;
                break;
        }
    }
    public Tin controller;
    public Transform shadow;
    public Transform pipiPoint;
    public F3DBeam healEff;

    private int minDamage = 50;
    private int maxDamage = 100;

    private int healLevel;
    private int healValue;

    //HEAL
    private bool isHealing;

    //ATTACK
    private EnemyBase target;
    private float timeCount = 0;
    private float timeCountHeal;
    Vector3 pos;

    public void Init(int level, int phealLevel, int phealValue)
    {
        // Damage grows with level: level 2 gives 110 up to 180, and integer Random.Range leaves
        // out the top value. Init writes the state field directly, so OnChangeState does not run
        // here.
        minDamage = 50 + level * 30;
        maxDamage = 100 + level * 40;
        state = STATE.MOVE;
        healValue = phealValue;
        healLevel = phealLevel;
    }

    void Update()
    {
        switch (State)
        {
            case STATE.IDLE:
                {

                } break;
            case STATE.MOVE:
                {
                    // flip
                    if (transform.position.x < controller.model.position.x)
                    {
                        // Faces the hero model with yaw 0 or 180. When the x positions are equal,
                        // the current facing is kept.
                        transform.eulerAngles = Vector3.zero;
                    }
                    else
                        if (transform.position.x > controller.model.position.x)
                    {
                        transform.eulerAngles = Vector3.up * 180;
                    }
                    // move
                    transform.position = Vector3.Lerp(transform.position, controller.flyPoint.position, Time.deltaTime * 3);
                    // Switches to combat as soon as the hero enters its ATTACK state.
                    if (controller.State == HeroUnit.STATE.ATTACK)
                    {
                        State = STATE.ATTACK;
                    }
                    else
                    {
                        // attack
                        timeCount += Time.deltaTime;
                        // Outside combat, it fires at most once per second, and only at the
                        // controller's flying unit within 2 units. timeCount keeps growing while
                        // no shot is possible, so it fires at once when such a unit comes near.
                        if (timeCount >= 1f)
                        {
                            var fly = controller.GetFlyUnit();
                            if (fly != null)
                            {
                                if (Vector3.Distance(transform.position, fly.centerPoint.position) < 2)
                                {
                                    var bullet = MyPool.SpawnObj("Bullets", "BarrackBullet", transform.position - Vector3.up * 0.1f, Quaternion.identity);
                                    bullet.GetComponent<BarrackBullet>().Init(Random.Range(minDamage, maxDamage), fly, "Pow");
                                    timeCount = 0;
                                }
                            }
                        }
                    }
                } break;
            case STATE.ATTACK:
                {
                    if (target == null || target.IsDeath())
                    {
                        // Returning to MOVE reparents the companion to the controller and shows
                        // its shadow again.
                        State = STATE.MOVE;
                    }
                    else
                    {
                        if (transform.position.x < target.transform.position.x)
                        {
                            transform.eulerAngles = Vector3.zero;
                        }
                        else
                            if (transform.position.x > target.transform.position.x)
                        {
                            transform.eulerAngles = Vector3.up * 180;
                        }
                        // timeCount is shared with MOVE, so time built up there carries into the
                        // first shot here.
                        timeCount += Time.deltaTime;
                        if (timeCount >= 1f)
                        {
                            var bullet = MyPool.SpawnObj("Bullets", "BarrackBullet", transform.position - Vector3.up * 0.1f, Quaternion.identity);
                            bullet.GetComponent<BarrackBullet>().Init(Random.Range(minDamage, maxDamage), target, "Pow");
                            timeCount = 0;
                        }
                    }
                } break;
            case STATE.DIE:
                break;
            case STATE.HEAL:
                break;
            case STATE.SKILL:
                // fly
                {
                    // In SKILL it does not attack. It eases toward pipiPoint, with position at
                    // five times and rotation at three times frame time.
                    transform.position = Vector3.Lerp(transform.position, pipiPoint.position, Time.deltaTime * 5);
                    transform.eulerAngles = Vector3.Lerp(transform.eulerAngles, pipiPoint.eulerAngles, Time.deltaTime * 3);
                }
                break;
        }
        // heal
        if ((healLevel > 0) && ((!isHealing) && controller.LowHP()))
        {
            // Healing starts only when the heal level is above 0 and the controller reports low
            // HP, and it is not restarted while already running.
            isHealing = true;
            healEff.gameObject.SetActive(true);
        }

        if (isHealing)
        {
            // Each frame the beam is aimed at the controller's healPoint and its length is set to
            // that distance, so it follows both ends.
            var angel = -Constant.GetAngel(healEff.transform.position, controller.healPoint.position);
            healEff.transform.eulerAngles = Vector3.right * angel + Vector3.up * 90;
            healEff.MaxBeamLength = Vector2.Distance(controller.healPoint.position, healEff.transform.position);
            timeCountHeal += Time.deltaTime;
            // Adds healValue once per second until health reaches healthMax. At 20 per tick from
            // 90 of 150, it goes to 110, 130, 150 and then turns the beam off.
            if (timeCountHeal > 1)
            {
                controller.body.Health += healValue;
                timeCountHeal = 0;
                if (controller.body.Health >= controller.body.healthMax)
                {
                    isHealing = false;
                    healEff.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Enters SKILL, whose OnChangeState aligns yaw with pipiPoint, and hides the shadow until MOVE
    /// shows it again.
    /// </summary>
    public void Fusion()
    {
        State = STATE.SKILL;
        shadow.gameObject.SetActive(false);
    }
}
