using System.Collections.Generic;
using UnityEngine;

public static class PolylineUtil
{
    /// <summary>
    /// How many spline points are drawn for each equalized point.
    /// </summary>
    private const int samplesPerStep = 4;

    /// <summary>
    /// Points along the polyline every step of its length, from its first point; the last point
    /// follows if the remainder is left over.
    /// </summary>
    public static List<Vector3> Equalize(IList<Vector3> points, float step)
    {
        var equalized = new List<Vector3>();
        if (points.Count == 0)
        {
            return equalized;
        }
        equalized.Add(points[0]);
        float carried = 0f;
        for (int i = 1; i < points.Count; i++)
        {
            Vector3 from = points[i - 1];
            float length = Vector3.Distance(from, points[i]);
            float at = step - carried;
            while (at <= length)
            {
                equalized.Add(Vector3.Lerp(from, points[i], at / length));
                at += step;
            }
            carried = length - (at - step);
        }
        if (carried > 0f)
        {
            equalized.Add(points[points.Count - 1]);
        }
        return equalized;
    }

    /// <summary>
    /// Equalizes the drawn points at step, then runs a Natural (natural cubic) or Basis (B-spline of
    /// the order) curve through them.
    /// </summary>
    public static void Spline(SplineTest.Type type, int order, Vector3[] drawnPoints, float step, out List<Vector3> points, out List<Vector3> equalized)
    {
        equalized = Equalize(drawnPoints, step);
        points = new List<Vector3>();
        if (equalized.Count < 2)
        {
            points.AddRange(equalized);
            return;
        }
        if (type == SplineTest.Type.Natural)
        {
            var times = new List<float>();
            for (int i = 0; i < equalized.Count; i++)
            {
                times.Add(i);
            }
            new NaturalCubicSpline(equalized, times).Evaluate(points, 1f / samplesPerStep);
        }
        else
        {
            new BSpline3d(equalized, order).Evaluate(points, 1f / samplesPerStep);
        }
    }
}
