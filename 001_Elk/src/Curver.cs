/*
 * Samples a smooth curve through the whole input array by evaluating one Bezier curve that uses
 * every input point as a control point, with repeated linear interpolation at evenly spaced t from
 * 0 to 1. The output length grows with smoothness.
 */
using System.Collections.Generic;
using UnityEngine;

public class Curver : MonoBehaviour
{
    // Smooths an array using quadratic bezier curves.
    // https://answers.unity.com/questions/1437686/is-there-a-way-to-smooth-a-curve.html
    public static Vector3[] MakeSmoothCurve(Vector3[] arrayToCurve, float smoothness) 
    {
        List <Vector3> points;
        List<Vector3> curvedPoints;
        int pointsLength = 0;
        int curvedLength = 0;

        // Smoothness below 1 is raised to 1, so the output never has fewer samples than the input
        // has points.
        if (smoothness < 1.0f) smoothness = 1.0f;

        pointsLength = arrayToCurve.Length;

        // Example: 4 points with smoothness 3 give 4*3-1 = 11, so the loop below takes 12 samples,
        // t = 0/11 … 11/11, and both end points are included.
        curvedLength = pointsLength * Mathf.RoundToInt(smoothness) - 1;
        curvedPoints = new List<Vector3>(curvedLength);

        float t = 0.0f;
        for (int pointInTimeOnCurve = 0; pointInTimeOnCurve < curvedLength + 1; pointInTimeOnCurve++)
        {
            t = Mathf.InverseLerp(0, curvedLength, pointInTimeOnCurve);

            // Each sample starts from a fresh copy, because the nested loops overwrite the list in
            // place.
            points = new List<Vector3>(arrayToCurve);

            // Each pass lerps neighbours and shrinks the live range by one, so after
            // pointsLength-1 passes points[0] holds the curve point at t.
            for (int j = pointsLength - 1; j > 0; j--)
            {
                for (int i = 0; i < j; i++)
                {
                    points[i] = (1 - t) * points[i] + t * points[i + 1];
                }
            }

            curvedPoints.Add(points[0]);
        }

        return (curvedPoints.ToArray());
    }
}
