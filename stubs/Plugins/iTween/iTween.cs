// Stand-in for the iTween tweening plugin: a working per-frame tween. Each ValueTo / MoveTo /
// ScaleTo adds one iTween component to the tweened GameObject; it runs in that component's Update,
// so it progresses only while the object is active and ends with it. Keys are case-insensitive;
// callbacks go by method name through GameObject.SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeInSine,
        easeOutSine,
        easeInOutSine,
        easeOutExpo,
        easeOutCirc
    }

    public enum LoopType
    {
        none,
        loop,
        pingPong
    }

    private enum Kind { Value, Move, Scale }

    private enum ValueKind { Float, Double, Color, Vector3 }

    // None of these is serialized: a copy made by Instantiate is unconfigured and removes itself.
    private bool configured;
    private bool stopped;
    private bool started;
    private Kind kind;
    private ValueKind valueKind;
    private Dictionary<string, object> args;
    private string tweenName;
    private float duration;
    private float delay;
    private EaseType easeType;
    private LoopType loopType;
    private bool ignoreTimeScale;
    private bool isLocal;
    private float waited;
    private float runTime;
    // From and to as up to four components (x, y, z, w / r, g, b, a); double kept apart for precision.
    private float[] from;
    private float[] to;
    private double fromDouble;
    private double toDouble;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        // An odd count only drops the last argument here, while iTween's Hash logs an error and
        // returns null instead of a table.
        if (args.Length % 2 != 0)
        {
            Debug.LogError("iTween.Hash: an odd number of arguments; the last one is ignored");
        }
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Value);
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Move);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Scale);
    }

    /// <summary>Stops every tween on the object; a stopped tween calls nothing more.</summary>
    public static void Stop(GameObject target)
    {
        StopWhere(target, null);
    }

    /// <summary>Stops the tweens on the object that carry this name.</summary>
    public static void StopByName(GameObject target, string name)
    {
        StopWhere(target, name ?? string.Empty);
    }

    private static void StopWhere(GameObject target, string name)
    {
        if (target == null) return;
        foreach (var tween in target.GetComponents<iTween>())
        {
            if (tween == null || tween.stopped) continue;
            if (name != null && tween.tweenName != name) continue;
            tween.stopped = true;
            Destroy(tween);
        }
    }

    private static void Launch(GameObject target, Hashtable table, Kind kind)
    {
        if (target == null)
        {
            Debug.LogError("iTween: no GameObject to tween");
            return;
        }
        var args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        if (table != null)
        {
            foreach (DictionaryEntry entry in table)
            {
                if (entry.Key != null) args[entry.Key.ToString()] = entry.Value;
            }
        }
        if (kind == Kind.Value && (!args.ContainsKey("from") || !args.ContainsKey("to")))
        {
            Debug.LogError("iTween.ValueTo needs 'from' and 'to'");
            return;
        }
        var tween = target.AddComponent<iTween>();
        tween.Configure(kind, args);
    }

    private void Configure(Kind tweenKind, Dictionary<string, object> tweenArgs)
    {
        kind = tweenKind;
        args = tweenArgs;
        tweenName = args.TryGetValue("name", out object n) && n != null ? n.ToString() : string.Empty;
        duration = GetFloat("time", 1f);
        delay = GetFloat("delay", 0f);
        easeType = ParseEnum("easetype", EaseType.easeOutExpo);
        loopType = ParseEnum("looptype", LoopType.none);
        ignoreTimeScale = GetBool("ignoretimescale");
        isLocal = GetBool("islocal");
        if (kind == Kind.Value)
        {
            ReadValues(args["from"], args["to"]);
        }
        configured = true;
    }

    private void Update()
    {
        if (!configured)
        {
            Destroy(this);
            return;
        }
        if (stopped) return;

        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!started)
        {
            waited += dt;
            if (waited < delay) return;
            dt = waited - delay;
            started = true;
            Begin();
            if (stopped) return;
        }

        runTime += dt;
        if (loopType == LoopType.none)
        {
            bool done = duration <= 0f || runTime >= duration;
            Apply(done ? 1f : Ease(easeType, runTime / duration));
            if (stopped) return;
            if (done)
            {
                stopped = true;
                Callback("oncomplete");
                Destroy(this);
            }
            return;
        }

        // A looping tween here never calls oncomplete and never ends by itself, while iTween calls
        // oncomplete at the end of every loop.
        float t;
        if (duration <= 0f)
        {
            t = 1f;
        }
        else if (loopType == LoopType.loop)
        {
            t = (runTime % duration) / duration;
        }
        else
        {
            float phase = runTime % (2f * duration);
            t = phase <= duration ? phase / duration : 2f - phase / duration;
        }
        Apply(Ease(easeType, t));
    }

    private void Begin()
    {
        if (kind == Kind.Move)
        {
            Vector3 current = isLocal ? transform.localPosition : transform.position;
            Vector3 target = args.TryGetValue("position", out object p) && p is Vector3 v ? v : current;
            from = new[] { current.x, current.y, current.z };
            to = new[] { GetFloat("x", target.x), GetFloat("y", target.y), GetFloat("z", target.z) };
        }
        else if (kind == Kind.Scale)
        {
            Vector3 current = transform.localScale;
            Vector3 target = args.TryGetValue("scale", out object s) && s is Vector3 v ? v : current;
            from = new[] { current.x, current.y, current.z };
            to = new[] { GetFloat("x", target.x), GetFloat("y", target.y), GetFloat("z", target.z) };
        }
        Callback("onstart");
    }

    private void Apply(float eased)
    {
        if (kind == Kind.Move)
        {
            var position = new Vector3(Lerp(0, eased), Lerp(1, eased), Lerp(2, eased));
            if (isLocal) transform.localPosition = position;
            else transform.position = position;
            Callback("onupdate");
            return;
        }
        if (kind == Kind.Scale)
        {
            transform.localScale = new Vector3(Lerp(0, eased), Lerp(1, eased), Lerp(2, eased));
            Callback("onupdate");
            return;
        }

        object value;
        switch (valueKind)
        {
            case ValueKind.Double:
                value = eased >= 1f && loopType == LoopType.none ? toDouble : fromDouble + (toDouble - fromDouble) * eased;
                break;
            case ValueKind.Color:
                value = new Color(Lerp(0, eased), Lerp(1, eased), Lerp(2, eased), Lerp(3, eased));
                break;
            case ValueKind.Vector3:
                value = new Vector3(Lerp(0, eased), Lerp(1, eased), Lerp(2, eased));
                break;
            default:
                value = Lerp(0, eased);
                break;
        }
        Callback("onupdate", value);
    }

    private float Lerp(int i, float eased)
    {
        // The last step of a tween lands exactly on its target.
        if (eased >= 1f && loopType == LoopType.none) return to[i];
        return from[i] + (to[i] - from[i]) * eased;
    }

    /// <summary>
    /// Sends the callback named by args[key] to args[key + "target"] (default: the tweened object),
    /// with args[key + "params"] if given, else with the tween's value (onupdate of ValueTo).
    /// </summary>
    private void Callback(string key, object value = null)
    {
        if (!args.TryGetValue(key, out object method) || method == null) return;
        GameObject receiver = gameObject;
        if (args.TryGetValue(key + "target", out object t))
        {
            receiver = t as GameObject;
            if (receiver == null) return; // destroyed or not given: nobody to call
        }
        if (args.TryGetValue(key + "params", out object parameters)) value = parameters;
        // SendMessage here requires a receiver, so Unity logs an error when no component on the
        // receiver has the method, while iTween sends its callbacks with
        // SendMessageOptions.DontRequireReceiver.
        if (value != null) receiver.SendMessage(method.ToString(), value);
        else receiver.SendMessage(method.ToString());
    }

    private void ReadValues(object fromValue, object toValue)
    {
        // Only Color, Vector3 and numbers are read here, while iTween's ValueTo also tweens
        // Vector2 and Rect values.
        if (fromValue is Color || toValue is Color)
        {
            valueKind = ValueKind.Color;
            Color a = fromValue is Color ca ? ca : default(Color);
            Color b = toValue is Color cb ? cb : default(Color);
            from = new[] { a.r, a.g, a.b, a.a };
            to = new[] { b.r, b.g, b.b, b.a };
        }
        else if (fromValue is Vector3 || toValue is Vector3)
        {
            valueKind = ValueKind.Vector3;
            Vector3 a = ToVector3(fromValue);
            Vector3 b = ToVector3(toValue);
            from = new[] { a.x, a.y, a.z };
            to = new[] { b.x, b.y, b.z };
        }
        else if (fromValue is double || toValue is double)
        {
            valueKind = ValueKind.Double;
            fromDouble = Convert.ToDouble(fromValue);
            toDouble = Convert.ToDouble(toValue);
        }
        else
        {
            valueKind = ValueKind.Float;
            from = new[] { Convert.ToSingle(fromValue) };
            to = new[] { Convert.ToSingle(toValue) };
        }
    }

    private static Vector3 ToVector3(object value)
    {
        if (value is Vector3 v3) return v3;
        return default(Vector3);
    }

    private float GetFloat(string key, float fallback)
    {
        if (!args.TryGetValue(key, out object value) || value == null) return fallback;
        try
        {
            return Convert.ToSingle(value);
        }
        catch (Exception)
        {
            Debug.LogError("iTween: '" + key + "' is not a number: " + value);
            return fallback;
        }
    }

    private bool GetBool(string key)
    {
        return args.TryGetValue(key, out object value) && value is bool b && b;
    }

    private T ParseEnum<T>(string key, T fallback) where T : struct
    {
        if (!args.TryGetValue(key, out object value) || value == null) return fallback;
        if (value is T typed) return typed;
        if (value is string text && Enum.TryParse(text, true, out T parsed)) return parsed;
        Debug.LogError("iTween: unknown " + key + " '" + value + "'");
        return fallback;
    }

    private static float Ease(EaseType type, float t)
    {
        const float PI = (float)Math.PI;
        switch (type)
        {
            case EaseType.linear: return t;
            case EaseType.easeInSine: return 1f - (float)Math.Cos(t * PI / 2f);
            case EaseType.easeOutSine: return (float)Math.Sin(t * PI / 2f);
            case EaseType.easeInOutSine: return -((float)Math.Cos(PI * t) - 1f) / 2f;
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Pow(2f, -10f * t);
            case EaseType.easeOutCirc: return (float)Math.Sqrt(Math.Max(0f, 1f - (t - 1f) * (t - 1f)));
            default: return t;
        }
    }

    private static float Pow(float x, float y)
    {
        return (float)Math.Pow(x, y);
    }
}
