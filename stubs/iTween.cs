// Stand-in for the iTween library: not the real iTween. Tweens move or scale the object over
// "delay" + "time" (scaled time, 1 s by default), then send "oncomplete" to "oncompletetarget".
// Keys are read without regard to case; paths are followed as straight segments.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce,
        easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic,
        easeInOutElastic, punch
    }

    public enum LoopType
    {
        none,
        loop,
        pingPong
    }

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        // An odd trailing key is silently dropped. Real iTween logs an error for an odd argument
        // count and returns no table.
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, "move", "to");
    public static void MoveFrom(GameObject target, Hashtable args) => Launch(target, args, "move", "from");
    public static void MoveAdd(GameObject target, Hashtable args) => Launch(target, args, "move", "add");
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, "scale", "to");
    public static void ScaleFrom(GameObject target, Hashtable args) => Launch(target, args, "scale", "from");
    public static void ShakePosition(GameObject target, Hashtable args) => Launch(target, args, "shake", "position");

    static void Launch(GameObject target, Hashtable raw, string type, string method)
    {
        var run = new Run(target, raw, type, method);
        // As iTween does: an identical running tween makes the new one a no-op, a different one
        // of the same kind on the object is replaced.
        foreach (var ticker in Engine.tickers.ToArray())
        {
            if (!(ticker is Run other) || !ReferenceEquals(other.go, target) || other.type != type) continue;
            if (other.method == method && Same(other.args, run.args)) return;
            Engine.tickers.Remove(other);
        }
        if (method == "from")
        {
            // The object jumps to the given values now and tweens back to where it was.
            if (type == "move")
            {
                run.fixedEnd = run.Position;
                run.Position = run.Target(run.Position, "position", false);
            }
            else
            {
                run.fixedEnd = target.transform.localScale;
                target.transform.localScale = run.Target(target.transform.localScale, "scale", true);
            }
        }
        Engine.tickers.Add(run);
    }

    static bool Same(Dictionary<string, object> a, Dictionary<string, object> b)
    {
        if (a.Count != b.Count) return false;
        foreach (var pair in a)
        {
            if (!b.TryGetValue(pair.Key, out var v) || !Equals(pair.Value, v)) return false;
        }
        return true;
    }

    sealed class Run : ITicker
    {
        internal readonly GameObject go;
        internal readonly string type, method;
        internal readonly Dictionary<string, object> args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        internal Vector3? fixedEnd;
        readonly float delay, time;
        readonly EaseType ease = EaseType.easeOutExpo;
        readonly LoopType loop = LoopType.none;
        readonly bool local;
        readonly System.Random shakeRandom = new System.Random();
        float elapsed;
        bool started, reverse;
        Vector3[] points;
        Vector3 from, to;

        internal Run(GameObject go, Hashtable raw, string type, string method)
        {
            this.go = go;
            this.type = type;
            this.method = method;
            foreach (DictionaryEntry e in raw) args[e.Key.ToString()] = e.Value;
            delay = Number("delay", 0f);
            // Only "time" sets the length. Real iTween also accepts "speed" to derive it, and this
            // stub ignores that key.
            time = Number("time", 1f);
            local = args.TryGetValue("islocal", out var l) && l is bool b && b;
            // Only "delay", "time", "islocal", "easetype", "looptype", the target values and the
            // oncomplete keys are read. Real iTween options such as "orienttopath" or "looktarget"
            // have no effect here, and an unknown ease or loop name makes Enum.Parse throw.
            if (args.TryGetValue("easetype", out var et)) ease = et is EaseType t ? t : (EaseType)Enum.Parse(typeof(EaseType), et.ToString(), true);
            if (args.TryGetValue("looptype", out var lt)) loop = lt is LoopType t ? t : (LoopType)Enum.Parse(typeof(LoopType), lt.ToString(), true);
        }

        public GameObject TickOwner => go;

        internal Vector3 Position
        {
            get => local ? go.transform.localPosition : go.transform.position;
            set
            {
                if (local) go.transform.localPosition = value;
                else go.transform.position = value;
            }
        }

        float Number(string key, float fallback) => args.TryGetValue(key, out var v) ? Convert.ToSingle(v) : fallback;

        // The vector under key (a Vector3 or a Transform), then single "x"/"y"/"z" values.
        internal Vector3 Target(Vector3 current, string key, bool scale)
        {
            Vector3 v = current;
            if (args.TryGetValue(key, out var o))
            {
                if (o is Vector3 p) v = p;
                else if (o is Transform t) v = scale ? t.localScale : t.position;
            }
            v.x = Number("x", v.x);
            v.y = Number("y", v.y);
            v.z = Number("z", v.z);
            return v;
        }

        public bool Tick(float deltaTime)
        {
            if (!go.activeInHierarchy) return true;
            elapsed += deltaTime;
            if (elapsed < delay) return true;
            if (!started) Begin();
            float p = time > 0 ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
            Apply(reverse ? 1f - p : p, p >= 1f);
            if (p < 1f) return true;
            if (loop != LoopType.none)
            {
                elapsed = 0;
                if (loop == LoopType.pingPong) reverse = !reverse;
            }
            // Only "oncomplete" is sent. Real iTween also sends the "onstart" and "onupdate"
            // callbacks, which this stub never raises.
            if (args.TryGetValue("oncomplete", out var name) && name != null)
            {
                var target = args.TryGetValue("oncompletetarget", out var t) && t is GameObject g ? g : go;
                if (args.TryGetValue("oncompleteparams", out var param) && param != null) target.SendMessage(name.ToString(), param);
                else target.SendMessage(name.ToString());
            }
            return loop != LoopType.none;
        }

        void Begin()
        {
            started = true;
            Vector3 start = Position;
            if (type == "move")
            {
                var list = new List<Vector3> { start };
                if (fixedEnd.HasValue) list.Add(fixedEnd.Value);
                else if (method == "add") list.Add(start + Target(Vector3.zero, "amount", false));
                else if (args.TryGetValue("path", out var path) && path is Transform[] ts) foreach (var t in ts) list.Add(t.position);
                else if (path is Vector3[] vs) list.AddRange(vs);
                else list.Add(Target(start, "position", false));
                points = list.ToArray();
            }
            else if (type == "scale")
            {
                from = go.transform.localScale;
                to = fixedEnd ?? Target(from, "scale", true);
            }
            else
            {
                from = start;
                to = Target(Vector3.zero, "amount", false);
            }
        }

        void Apply(float p, bool end)
        {
            if (type == "shake")
            {
                // Random offsets within the amount, shrinking to nothing; it ends where it began.
                float k = end ? 0f : 1f - p;
                Position = from + new Vector3(Shake(to.x), Shake(to.y), Shake(to.z)) * k;
                return;
            }
            float e = Ease(ease, p);
            if (type == "scale") go.transform.localScale = Vector3.LerpUnclamped(from, to, e);
            else Position = PointAt(points, e);
        }

        float Shake(float amount) => (float)(shakeRandom.NextDouble() * 2 - 1) * amount;
    }

    // Point at fraction u of the polyline's length (beyond the ends for overshooting eases).
    static Vector3 PointAt(Vector3[] pts, float u)
    {
        if (pts.Length == 1) return pts[0];
        var lengths = new float[pts.Length - 1];
        float total = 0;
        for (int i = 0; i < lengths.Length; i++) total += lengths[i] = Vector3.Distance(pts[i], pts[i + 1]);
        if (total <= 0) return pts[pts.Length - 1];
        float d = u * total;
        for (int i = 0; i < lengths.Length; i++)
        {
            if (d <= lengths[i] || i == lengths.Length - 1) return Vector3.LerpUnclamped(pts[i], pts[i + 1], lengths[i] > 0 ? d / lengths[i] : 1f);
            d -= lengths[i];
        }
        return pts[pts.Length - 1];
    }

    // The usual easing curves; the rarer ones fall back to linear.
    static float Ease(EaseType ease, float t)
    {
        const float c1 = 1.70158f, c3 = c1 + 1f;
        string n = ease.ToString();
        int power = n.EndsWith("Quad") ? 2 : n.EndsWith("Cubic") ? 3 : n.EndsWith("Quart") ? 4 : n.EndsWith("Quint") ? 5 : 0;
        if (power > 0)
        {
            if (n.StartsWith("easeInOut")) return t < 0.5f ? (float)Math.Pow(2, power - 1) * (float)Math.Pow(t, power) : 1f - (float)Math.Pow(-2 * t + 2, power) / 2f;
            if (n.StartsWith("easeOut")) return 1f - (float)Math.Pow(1 - t, power);
            return (float)Math.Pow(t, power);
        }
        // spring, the bounce, elastic and circular curves, and punch all move linearly here. Real
        // iTween gives them their own shapes, including overshoot.
        switch (ease)
        {
            case EaseType.easeInSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
            case EaseType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
            case EaseType.easeInOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
            case EaseType.easeInExpo: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * t - 10);
            case EaseType.easeOutExpo: return t >= 1 ? 1 : 1f - (float)Math.Pow(2, -10 * t);
            case EaseType.easeInBack: return c3 * t * t * t - c1 * t * t;
            case EaseType.easeOutBack: return 1f + c3 * (float)Math.Pow(t - 1, 3) + c1 * (float)Math.Pow(t - 1, 2);
            default: return t;
        }
    }
}
