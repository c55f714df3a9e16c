// Stand-in for the PolyNav 2D pathfinding package: an agent that walks its object to a point.
using System;
using UnityEngine;

/// <summary>
/// Moves its transform straight toward the destination at maxSpeed and reports arrival.
/// </summary>
public class PolyNavAgent : MonoBehaviour
{
    public float maxSpeed = 3.5f;

    bool moving;
    Vector2 destination;
    Action<bool> callback;

    /// <summary>Starts moving to the point; a destination set earlier is replaced without a callback.</summary>
    public bool SetDestination(Vector2 goal, Action<bool> callback = null)
    {
        destination = goal;
        this.callback = callback;
        moving = true;
        return true;
    }

    /// <summary>Stops where it is; the pending callback is dropped.</summary>
    public void Stop()
    {
        moving = false;
        callback = null;
    }

    void Update()
    {
        if (!moving)
            return;
        Vector3 pos = transform.position;
        Vector2 next = Vector2.MoveTowards(pos, destination, maxSpeed * Time.deltaTime);
        transform.position = new Vector3(next.x, next.y, pos.z);
        if (next == destination)
        {
            moving = false;
            Action<bool> done = callback;
            callback = null;
            if (done != null)
                done(true);
        }
    }
}
