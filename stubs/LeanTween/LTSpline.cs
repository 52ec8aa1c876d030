// Plain stand-in for LeanTween's LTSpline (written from its callers): a Catmull-Rom curve walked by arc length.
using UnityEngine;

public class LTSpline
{
    const int Samples = 50;   // per segment, for the arc-length table
    public float distance;
    readonly Vector3[] pts;
    readonly Vector3[] samples;
    readonly float[] lengths;

    // The curve runs through pts[1..n-2]; pts[0] and pts[n-1] only shape its ends.
    public LTSpline(Vector3[] pts)
    {
        this.pts = (Vector3[])pts.Clone();
        samples = new Vector3[(this.pts.Length - 3) * Samples + 1];
        lengths = new float[samples.Length];
        double total = 0;
        for (int i = 0; i < samples.Length; i++)
        {
            samples[i] = Eval((float)i / Samples);
            if (i > 0)
            {
                total += Vector3.Distance(samples[i - 1], samples[i]);
            }
            lengths[i] = (float)total;
        }
        distance = (float)total;
    }

    // u runs from 0 (pts[1]) to the segment count (pts[n-2]).
    Vector3 Eval(float u)
    {
        int seg = Mathf.Min((int)Mathf.Floor(u), pts.Length - 4);
        float t = u - seg;
        Vector3 p0 = pts[seg], p1 = pts[seg + 1], p2 = pts[seg + 2], p3 = pts[seg + 3];
        if (t <= 0f)
        {
            return p1;
        }
        if (t >= 1f)
        {
            return p2;
        }
        float t2 = t * t, t3 = t2 * t;
        return (p1 * 2f + (p2 - p0) * t + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * t2 + (p1 * 3f - p0 - p2 * 3f + p3) * t3) * 0.5f;
    }

    float ParamAt(float ratio)
    {
        ratio = Mathf.Clamp01(ratio);
        int last = lengths.Length - 1;
        if (distance <= 0f)
        {
            return ratio * last / Samples;
        }
        float d = ratio * distance;
        int lo = 0, hi = last;
        while (hi - lo > 1)
        {
            int mid = (lo + hi) / 2;
            if (lengths[mid] <= d)
            {
                lo = mid;
            }
            else
            {
                hi = mid;
            }
        }
        float span = lengths[hi] - lengths[lo];
        float f = span > 0f ? Mathf.Clamp01((d - lengths[lo]) / span) : 0f;
        return (lo + f) / Samples;
    }

    public Vector3 point(float ratio)
    {
        return Eval(ParamAt(ratio));
    }

    // Puts t at that point, facing along the curve (looking ahead, or from behind at the very end).
    public void place(Transform t, float ratio)
    {
        const float step = 0.001f;
        ratio = Mathf.Clamp01(ratio);
        Vector3 pos = point(ratio);
        t.position = pos;
        Vector3 dir = ratio + step <= 1f ? point(ratio + step) - pos : pos - point(ratio - step);
        if (dir.sqrMagnitude > 0f)
        {
            t.rotation = Quaternion.LookRotation(dir);
        }
    }

    public float ratioAtPoint(Vector3 pt)
    {
        if (distance <= 0f)
        {
            return 0f;
        }
        float best = float.MaxValue, at = 0f;
        for (int i = 0; i + 1 < samples.Length; i++)
        {
            Vector3 a = samples[i], ab = samples[i + 1] - a;
            float len2 = Vector3.Dot(ab, ab);
            float s = len2 > 0f ? Mathf.Clamp01(Vector3.Dot(pt - a, ab) / len2) : 0f;
            float d2 = (a + ab * s - pt).sqrMagnitude;
            if (d2 < best)
            {
                best = d2;
                at = lengths[i] + (lengths[i + 1] - lengths[i]) * s;
            }
        }
        return at / distance;
    }
}
