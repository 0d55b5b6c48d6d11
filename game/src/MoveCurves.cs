/*
 * Two coroutines that move a Transform to an end point over successive frames, one along a
 * straight line at a given speed and one along an arc lasting a given time. Each captures the
 * start position once, overwrites obj.position every frame and finally snaps it exactly onto the
 * end point.
 */
using UnityEngine;
using System.Collections;

namespace game {
public class MoveCurves :  MonoBehaviour {

    public static IEnumerator Parabola(Transform obj, Vector3 endPosition, float time, bool isZTimeWize = true)
    {
        Vector3 Horizontal = endPosition - obj.position;
        Vector3 Vertical = new Vector3(0.0f, 0.8120834f, -0.5835414f);
        // The arc's bulge has a fixed direction and grows with the distance to travel, so longer
        // jumps arc higher.
        Vertical *= Horizontal.magnitude;

        Vector3 startPosition = obj.position;
        float fullTime = time;
        for (float t = 0; t < 1; t += Time.deltaTime / fullTime)
        {
            // a equals t*(1-t), which is 0 at both ends and peaks at 0.25 when t is 0.5, so the
            // arc offset at mid-flight is a quarter of Vertical.
            float a = -(t - 0.5f) * (t - 0.5f) + 0.25f;

            obj.position = startPosition + Horizontal * t + Vertical * a;
            yield return null;
        }
        obj.position = startPosition + Horizontal;
    }

    public static IEnumerator Line(Transform obj, Vector3 endPosition, float speed)
    {
        Vector3 Horizontal = endPosition - obj.position;
        Vector3 startPosition = obj.position;
        // Duration comes from distance over speed: 8 units at speed 4 gives 2 seconds, so t gains
        // deltaTime/2 each frame.
        float fullTime = Horizontal.magnitude/speed;
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime / fullTime;
            obj.position = startPosition + Horizontal * t;
            yield return null;
        }
        obj.position = startPosition + Horizontal;
    }
}
}
