// Stand-in for iTween: a small working tween driven by the frame loop. Each tween is an iTween component on its
// target that advances in Update and destroys itself when done; the onupdate/oncomplete methods are called by
// name on the target's MonoBehaviours, as SendMessage does.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeInQuad, easeOutQuad, easeInOutQuart, easeOutExpo, easeOutBack, easeOutBounce }

    string kind;
    Hashtable args;
    EaseType easeType;
    float time, delay, elapsed;
    bool ignoreTimeScale, started, stopped;
    object from, to;

    public static Hashtable Hash(params object[] args)
    {
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        var table = new Hashtable(args.Length / 2);
        for (int i = 0; i < args.Length; i += 2)
            table.Add(args[i], args[i + 1]);
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
    public static void ShakePosition(GameObject target, Vector3 amount, float time) { Launch(target, "shake", Hash("amount", amount, "time", time)); }

    public static void Stop() { foreach (var tween in FindObjectsOfType<iTween>()) tween.Dispose(); }
    public static void Stop(GameObject target) { foreach (var tween in target.GetComponents<iTween>()) tween.Dispose(); }

    /// <summary>
    /// Only time, delay, ignoretimescale, easetype, the onupdate and oncomplete entries and each
    /// kind's own values are read from args. Other iTween keys, such as looptype, onstart or speed,
    /// are ignored here, whereas iTween loops, calls onstart and derives the duration from speed.
    /// </summary>
    static void Launch(GameObject target, string kind, Hashtable args)
    {
        var a = new Hashtable();
        foreach (DictionaryEntry entry in args)
            a[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = a;
        tween.time = a.ContainsKey("time") ? Convert.ToSingle(a["time"]) : 1f;
        tween.delay = a.ContainsKey("delay") ? Convert.ToSingle(a["delay"]) : 0f;
        tween.ignoreTimeScale = a.ContainsKey("ignoretimescale") && (bool)a["ignoretimescale"];
        object ease = a["easetype"];
        tween.easeType = ease == null ? EaseType.easeOutExpo : ease is EaseType type ? type : (EaseType)Enum.Parse(typeof(EaseType), ease.ToString(), true);
    }

    void Update()
    {
        if (stopped)
            return;
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!started)
        {
            if ((delay -= dt) > 0)
                return;
            Begin();
        }
        else
            elapsed += dt;

        float p = time > 0 ? Mathf.Clamp01(elapsed / time) : 1f;
        object value = Apply(p);
        Send(args["onupdatetarget"] as GameObject ?? gameObject, args["onupdate"] as string, kind == "value" ? value : args["onupdateparams"]);
        if (p < 1)
            return;
        Dispose();
        Send(args["oncompletetarget"] as GameObject ?? gameObject, args["oncomplete"] as string, args["oncompleteparams"]);
    }

    void Begin()
    {
        started = true;
        // A running tween of the same kind gives way to the newer one (value tweens run side by side).
        foreach (var other in GetComponents<iTween>())
            if (other != this && other.started && other.kind == kind && kind != "value")
                other.Dispose();
        if (kind == "value")
        {
            from = args["from"];
            to = args["to"];
        }
        else if (kind == "scale")
        {
            // In this stub the scale entry must be a Vector3, and a Transform throws on the cast.
            // iTween also accepts a Transform there and uses its localScale.
            Vector3 start = transform.localScale, end = args.ContainsKey("scale") ? (Vector3)args["scale"] : start;
            if (args.ContainsKey("x")) end.x = Convert.ToSingle(args["x"]);
            if (args.ContainsKey("y")) end.y = Convert.ToSingle(args["y"]);
            if (args.ContainsKey("z")) end.z = Convert.ToSingle(args["z"]);
            from = start;
            to = end;
        }
        else
        {
            from = transform.position;
            to = (Vector3)args["amount"];
        }
    }

    object Apply(float p)
    {
        if (kind == "shake")
        {
            // The shake shrinks to nothing and ends on the starting position.
            Vector3 amount = (Vector3)to * (1 - p);
            transform.position = (Vector3)from + new Vector3(UnityEngine.Random.Range(-amount.x, amount.x),
                UnityEngine.Random.Range(-amount.y, amount.y), UnityEngine.Random.Range(-amount.z, amount.z));
            return null;
        }
        object value = Lerp(from, to, Ease(easeType, p));
        if (kind == "scale")
            transform.localScale = (Vector3)value;
        return value;
    }

    static object Lerp(object a, object b, float t)
    {
        if (a is Vector3 v3) return Vector3.LerpUnclamped(v3, (Vector3)b, t);
        if (a is Vector2 v2) return Vector2.LerpUnclamped(v2, (Vector2)b, t);
        if (a is Color c) return Color.LerpUnclamped(c, (Color)b, t);
        float f = Convert.ToSingle(a);
        return f + (Convert.ToSingle(b) - f) * t;
    }

    static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return t * (2 - t);
            case EaseType.easeInOutQuart: return t < 0.5f ? 8 * t * t * t * t : 1 - 8 * (t - 1) * (t - 1) * (t - 1) * (t - 1);
            case EaseType.easeOutBack: t -= 1; return t * t * (2.70158f * t + 1.70158f) + 1;
            case EaseType.easeOutBounce:
                if (t < 1 / 2.75f) return 7.5625f * t * t;
                if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
            default: return t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
        }
    }

    void Dispose()
    {
        stopped = true;
        Destroy(this);
    }

    // Calls the named method on every MonoBehaviour of the target that has it (private ones too), as SendMessage does.
    static void Send(GameObject target, string method, object arg)
    {
        if (target == null || string.IsNullOrEmpty(method))
            return;
        foreach (var component in target.GetComponents<MonoBehaviour>())
            for (var type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var m = Array.Find(type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                    x => x.Name == method && x.GetParameters().Length <= 1);
                if (m == null)
                    continue;
                m.Invoke(component, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
                break;
            }
    }
}
