/*
 * Enemy that starts hidden and surfaces when a fight begins. Init plays down and sets IsHide,
 * which swaps the visible model for the hide effect, moves collision to the hide object and turns
 * off finding. When StartFight is called while hidden, the enemy unhides, queues ATTACK as
 * oldState and enters EAT, whose philen animation plays before the attack. Kill instantly kills
 * the target's body and shifts this enemy forward while keeping opponentPoint in place.
 */
using UnityEngine;

public class IceHide : EnemyBase
{
    public GameObject hide;
    public GameObject enemyBack;

    bool isHide;
    public bool IsHide
    {
        get { return isHide; }
        set
        {
            // The setter applies its side effects on every assignment, even when the value does
            // not change.
            isHide = value;
            if (isHide)
            {
                anim.gameObject.SetActive(false);
                hide.gameObject.SetActive(true);
                hide.GetComponent<ParticleSystem>().Play();
                // While hidden, only the hide collider takes hits; unhiding re-enables the main
                // collider but leaves the hide collider's state as it is.
                hide.GetComponent<Collider2D>().enabled = true;
                GetComponent<Collider2D>().enabled = false;
                canFind = false;
                enemyBack.SetActive(true);
            }
            else
            {
                hide.GetComponent<ParticleSystem>().Stop();
                anim.gameObject.SetActive(true);
                GetComponent<Collider2D>().enabled = true;
                canFind = true;
                enemyBack.SetActive(false);
            }
        }
    }

    protected override void OnChangeState()
    {
        switch (State)
        {
            case STATE.MOVE:
                anim.Play("move");
                break;
            case STATE.DEATH:
                anim.Play("die");
                break;
            // Entering ATTACK also stops the hide effect and makes this enemy collidable and
            // findable again.
            case STATE.ATTACK:
                anim.Play("up");
                hide.GetComponent<ParticleSystem>().Stop();
                GetComponent<Collider2D>().enabled = true;
                canFind = true;
                break;
            case STATE.EAT:
                GetComponent<Collider2D>().enabled = true;
                anim.Play("philen", 0, 0);
                break;
        }
    }

    public override void Init(string pathName, EnemyData aData = null, int index = 0, bool includeCoin = true)
    {
        base.Init(pathName, aData, index, includeCoin);
        anim.Play("down");
        hide.GetComponent<ParticleSystem>().Play();
        // canFind is cleared again by IsHide below; canAttack is cleared only here.
        canAttack = false;
        canFind = false;
        IsHide = true;
    }

    protected override void Attack()
    {
        anim.Play("attack");
    }

    void tancong()
    {
        if (target != null)
        {
            UnitBody body = target.GetComponent<UnitBody>();
            if (body != null)
            {
                body.TakeDamage(enemyData.GetDamage(), 0, unitBody);
            }
        }
    }

    public void Kill()
    {
        // The enemy returns to MOVE before the target's body is killed outright.
        State = STATE.MOVE;
        DoneKill();
        if (target != null)
        {
            UnitBody body = target.GetComponent<UnitBody>();
            if (body != null)
            {
                body.InstantKill(unitBody);
            }
        }
    }

    public void DoneKill()
    {
        // opponentPoint's world position is saved and restored so that the 0.227-unit shift along
        // transform.right moves only the enemy; facing 0 degrees, it moves +0.227 in x.
        Vector3 opponentPos = opponentPoint.position;
        transform.position += transform.right * 0.227f;
        opponentPoint.position = opponentPos;
    }

    public override void StartFight()
    {
        if (!IsDeath())
        {
            // Only a StartFight that arrives while hidden goes through EAT; later calls go
            // straight to the base behavior.
            if (IsHide)
            {
                IsHide = false;
                oldState = STATE.ATTACK;
                State = STATE.EAT;
            }
        }
        // EAT, ENLARGE and STUN are left to finish with ATTACK queued; any other living state
        // switches to ATTACK.
        base.StartFight();
    }
}
