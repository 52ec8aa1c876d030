// Plain stand-in for LeanTween (written from its callers): the tweens, eases, loops and delayed calls the scripts use.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only four ease types exist here; LeanTween's own LeanTweenType has many more.
/// </summary>
public enum LeanTweenType
{
    linear,
    easeOutCubic,
    easeOutSine,
    easeInOutSine
}

public class LTDescr
{
    internal enum Kind { Call, Move, MoveLocal, MoveSpline, MoveLocalAxis, RotateLocal, RotateAround, Alpha }

    internal Kind kind;
    internal GameObject go;            // null for delayed calls
    internal Graphic target;           // the Image or Text of an alpha tween
    internal int index;                // 0, 1, 2 = x, y, z for moveLocalX/Y/Z
    internal Vector3 from, to, axis;   // one-number tweens (moveLocalX/Y/Z, alpha) keep their values in x
    internal Quaternion fromRotation;
    internal LTSpline spline;
    internal float time, delay, add;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal int loops = 1;            // runs, or there-and-back trips when pingPong; -1 for ever
    internal bool pingPong, started, removed;
    internal double elapsed;
    internal Action call;
    internal Action<object> onComplete;

    public LTDescr setEase(LeanTweenType ease)
    {
        this.ease = ease;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setLoopPingPong(int loops)
    {
        pingPong = true;
        this.loops = loops < 0 ? -1 : Math.Max(loops, 1);
        return this;
    }

    public LTDescr setLoopCount(int loops)
    {
        pingPong = false;
        this.loops = loops < 0 ? -1 : Math.Max(loops, 1);
        return this;
    }

    public LTDescr setOnComplete(Action<object> onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    // Reads the start value, once, when the tween begins after its delay.
    internal void Begin()
    {
        started = true;
        if (kind == Kind.Call)
        {
            return;
        }
        Transform tr = go.transform;
        switch (kind)
        {
            case Kind.Move:
                from = tr.position;
                break;
            case Kind.MoveLocal:
            case Kind.MoveSpline:
                from = tr.localPosition;
                break;
            case Kind.MoveLocalAxis:
                Vector3 lp = tr.localPosition;
                from.x = index == 0 ? lp.x : index == 1 ? lp.y : lp.z;
                break;
            case Kind.RotateLocal:
                from = tr.localEulerAngles;
                to = from + new Vector3(Mathf.DeltaAngle(from.x, to.x), Mathf.DeltaAngle(from.y, to.y), Mathf.DeltaAngle(from.z, to.z));
                break;
            case Kind.RotateAround:
                fromRotation = tr.localRotation;
                break;
            case Kind.Alpha:
                if (target != null)
                {
                    from.x = target.color.a;
                }
                break;
        }
    }

    static float L(float a, float b, float r)
    {
        return r == 1f ? b : a + (b - a) * r;
    }

    static Vector3 L(Vector3 a, Vector3 b, float r)
    {
        return r == 1f ? b : a + (b - a) * r;
    }

    // Sets the value at eased ratio r (0 = start, 1 = end).
    internal void Apply(float r)
    {
        if (kind == Kind.Call)
        {
            return;
        }
        Transform tr = go.transform;
        switch (kind)
        {
            case Kind.Move:
                tr.position = L(from, to, r);
                break;
            case Kind.MoveLocal:
                tr.localPosition = L(from, to, r);
                break;
            case Kind.MoveSpline:
                tr.localPosition = spline.point(r);
                break;
            case Kind.MoveLocalAxis:
                Vector3 p = tr.localPosition;
                float v = L(from.x, to.x, r);
                if (index == 0)
                {
                    p.x = v;
                }
                else if (index == 1)
                {
                    p.y = v;
                }
                else
                {
                    p.z = v;
                }
                tr.localPosition = p;
                break;
            case Kind.RotateLocal:
                tr.localEulerAngles = L(from, to, r);
                break;
            case Kind.RotateAround:
                tr.localRotation = fromRotation * Quaternion.AngleAxis(add * r, axis);
                break;
            case Kind.Alpha:
                if (target != null)
                {
                    Color c = target.color;
                    c.a = L(from.x, to.x, r);
                    target.color = c;
                }
                break;
        }
    }

    internal static float Ease(LeanTweenType ease, float p)
    {
        switch (ease)
        {
            case LeanTweenType.easeOutCubic:
                float q = 1f - p;
                return 1f - q * q * q;
            case LeanTweenType.easeOutSine:
                return (float)Math.Sin(p * Math.PI / 2);
            case LeanTweenType.easeInOutSine:
                return (float)(-(Math.Cos(Math.PI * p) - 1) / 2);
            default:
                return p;
        }
    }
}

public class LeanTween
{
    const double Eps = 1e-4;   // so that 110 steps of 0.02f reach 2.2 s
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LTDescr Add(GameObject go, LTDescr.Kind kind, float time)
    {
        LTDescr t = new LTDescr { go = go, kind = kind, time = time };
        tweens.Add(t);
        return t;
    }

    public static LTDescr move(GameObject go, Vector3 to, float time)
    {
        LTDescr t = Add(go, LTDescr.Kind.Move, time);
        t.to = to;
        return t;
    }

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
    {
        LTDescr t = Add(go, LTDescr.Kind.MoveLocal, time);
        t.to = to;
        return t;
    }

    public static LTDescr moveLocal(GameObject go, LTSpline spline, float time)
    {
        LTDescr t = Add(go, LTDescr.Kind.MoveSpline, time);
        t.spline = spline;
        return t;
    }

    static LTDescr MoveAxis(GameObject go, int index, float to, float time)
    {
        LTDescr t = Add(go, LTDescr.Kind.MoveLocalAxis, time);
        t.index = index;
        t.to.x = to;
        return t;
    }

    public static LTDescr moveLocalX(GameObject go, float to, float time)
    {
        return MoveAxis(go, 0, to, time);
    }

    public static LTDescr moveLocalY(GameObject go, float to, float time)
    {
        return MoveAxis(go, 1, to, time);
    }

    public static LTDescr moveLocalZ(GameObject go, float to, float time)
    {
        return MoveAxis(go, 2, to, time);
    }

    public static LTDescr rotateLocal(GameObject go, Vector3 to, float time)
    {
        LTDescr t = Add(go, LTDescr.Kind.RotateLocal, time);
        t.to = to;
        return t;
    }

    public static LTDescr rotateAroundLocal(GameObject go, Vector3 axis, float add, float time)
    {
        LTDescr t = Add(go, LTDescr.Kind.RotateAround, time);
        t.axis = axis;
        t.add = add;
        return t;
    }

    public static LTDescr alpha(RectTransform rt, float to, float time)
    {
        LTDescr t = Add(rt.gameObject, LTDescr.Kind.Alpha, time);
        t.target = rt.GetComponent<Image>();
        t.to.x = to;
        return t;
    }

    public static LTDescr alphaText(RectTransform rt, float to, float time)
    {
        LTDescr t = Add(rt.gameObject, LTDescr.Kind.Alpha, time);
        t.target = rt.GetComponent<Text>();
        t.to.x = to;
        return t;
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        LTDescr t = Add(null, LTDescr.Kind.Call, delayTime);
        t.call = callback;
        return t;
    }

    public static LTDescr delayedCall(float delayTime, Action<object> callback)
    {
        LTDescr t = Add(null, LTDescr.Kind.Call, delayTime);
        t.onComplete = callback;
        return t;
    }

    public static void cancel(GameObject go)
    {
        tweens.RemoveAll(t =>
        {
            if (t.go is null || !ReferenceEquals(t.go, go))
            {
                return false;
            }
            t.removed = true;
            return true;
        });
    }

    public static bool isTweening(GameObject go)
    {
        return tweens.Exists(t => !(t.go is null) && ReferenceEquals(t.go, go));
    }

    internal static void Reset()
    {
        foreach (LTDescr t in tweens)
        {
            t.removed = true;
        }
        tweens.Clear();
    }

    static void Remove(LTDescr t)
    {
        t.removed = true;
        tweens.Remove(t);
    }

    // Once a frame, after Update: the tweens and delayed calls existing now advance by dt.
    internal static void Advance(float dt)
    {
        // LeanTween advances its tweens from its own component's Update using Time.deltaTime. Here
        // they move only when Advance is called, by the dt passed in.
        if (tweens.Count == 0)
        {
            return;
        }
        foreach (LTDescr t in tweens.ToArray())
        {
            if (t.removed)
            {
                continue;
            }
            if (t.kind != LTDescr.Kind.Call && t.go == null)
            {
                Remove(t);   // its object was destroyed
                continue;
            }
            t.elapsed += dt;
            double run = t.elapsed - t.delay;
            if (run < -Eps)
            {
                continue;
            }
            if (!t.started)
            {
                t.Begin();
            }
            double total = t.loops < 0 ? double.PositiveInfinity : (double)t.time * t.loops * (t.pingPong ? 2 : 1);
            if (run >= total - Eps)
            {
                t.Apply(t.pingPong ? 0f : 1f);
                Remove(t);
                if (t.call != null)
                {
                    t.call();
                }
                if (t.onComplete != null)
                {
                    t.onComplete(null);
                }
                continue;
            }
            double legs = Math.Max(run, 0) / t.time;
            double leg = Math.Floor(legs);
            float p = (float)(legs - leg);
            if (t.pingPong && ((long)leg & 1) == 1)
            {
                p = 1f - p;
            }
            t.Apply(LTDescr.Ease(t.ease, p));
        }
    }
}
