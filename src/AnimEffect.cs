/*
 * Pooled one-shot effect: each time it is enabled, it restarts its Play animation state if one
 * exists and returns itself to poolName after time seconds.
 */
using UnityEngine;

public class AnimEffect : MonoBehaviour
{
    public float time;
    public string poolName = "Bullets";

    private void OnEnable()
    {
        if (GetComponent<Animator>().HasState(0, Animator.StringToHash("Play")))
        {
            GetComponent<Animator>().Play("Play", 0, 0);
        }
        // Clears a timer left over from an earlier use, so only one despawn is pending.
        CancelInvoke("Deactive");
        Invoke("Deactive", time);
    }

    private void Deactive()
    {
        if (gameObject.activeInHierarchy)
            MyPool.DespawnObj(poolName, transform);
    }
}
