/*
 * Stores a target point and damage through Init and clears its trail each time the object is
 * enabled.
 */
using PigeonCoopToolkit.Effects.Trails;
using UnityEngine;

public class TargetMissile : MonoBehaviour
{
    public Trail trail;

    private Vector3 pos;

    private int damage;

    public void Init(Vector3 target, int pDamage)
    {
        pos = target;
        damage = pDamage;
    }

    private void OnEnable()
    {
        trail.ClearSystem(true);
    }
}
