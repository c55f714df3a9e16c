using UnityEngine;

/// <summary>
/// Blast of a SAND_FAST enemy dying: the same blast as EnemyExplosion. The pooled object is
/// returned by its AutoDespawn.
/// </summary>
public class ExplosionFast : EnemyExplosion
{
}
