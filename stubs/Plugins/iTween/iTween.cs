// Stand-in for the iTween plug-in: each tween is an iTween component on its target, advanced in Update on Time.deltaTime.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class iTween : MonoBehaviour
{
    /// <summary>
    /// Holds a subset of iTween's ease types; names such as easeInQuad or spring are missing here.
    /// </summary>
    public enum EaseType { linear, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInBack, easeOutBack, easeInOutBack, easeOutBounce, easeInOutBounce }
    public enum LoopType { none, loop, pingPong }
    enum Kind { Move, Scale, Rotate, Value, PunchScale, PunchPosition, Shake }

    Kind kind;
    Dictionary<string, object> args;
    float time, delay, waited, elapsed;
    EaseType ease;
    LoopType loop;
    bool local, vector, begun, done;
    Vector3 from, to;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        // An odd trailing argument is dropped silently here, whereas iTween logs an error and
        // returns null.
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }
    public static void PunchScale(GameObject target, Hashtable args) { Launch(target, args, Kind.PunchScale); }
    public static void PunchPosition(GameObject target, Hashtable args) { Launch(target, args, Kind.PunchPosition); }
    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Kind.Shake); }

    // Jumps to the given scale now and tweens back to the current one.
    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        var tween = Launch(target, args, Kind.Scale);
        Vector3 end = target.transform.localScale;
        target.transform.localScale = tween.Goal("scale", end);
        tween.args.Remove("x"); tween.args.Remove("y"); tween.args.Remove("z");
        tween.args["scale"] = end;
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>()) tween.Finish();
    }

    public static int Count(GameObject target)
    {
        int count = 0;
        foreach (iTween tween in target.GetComponents<iTween>()) if (!tween.done) count++;
        return count;
    }

    // Editor path drawing: nothing to draw here.
    public static void DrawPath(Transform[] path) { }

    static iTween Launch(GameObject target, Hashtable hash, Kind kind)
    {
        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = new Dictionary<string, object>();
        foreach (DictionaryEntry entry in hash) tween.args[((string)entry.Key).ToLower()] = entry.Value;
        // A "speed" argument is ignored, so such a tween takes the default one second; iTween
        // derives the time from it.
        tween.time = tween.args.TryGetValue("time", out object t) ? F(t) : 1f;
        tween.delay = tween.args.TryGetValue("delay", out object d) ? F(d) : 0f;
        tween.ease = tween.args.TryGetValue("easetype", out object e) ? (EaseType)e : EaseType.easeOutExpo;
        tween.loop = tween.args.TryGetValue("looptype", out object l) ? (LoopType)l : LoopType.none;
        tween.local = tween.args.TryGetValue("islocal", out object i) && (bool)i;
        return tween;
    }

    static float F(object value) { return System.Convert.ToSingle(value); }

    Vector3 Goal(string key, Vector3 v)
    {
        if (args.TryGetValue(key, out object o))
            v = o is Transform t ? (key == "position" ? t.position : key == "scale" ? t.localScale : t.eulerAngles) : (Vector3)o;
        if (args.ContainsKey("x")) v.x = F(args["x"]);
        if (args.ContainsKey("y")) v.y = F(args["y"]);
        if (args.ContainsKey("z")) v.z = F(args["z"]);
        return v;
    }

    Vector3 Position
    {
        get { return local ? transform.localPosition : transform.position; }
        set { if (local) transform.localPosition = value; else transform.position = value; }
    }

    void Update()
    {
        if (done) return;
        // Runs on scaled time only: "ignoretimescale" is never read, though iTween can run on
        // unscaled time when it is set.
        float dt = Time.deltaTime;
        if (!begun)
        {
            waited += dt;
            if (waited < delay) return;
            dt = waited - delay;
            Begin();
        }
        elapsed += dt;
        float p = time > 0 ? Mathf.Clamp01(elapsed / time) : 1f;
        Apply(p);
        if (done || p < 1f) return;
        Call("oncomplete");
        if (done || loop == LoopType.none) { Finish(); return; }
        elapsed -= time;
        if (loop == LoopType.pingPong) { Vector3 swap = from; from = to; to = swap; }
    }

    // Starts values at the end of the delay; a newer tween of the same kind replaces a running one.
    void Begin()
    {
        begun = true;
        foreach (iTween other in GetComponents<iTween>())
            if (other != this && other.begun && other.kind == kind) other.Finish();
        switch (kind)
        {
            // A "path" argument is ignored here; iTween's MoveTo follows such a path point by
            // point.
            case Kind.Move: from = Position; to = Goal("position", from); break;
            case Kind.Scale: from = transform.localScale; to = Goal("scale", from); break;
            case Kind.Rotate:
                from = local ? transform.localEulerAngles : transform.eulerAngles;
                to = Goal("rotation", from);
                to = from + new Vector3(Mathf.DeltaAngle(from.x, to.x), Mathf.DeltaAngle(from.y, to.y), Mathf.DeltaAngle(from.z, to.z));
                break;
            case Kind.Value:
                // Takes only Vector3 or numeric from and to values; iTween's ValueTo also tweens
                // Color, Vector2 and Rect.
                vector = args["from"] is Vector3;
                from = vector ? (Vector3)args["from"] : new Vector3(F(args["from"]), 0, 0);
                to = vector ? (Vector3)args["to"] : new Vector3(F(args["to"]), 0, 0);
                break;
            case Kind.PunchScale: from = transform.localScale; to = (Vector3)args["amount"]; break;
            default: from = Position; to = (Vector3)args["amount"]; break;
        }
        Call("onstart");
    }

    void Apply(float p)
    {
        Vector3 v = from + (to - from) * Ease(ease, p);
        // A sine of three swings that shrinks linearly to zero at p = 1; iTween's own punch curve
        // differs.
        float punch = (1f - p) * Mathf.Sin(p * Mathf.PI * 6f);
        switch (kind)
        {
            case Kind.Move: Position = v; break;
            case Kind.Scale: transform.localScale = v; break;
            case Kind.Rotate: if (local) transform.localEulerAngles = v; else transform.eulerAngles = v; break;
            case Kind.Value: Call("onupdate", vector ? v : (object)v.x); return;
            case Kind.PunchScale: transform.localScale = from + to * punch; break;
            case Kind.PunchPosition: Position = from + to * punch; break;
            case Kind.Shake:
                Position = from + new Vector3(to.x * Random.Range(-1f, 1f), to.y * Random.Range(-1f, 1f), to.z * Random.Range(-1f, 1f)) * (1f - p);
                break;
        }
        Call("onupdate");
    }

    // Calls the named method through SendMessage on the "...target" object (this one by default).
    void Call(string key, object value = null)
    {
        if (!args.TryGetValue(key, out object method)) return;
        GameObject target = args.TryGetValue(key + "target", out object t) ? (GameObject)t : gameObject;
        if (value == null && args.TryGetValue(key + "params", out object p)) value = p;
        target.SendMessage((string)method, value, SendMessageOptions.DontRequireReceiver);
    }

    void Finish()
    {
        if (done) return;
        done = true;
        Destroy(this);
    }

    static float Ease(EaseType type, float t)
    {
        const float s = 1.70158f, s2 = s * 1.525f;
        switch (type)
        {
            case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
            case EaseType.easeInOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
            case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeInBack: return t * t * ((s + 1f) * t - s);
            case EaseType.easeOutBack: t -= 1f; return 1f + t * t * ((s + 1f) * t + s);
            case EaseType.easeInOutBack:
                t *= 2f;
                if (t < 1f) return t * t * ((s2 + 1f) * t - s2) / 2f;
                t -= 2f; return (t * t * ((s2 + 1f) * t + s2) + 2f) / 2f;
            case EaseType.easeOutBounce: return Bounce(t);
            case EaseType.easeInOutBounce: return t < 0.5f ? (1f - Bounce(1f - 2f * t)) / 2f : (1f + Bounce(2f * t - 1f)) / 2f;
            default: return t;
        }
    }

    static float Bounce(float t)
    {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
        t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
    }
}
