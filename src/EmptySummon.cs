using UnityEngine;

/// <summary>
/// Summon effect over a slot: delay seconds after Init it switches the target slot object back
/// on, then goes back to the "Effects" pool.
/// </summary>
public class EmptySummon : MonoBehaviour
{
    public float delay = 0.5f;
    private GameObject target;

    public void Init(GameObject pTarget)
    {
        target = pTarget;
        Invoke("ActiveTarget", delay);
    }

    void ActiveTarget()
    {
        target.SetActive(true);
        MyPool.DespawnObj("Effects", transform);
    }
}
