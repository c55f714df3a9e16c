/*
 * Scripts a laser-gun sequence timed by the wave manager's clock. Start records the spawn time of
 * each wave whose path list has an entry containing "1" or "2". Update fires one shot each time
 * the clock passes the next recorded time. Each shot charges for two seconds, flashes the muzzle
 * and plasma, and makes the boss react. The shot for the last recorded time plays LastWave
 * instead, where the gun breaks and the boss walks away.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class LaserGun : MonoBehaviour
{
    public WaveManager waveManager;
    public  CameraShake camShake;

    public SpriteRenderer spr;

    public ParticleSystem charge;

    public Animator groupSoldier;

    public GameObject plasma;

    public GameObject muzzle;

    public Animator bossAnim;

    private bool isShoot;
    public GameObject gunImg;
    public GameObject errorGun;
    private List<float> listDelay;
    private int shotIndex;
    void Start()
    {
        listDelay = new List<float>();
        for(int i= 0; i < waveManager.listWave.Count; i++)
        {
            // Paths are split on commas and spaces. The first matching entry is enough, so each
            // wave adds at most one time; for example, "0, 2" adds the wave's timeSpawn once.
            string[] paths = waveManager.listWave[i].listPath.Split(new char[] { ',', ' ' });
            for (int j = 0; j < paths.Length; j++)
            {
                if (paths[j].Contains("1") || paths[j].Contains("2"))
                {
                    listDelay.Add(waveManager.listWave[i].timeSpawn);
                    break;
                }
            }
        }
    }

    IEnumerator FirstStart()
    {
        Shoot();
        yield return new WaitForSeconds(4f);
        waveManager.enabled = true;
    }


    void Update()
    {
        // Fires once per recorded wave time; shotIndex is the index of the next shot.
        if(shotIndex < listDelay.Count && waveManager.TimeCount > listDelay[shotIndex])
        {
            // The index increments before Shoot, so Shoot can tell when the final time has been
            // reached.
            shotIndex++;
            Shoot();
        }
    }

    public void Shoot()
    {
        // After the increment, an index equal to Count means this shot belongs to the last
        // recorded time.
        if(shotIndex == listDelay.Count)
        {
            StartCoroutine(LastWave());
        }
        else
        {
            StartCoroutine(Shooting());
        }
    }

    IEnumerator Shooting()
    {
        // The sprite fades in over the 2 second charge and is made fully transparent again at the
        // moment of firing.
        LeanTween.value(0f, 1f, 2f).setOnUpdate(delegate (float value) {
            spr.color = new Color(1f, 1f, 1f, value);
        });
        charge.gameObject.SetActive(true);
        charge.Play();
        groupSoldier.SetTrigger("attack");

        yield return new WaitForSeconds(2f);
        charge.gameObject.SetActive(false);

        muzzle.SetActive(true);
        // Playing from normalized time 0 restarts the animation even if it is already in that
        // state.
        muzzle.GetComponent<Animator>().Play("muzzle1", 0, 0);

        plasma.SetActive(true);
        plasma.GetComponent<Animator>().Play("shoot", 0, 0);
        SoundManager.PlaySound("lasergun_shoot");
        spr.color = new Color(1f, 1f, 1f, 0f);

        yield return new WaitForSeconds(0.2f);
        plasma.SetActive(false);
        bossAnim.Play("choang");
        SoundManager.PlaySound("boss_call");

        // The camera shake comes 1.6 seconds after firing.
        yield return new WaitForSeconds(1.4f);
        camShake.ShakeCamera(0.7f, 0.1f);
    }

    IEnumerator LastWave()
    {
        LeanTween.value(0f, 1f, 2f).setOnUpdate(delegate (float value) {
            spr.color = new Color(1f, 1f, 1f, value);
        });
        charge.gameObject.SetActive(true);
        charge.Play();
        groupSoldier.SetTrigger("attack");

        yield return new WaitForSeconds(2f);
        camShake.ShakeCamera(0.3f, 0.05f);
        groupSoldier.SetTrigger("fall");
        gunImg.SetActive(false);
        spr.gameObject.SetActive(false);
        charge.gameObject.SetActive(false);
        errorGun.SetActive(true);
        bossAnim.Play("goiquai");
        SoundManager.PlaySound("boss_call");
        SoundManager.PlaySound("lasergun_fall");

        yield return new WaitForSeconds(1f);
        camShake.ShakeCamera(0.7f, 0.1f);

        yield return new WaitForSeconds(1f);
        // The boss is turned 180 degrees on Y, walked to local x 7.5 over 2 seconds, then hidden.
        bossAnim.transform.localEulerAngles = Vector3.up * 180f;
        bossAnim.Play("di");
        LeanTween.moveLocalX(bossAnim.gameObject, 7.5f, 2f).setOnComplete(()=> {
            bossAnim.gameObject.SetActive(false);
        });
    }
}
