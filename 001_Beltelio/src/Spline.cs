/*
 * Declares one- and three-dimensional spline contracts, each evaluated at a single parameter or
 * sampled into a caller-supplied list at a fixed step, plus a per-interval contract that gives a
 * value and its derivative. BSpline1d and BSpline3d meet the first two by deriving from a generic
 * B-spline base and forwarding evaluation and dumping to it.
 */
using System.Collections.Generic;
using UnityEngine;

public interface ISpline1d
{
    float BeginTime { get; }
    float EndTime { get; }
    int IntervalCount { get; }

    void Evaluate(List<float> outputPoints, float stepT);
    float Evaluate(float t);

    void Dump();
}

public interface ISpline3d
{
    float BeginTime { get; }
    float EndTime { get; }
    int IntervalCount { get; }

    void Evaluate(List<Vector3> outputPoints, float stepT);
    Vector3 Evaluate(float t);

    void Dump();
}

public interface ISplineInterval<T>
{
    float BeginT { get; }
    float EndT { get; }

    T Evaluate(float t);
    T EvaluateDerivative(float t);
}


public class BSpline1d : BSplineBase<float>, ISpline1d
{
    public override float Evaluate(float t)
    {
        return base.Evaluate(t);
    }

    public void Dump()
    {
        base.Dump();
    }
}

public class BSpline3d : BSplineBase<Vector3>, ISpline3d
{
    public BSpline3d(IList<Vector3> points, int order) : base(points, order)
    {
    }

    public override Vector3 Evaluate(float t)
    {
        return base.Evaluate(t);
    }

    public void Dump()
    {
        base.Dump();
    }
}
