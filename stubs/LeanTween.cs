// Stand-in for the LeanTween library: a small working tween engine on UNSCALED time, advanced by
// Engine.Frame. Covers values, moves, scales and delayed calls with delay, ease, ping-pong and repeat.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tweens here advance only when Tick is called with unscaled seconds, so Time.timeScale never
/// slows them. LeanTween instead updates itself every frame on scaled time unless
/// setIgnoreTimeScale(true) is set. LeanTweenType here holds seven eases, where LeanTween's enum
/// has many more.
/// </summary>
public enum LeanTweenType { linear, easeOutSine, easeInSine, easeOutBack, easeInBack, easeOutCirc, easeInExpo }

public class LTDescr
{
    internal enum Kind { Value, Move, MoveRect, Scale, Call }
    internal Kind kind;
    internal GameObject go;              // owner; null for LeanTween.value(from, to, time)
    internal RectTransform rect;
    internal Vector3 from, to;           // a value tween uses x
    internal float time, delay, passed;
    internal bool started, paused, removed, pingPong;
    internal int passes = 1;             // passes left; -1: for ever
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action onStart, onComplete;
    internal Action<float> onUpdate;

    public LTDescr setOnStart(Action a) { onStart = a; return this; }
    public LTDescr setOnUpdate(Action<float> a) { onUpdate = a; return this; }
    public LTDescr setOnComplete(Action a) { onComplete = a; return this; }
    public LTDescr setDelay(float d) { delay = d; return this; }
    public LTDescr setEase(LeanTweenType e) { ease = e; return this; }
    public LTDescr setLoopPingPong() => setLoopPingPong(-1);
    // n times there and back, then onComplete; n < 1: for ever
    public LTDescr setLoopPingPong(int n) { pingPong = true; passes = n > 0 ? 2 * n : -1; return this; }
    // n runs from the start value, n < 0: for ever; a delayed call runs its action at each
    public LTDescr setRepeat(int n) { passes = n < 0 ? -1 : Math.Max(n, 1); return this; }

    internal void Begin()
    {
        if (kind == Kind.Move) from = go.transform.position;
        else if (kind == Kind.MoveRect) from = rect.anchoredPosition;
        else if (kind == Kind.Scale) from = go.transform.localScale;
    }

    internal void Apply(float ratio)
    {
        float e = ratio >= 1 ? 1 : LeanTween.Ease(ease, ratio);
        Vector3 v = ratio >= 1 ? to : from + (to - from) * e;
        if (kind == Kind.Move) go.transform.position = v;
        else if (kind == Kind.MoveRect) rect.anchoredPosition = v;
        else if (kind == Kind.Scale) go.transform.localScale = v;
        onUpdate?.Invoke(kind == Kind.Value ? v.x : e);
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LTDescr Add(LTDescr.Kind kind, GameObject go, Vector3 from, Vector3 to, float time)
    {
        var t = new LTDescr { kind = kind, go = go, from = from, to = to, time = time };
        tweens.Add(t);
        return t;
    }

    public static LTDescr value(float from, float to, float time) => Add(LTDescr.Kind.Value, null, new Vector3(from, 0, 0), new Vector3(to, 0, 0), time);
    public static LTDescr value(GameObject go, float from, float to, float time) => Add(LTDescr.Kind.Value, go, new Vector3(from, 0, 0), new Vector3(to, 0, 0), time);
    public static LTDescr move(GameObject go, Vector3 to, float time) => Add(LTDescr.Kind.Move, go, default, to, time);
    public static LTDescr move(RectTransform rt, Vector3 to, float time)
    {
        LTDescr t = Add(LTDescr.Kind.MoveRect, rt.gameObject, default, to, time);
        t.rect = rt;
        return t;
    }
    public static LTDescr scale(GameObject go, Vector3 to, float time) => Add(LTDescr.Kind.Scale, go, default, to, time);
    public static LTDescr scale(RectTransform rt, Vector3 to, float time) => scale(rt.gameObject, to, time);
    public static LTDescr delayedCall(GameObject go, float time, Action action) => Add(LTDescr.Kind.Call, go, default, default, time).setOnComplete(action);

    public static bool isTweening(GameObject go) => go != null && tweens.Exists(t => t.go == go);
    public static void cancel(GameObject go)   // no onComplete
    {
        if (go == null) return;
        foreach (LTDescr t in tweens) if (t.go == go) t.removed = true;
        tweens.RemoveAll(t => t.removed);
    }
    public static void cancelAll() => Clear();
    public static void pause(GameObject go) { foreach (LTDescr t in tweens) if (go != null && t.go == go) t.paused = true; }
    public static void resume(GameObject go) { foreach (LTDescr t in tweens) if (go != null && t.go == go) t.paused = false; }
    public static void pauseAll() { foreach (LTDescr t in tweens) t.paused = true; }   // only those existing now
    public static void resumeAll() { foreach (LTDescr t in tweens) t.paused = false; }

    internal static void Clear()
    {
        foreach (LTDescr t in tweens) t.removed = true;
        tweens.Clear();
    }

    // One frame of unscaled time. Tweens made during the tick start at the next one.
    internal static void Tick(float dt)
    {
        foreach (LTDescr t in tweens.ToArray())
        {
            if (t.removed || t.paused) continue;
            if (t.go is not null && !t.go) { Remove(t); continue; }   // its object was destroyed
            if (!t.started)
            {
                t.delay -= dt;
                if (t.delay > 1e-5f) continue;
                t.started = true;
                t.passed = Math.Max(0, -t.delay);
                t.Begin();
                t.onStart?.Invoke();
                if (t.removed) continue;
            }
            else t.passed += dt;

            float ratio = t.time > 0 ? t.passed / t.time : 1;
            bool end = ratio >= 1 - 1e-5f;
            t.Apply(end ? 1 : ratio);
            if (!end || t.removed) continue;
            if (t.passes > 0 && --t.passes == 0)
            {
                Remove(t);
                t.onComplete?.Invoke();
                continue;
            }
            t.passed = t.time > 0 ? Math.Max(0, t.passed - t.time) : 0;
            if (t.pingPong) (t.from, t.to) = (t.to, t.from);
            if (t.kind == LTDescr.Kind.Call) t.onComplete?.Invoke();
        }
    }

    static void Remove(LTDescr t) { t.removed = true; tweens.Remove(t); }

    internal static float Ease(LeanTweenType e, float x)
    {
        const float c1 = 1.70158f, c3 = c1 + 1;
        switch (e)
        {
            case LeanTweenType.easeOutSine: return Mathf.Sin(x * Mathf.PI / 2);
            case LeanTweenType.easeInSine: return 1 - Mathf.Cos(x * Mathf.PI / 2);
            case LeanTweenType.easeOutBack: return 1 + c3 * (x - 1) * (x - 1) * (x - 1) + c1 * (x - 1) * (x - 1);
            case LeanTweenType.easeInBack: return c3 * x * x * x - c1 * x * x;
            case LeanTweenType.easeOutCirc: return Mathf.Sqrt(1 - (x - 1) * (x - 1));
            case LeanTweenType.easeInExpo: return x <= 0 ? 0 : MathF.Pow(2, 10 * x - 10);
            default: return x;
        }
    }
}
