// Stand-in for the iTween tweening library (global class iTween): MoveBy and RotateBy add an iTween
// component to the object that moves or turns it by the given amounts over frames, with the easing, delay
// and loop type (none, loop, pingPong) named in the Hash.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    enum Kind
    {
        MoveBy,
        RotateBy
    }

    Kind kind;
    Vector3 amount;
    float duration = 1f;
    float delay;
    string easeType = "easeOutExpo";
    string loopType = "none";
    float elapsed;
    Vector3 start;
    bool started;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        // An odd last argument is dropped here, unlike iTween, which logs an error and returns
        // null when Hash gets an odd number of arguments.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    // Moves by x/y/z (or "amount") in the object's own space.
    public static void MoveBy(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.MoveBy);
    }

    // Turns by x/y/z (or "amount") whole turns (1 = 360 degrees).
    public static void RotateBy(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.RotateBy);
    }

    /// <summary>
    /// Only amount, x, y, z, time, delay, easetype and looptype are read here; other keys such as
    /// oncomplete or space are ignored, unlike iTween, which acts on them.
    /// </summary>
    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        Vector3 amount = args.Contains("amount") ? (Vector3)args["amount"] : Vector3.zero;
        if (args.Contains("x")) amount.x = ToFloat(args["x"]);
        if (args.Contains("y")) amount.y = ToFloat(args["y"]);
        if (args.Contains("z")) amount.z = ToFloat(args["z"]);
        tween.amount = kind == Kind.RotateBy ? amount * 360f : amount;
        if (args.Contains("time")) tween.duration = ToFloat(args["time"]);
        if (args.Contains("delay")) tween.delay = ToFloat(args["delay"]);
        if (args.Contains("easetype")) tween.easeType = args["easetype"].ToString();
        if (args.Contains("easeType")) tween.easeType = args["easeType"].ToString();
        if (args.Contains("looptype")) tween.loopType = args["looptype"].ToString();
        if (args.Contains("loopType")) tween.loopType = args["loopType"].ToString();
    }

    static float ToFloat(object value)
    {
        return Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
    }

    void Update()
    {
        if (delay > 0f)
        {
            delay -= Time.deltaTime;
            return;
        }
        if (!started)
        {
            started = true;
            start = kind == Kind.MoveBy ? transform.localPosition : transform.localEulerAngles;
        }
        elapsed += Time.deltaTime;
        float t = duration > 0f ? elapsed / duration : 1f;
        bool done = false;
        if (string.Equals(loopType, "pingPong", StringComparison.OrdinalIgnoreCase))
        {
            float cycle = t % 2f;
            t = cycle <= 1f ? cycle : 2f - cycle;
        }
        else if (string.Equals(loopType, "loop", StringComparison.OrdinalIgnoreCase))
        {
            t = t % 1f;
        }
        else if (t >= 1f)
        {
            t = 1f;
            done = true;
        }
        Apply(Ease(easeType, t));
        if (done)
        {
            Destroy(this);
        }
    }

    void Apply(float f)
    {
        if (kind == Kind.MoveBy)
        {
            // Moves in the object's own space, as iTween's default Space.Self.
            Vector3 offset = transform.localRotation * (amount * f);
            transform.localPosition = start + offset;
        }
        else
        {
            transform.localEulerAngles = start + amount * f;
        }
    }

    static float Ease(string name, float t)
    {
        switch (name)
        {
            case "linear":
                return t;
            case "easeInOutExpo":
                if (t <= 0f) return 0f;
                if (t >= 1f) return 1f;
                return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1f - 0.5f * (float)Math.Pow(2, -20 * t + 10);
            case "easeInOutBack":
                {
                    const float s = 1.70158f * 1.525f;
                    if (t < 0.5f)
                    {
                        float u = 2f * t;
                        return 0.5f * (u * u * ((s + 1f) * u - s));
                    }
                    float v = 2f * t - 2f;
                    return 0.5f * (v * v * ((s + 1f) * v + s) + 2f);
                }
            // Any other name, easeInQuad for one, gets easeOutExpo here, unlike iTween, which
            // gives each of its ease types its own curve.
            default:
                // easeOutExpo, iTween's default
                return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
        }
    }
}
