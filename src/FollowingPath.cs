using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Walks its object along a named path of the scene's WaypointManager, point after point.
/// </summary>
public class FollowingPath : MonoBehaviour
{
    private List<Vector3> points;
    private int currentIndex;
    private float angle;

    /// <summary>
    /// Index of the last point reached; the object walks toward the next one.
    /// </summary>
    public int CurrentIndex
    {
        get { return currentIndex; }
    }

    /// <summary>
    /// Puts the object on point index of the path, so a unit spawned mid-path goes on from there.
    /// Callers that spawn at their own spot set the position again after this.
    /// </summary>
    public void Init(string pathName, int index)
    {
        points = Mr1.WaypointManager.instance.GetPathData(pathName).linePoints;
        currentIndex = index;
        transform.position = points[index];
    }

    public int MaxIndex()
    {
        return points.Count - 1;
    }

    public bool IsEndPoint()
    {
        return currentIndex >= MaxIndex();
    }

    /// <summary>
    /// Moves speed * deltaTime along the path, passing points on the way, and faces the walk
    /// direction by flipping around Y. Returns the heading in degrees: 0 right, 90 up, -90 down.
    /// At the end point it stays put and returns the last heading.
    /// </summary>
    public float Move(float speed)
    {
        float step = speed * Time.deltaTime;
        while (step > 0 && !IsEndPoint())
        {
            Vector3 target = points[currentIndex + 1];
            Vector3 dir = target - transform.position;
            float distance = dir.magnitude;
            if (distance > 0)
            {
                angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
                if (dir.x < 0)
                {
                    transform.eulerAngles = Vector3.up * 180;
                }
                else if (dir.x > 0)
                {
                    transform.eulerAngles = Vector3.zero;
                }
            }
            if (distance <= step)
            {
                transform.position = target;
                currentIndex++;
                step -= distance;
            }
            else
            {
                transform.position += dir / distance * step;
                step = 0;
            }
        }
        return angle;
    }

    /// <summary>
    /// Jumps n points back along the path, stopping at the first point.
    /// </summary>
    public void Teleport(int n)
    {
        currentIndex = Mathf.Max(currentIndex - n, 0);
        transform.position = points[currentIndex];
    }

    public Vector3 GetPosition(int index)
    {
        return points[index];
    }
}
