/*
 * Returns this pooled object to Poolname time seconds after each enable, first cancelling any
 * despawn still pending from its previous use.
 */
using UnityEngine;

public class AutoDespawn : MonoBehaviour
{
    public string Poolname;

    public float time;
    void OnEnable()
    {
        CancelInvoke("Despawn");
        Invoke("Despawn", time);
    }
    void Despawn()
    {
        if (gameObject.activeInHierarchy)
            MyPool.DespawnObj(Poolname, transform);

    }

}
