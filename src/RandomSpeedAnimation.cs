/*
 * Desynchronizes animations: on Awake the Animator is disabled for a random 0–2 seconds, then
 * re-enabled with a speed between minSpeed and maxSpeed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomSpeedAnimation : MonoBehaviour {

    public float minSpeed = 0.5f;
    public float maxSpeed = 1f;

    public void Awake()
    {
        StartCoroutine(RandomDelay());
    }

    IEnumerator RandomDelay()
    {
        Animator anim = GetComponent<Animator>();
       
        anim.enabled = false;
        yield return new WaitForSeconds(Random.Range(0, 2f));
        anim.enabled = true;
        anim.speed = Random.Range(minSpeed, maxSpeed);
    }

    

}
