/*
 * Keeps a marker pointing at the object tagged "Finish". Each frame it takes this RectTransform's
 * rect in world space and, if the exit lies inside, places the marker on it. Otherwise it clamps
 * the marker to the nearest point on the rect's outline and turns the marker toward the exit.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
public class ExitIcon : MonoBehaviour
{
    public RectTransform marker;
    Transform exit;

    RectTransform rectTransform;

    List<Vector3> path = new List<Vector3>();

    void Start()
    {
        rectTransform = transform as RectTransform;

        // Looked up once; if no such object exists, exit stays null and Update never moves the
        // marker.
        var finishObj = GameObject.FindGameObjectWithTag("Finish");

        if (finishObj != null)
        {
            exit = finishObj.transform;
        }
    }

    void Update()
    {
        path.Clear();
        if (exit == null)
            return;
        var localSpaceRect = rectTransform.rect;



        Bounds bounds = new Bounds();
        bounds.SetMinMax(transform.TransformPoint(localSpaceRect.min), transform.TransformPoint(localSpaceRect.max));

        if (bounds.Contains(exit.position))
        {
            marker.position = exit.position;
            // While the exit is inside the rect, the marker is rotated -180 degrees about z.
            marker.localEulerAngles = new Vector3(0, 0, -180);
        }
        else
        {
            // Five points, ending where they began, close the rectangle so the four segments
            // checked cover every edge.
            path.Add(bounds.min);
            path.Add(new Vector2(bounds.min.x, bounds.max.y));
            path.Add(bounds.max);
            path.Add(new Vector2(bounds.max.x, bounds.min.y));
            path.Add(bounds.min);

            // NearestPathPoint returns a Vector2, so the marker's z becomes zero.
            marker.position = NearestPathPoint(path.ToArray(), exit.position);

            var direct = exit.position - marker.position;
            // LookRotation with forward as the view axis turns the marker's up axis toward the
            // exit.
            marker.rotation = Quaternion.LookRotation(Vector3.forward, direct);
        }   
    }

    public static Vector3 NearestSegmentPoint(Vector3 start, Vector3 end, Vector3 point)
    {
        var sqrMag = (end - start).sqrMagnitude;

        // A zero-length segment has no direction to project onto; returning early also avoids
        // dividing by zero below.
        if (sqrMag == 0)
        {
            return start;
        }

        // t is the point's projection onto the segment as a fraction of its length. For example,
        // start (0,0,0), end (4,0,0) and point (1,3,0) give t = 4/16 = 0.25 and the result
        // (1,0,0). Point (6,1,0) gives t = 1.5 and clamps to end.
        var t = ((point.x - start.x) * (end.x - start.x) + (point.y - start.y) * (end.y - start.y) + (point.z - start.z) * (end.z - start.z)) / sqrMag;

        if (t < 0)
        {
            return start;
        }
        else if (t > 1)
        {
            return end;
        }
        else
        {
            return new Vector3(start.x + t * (end.x - start.x), start.y + t * (end.y - start.y), start.z + t * (end.z - start.z));
        }
    }

    public static float SqrDistanceSegmentPoint(Vector3 start, Vector3 end, Vector3 point, out Vector3 nearestPoint)
    {
        nearestPoint = NearestSegmentPoint(start, end, point);
        return (nearestPoint - point).sqrMagnitude;
    }

    public static Vector2 NearestPathPoint(Vector3[] path, Vector3 point)
    {
        // Starts from the first point, so a one-point path returns that point; an empty array
        // throws.
        Vector3 nearestPoint = path[0];
        float nearestDistance = Mathf.Infinity;

        for (int i = 1; i < path.Length; i++)
        {
            Vector3 np = Vector3.zero;
            float distance = SqrDistanceSegmentPoint(path[i - 1], path[i], point, out np);

            if (distance < nearestDistance)
            {
                nearestDistance = distance;
                nearestPoint = np;
            }
        }

        return nearestPoint;
    }
}
