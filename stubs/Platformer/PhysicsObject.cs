// Stand-in for the PhysicsObject base of Unity's 2D platformer tutorial: moves by the velocity its subclass computes.
using UnityEngine;

/// <summary>
/// Each frame asks the subclass for targetVelocity and moves the object by it, with no gravity or collisions.
/// </summary>
public class PhysicsObject : MonoBehaviour
{
    protected Vector2 targetVelocity;

    protected virtual void ComputeVelocity()
    {
    }

    protected virtual void Update()
    {
        targetVelocity = Vector2.zero;
        ComputeVelocity();
        Vector2 move = targetVelocity * Time.deltaTime;
        transform.position = transform.position + new Vector3(move.x, move.y, 0f);
    }
}
