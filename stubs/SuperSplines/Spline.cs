// Stand-in for SuperSplines' Spline component (the library can't be had here): a Catmull-Rom curve through the world positions of its child transforms, in child order, parameterised by arc length. It is declared in the global namespace because src names it unqualified (PlaneController has no using for SuperSplines).
using System.Collections.Generic;
using UnityEngine;

public class Spline : MonoBehaviour
{
    // Samples per segment between two control points for the arc-length table.
    private const int SamplesPerSegment = 32;

    // The control points the table was built from, and the table: the curve position and the
    // distance from the start at each sample.
    private Vector3[] m_CachedPoints;
    private Vector3[] m_SamplePositions;
    private float[] m_SampleDistances;

    /// <summary>
    /// The length of the curve through the control points.
    /// </summary>
    public float Length
    {
        get
        {
            Refresh();
            return m_SampleDistances.Length == 0 ? 0f : m_SampleDistances[m_SampleDistances.Length - 1];
        }
    }

    /// <summary>
    /// The point at the fraction t (0..1, clamped) of the curve's length from its first control point.
    /// </summary>
    public Vector3 GetPositionOnSpline(float t)
    {
        Refresh();
        if (m_CachedPoints.Length == 0)
            return transform.position;
        if (m_CachedPoints.Length == 1)
            return m_CachedPoints[0];
        int segment;
        float u;
        Locate(t, out segment, out u);
        return Evaluate(segment, u);
    }

    /// <summary>
    /// The rotation looking along the curve at the fraction t of its length.
    /// </summary>
    public Quaternion GetOrientationOnSpline(float t)
    {
        Refresh();
        if (m_CachedPoints.Length < 2)
            return transform.rotation;
        int segment;
        float u;
        Locate(t, out segment, out u);
        Vector3 tangent = Derivative(segment, u);
        if (tangent.sqrMagnitude < 1e-12f)
            tangent = m_CachedPoints[segment + 1] - m_CachedPoints[segment];
        return Quaternion.LookRotation(tangent);
    }

    // Current world positions of the control points: the child transforms in order.
    private Vector3[] ControlPoints()
    {
        Transform t = transform;
        Vector3[] points = new Vector3[t.childCount];
        for (int i = 0; i < points.Length; ++i)
            points[i] = t.GetChild(i).position;
        return points;
    }

    // Rebuilds the arc-length table when the control points have moved.
    private void Refresh()
    {
        Vector3[] points = ControlPoints();
        if (m_CachedPoints != null && SamePoints(points, m_CachedPoints))
            return;
        m_CachedPoints = points;
        if (points.Length < 2)
        {
            m_SamplePositions = new Vector3[0];
            m_SampleDistances = new float[0];
            return;
        }
        int segments = points.Length - 1;
        int count = segments * SamplesPerSegment + 1;
        m_SamplePositions = new Vector3[count];
        m_SampleDistances = new float[count];
        m_SamplePositions[0] = points[0];
        for (int i = 1; i < count; ++i)
        {
            int segment = (i - 1) / SamplesPerSegment;
            float u = (float)(i - segment * SamplesPerSegment) / SamplesPerSegment;
            m_SamplePositions[i] = Evaluate(segment, u);
            m_SampleDistances[i] = m_SampleDistances[i - 1] + Vector3.Distance(m_SamplePositions[i - 1], m_SamplePositions[i]);
        }
    }

    private static bool SamePoints(Vector3[] a, Vector3[] b)
    {
        if (a.Length != b.Length)
            return false;
        for (int i = 0; i < a.Length; ++i)
        {
            if (a[i].x != b[i].x || a[i].y != b[i].y || a[i].z != b[i].z)
                return false;
        }
        return true;
    }

    // Finds the segment and the curve parameter within it at the fraction t of the length.
    private void Locate(float t, out int segment, out float u)
    {
        int segments = m_CachedPoints.Length - 1;
        float total = m_SampleDistances[m_SampleDistances.Length - 1];
        if (t < 0f) t = 0f;
        if (t > 1f) t = 1f;
        float sample;
        if (total <= 0f)
        {
            sample = t * (m_SampleDistances.Length - 1);
        }
        else
        {
            float target = t * total;
            // The last sample whose distance is not past the target.
            int lo = 0, hi = m_SampleDistances.Length - 1;
            while (hi - lo > 1)
            {
                int mid = (lo + hi) / 2;
                if (m_SampleDistances[mid] <= target)
                    lo = mid;
                else
                    hi = mid;
            }
            float span = m_SampleDistances[hi] - m_SampleDistances[lo];
            float fraction = span > 0f ? (target - m_SampleDistances[lo]) / span : 0f;
            if (fraction > 1f) fraction = 1f;
            sample = lo + fraction * (hi - lo);
        }
        float parameter = sample / SamplesPerSegment;
        segment = (int)parameter;
        if (segment >= segments)
            segment = segments - 1;
        u = parameter - segment;
        if (u > 1f) u = 1f;
    }

    // The four points shaping a segment; beyond the ends the curve is continued by reflecting
    // the neighbouring point, so it starts and ends heading at the next and previous points.
    private void SegmentPoints(int segment, out Vector3 p0, out Vector3 p1, out Vector3 p2, out Vector3 p3)
    {
        Vector3[] points = m_CachedPoints;
        int last = points.Length - 1;
        p1 = points[segment];
        p2 = points[segment + 1];
        p0 = segment > 0 ? points[segment - 1] : 2f * p1 - p2;
        p3 = segment + 2 <= last ? points[segment + 2] : 2f * p2 - p1;
    }

    // Uniform Catmull-Rom: 0.5 * (2p1 + (-p0 + p2)u + (2p0 - 5p1 + 4p2 - p3)u^2 + (-p0 + 3p1 - 3p2 + p3)u^3).
    private Vector3 Evaluate(int segment, float u)
    {
        Vector3 p0, p1, p2, p3;
        SegmentPoints(segment, out p0, out p1, out p2, out p3);
        float u2 = u * u, u3 = u2 * u;
        return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
    }

    private Vector3 Derivative(int segment, float u)
    {
        Vector3 p0, p1, p2, p3;
        SegmentPoints(segment, out p0, out p1, out p2, out p3);
        return 0.5f * ((p2 - p0) + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (2f * u) + (3f * p1 - p0 - 3f * p2 + p3) * (3f * u * u));
    }
}
