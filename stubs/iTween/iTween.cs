// Stands in for the iTween animation plug-in: moves, turns, shakes and punches a transform frame by frame, then sends "oncomplete".
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Each call adds one of these to the target; it runs the tween in Update over "time" seconds
/// (after "delay"), then sends "oncomplete" (with "oncompleteparams" if given) to
/// "oncompletetarget" (default: the target) and removes itself.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInOutQuad }

    enum Kind { MoveTo, RotateTo, ShakePosition, PunchRotation }

    Kind kind;
    Hashtable args;
    float time, delay, elapsed;
    EaseType easeType;
    bool begun;
    Vector3 from, to, amount, shakeOffset;
    Quaternion punchOffset = Quaternion.identity;

    /// <summary>Pairs of key and value into a Hashtable.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    /// <summary>Moves to "position" (world).</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.MoveTo, args);
    }

    /// <summary>Turns to "rotation" (world euler angles), each axis the short way round.</summary>
    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.RotateTo, args);
    }

    /// <summary>Shakes the position by up to amount, less and less, and ends where it would be without the shake.</summary>
    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Kind.ShakePosition, Hash("amount", amount, "time", time));
    }

    /// <summary>Swings the rotation by "amount" (or "x"/"y"/"z" degrees) and back, dying out over the time.</summary>
    public static void PunchRotation(GameObject target, Hashtable args)
    {
        Launch(target, Kind.PunchRotation, args);
    }

    static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.time = Number(args, "time", 1f);
        tween.delay = Number(args, "delay", 0f);
        tween.easeType = args.Contains("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
    }

    static float Number(Hashtable args, string key, float fallback)
    {
        return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    void Update()
    {
        if (delay > 0f)
        {
            delay -= Time.deltaTime;
            return;
        }

        if (begun == false)
        {
            Begin();
            begun = true;
        }

        elapsed += Time.deltaTime;
        float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        Apply(t);
        if (t >= 1f)
            Complete();
    }

    void Begin()
    {
        switch (kind)
        {
            case Kind.MoveTo:
                from = transform.position;
                to = (Vector3)args["position"];
                break;
            case Kind.RotateTo:
                from = transform.eulerAngles;
                to = (Vector3)args["rotation"];
                break;
            case Kind.ShakePosition:
                amount = (Vector3)args["amount"];
                break;
            case Kind.PunchRotation:
                amount = args.Contains("amount") ? (Vector3)args["amount"]
                    : new Vector3(Number(args, "x", 0f), Number(args, "y", 0f), Number(args, "z", 0f));
                break;
        }
    }

    void Apply(float t)
    {
        float e = Ease(t);
        switch (kind)
        {
            case Kind.MoveTo:
                transform.position = from + (to - from) * e;
                break;
            case Kind.RotateTo:
                transform.eulerAngles = new Vector3(Turn(from.x, to.x, e), Turn(from.y, to.y, e), Turn(from.z, to.z, e));
                break;
            case Kind.ShakePosition:
                // The last frame's offset is taken back first, so moves made meanwhile are kept.
                Vector3 shake = Vector3.zero;
                if (t < 1f)
                {
                    float left = 1f - t;
                    shake = new Vector3(UnityEngine.Random.Range(-amount.x, amount.x), UnityEngine.Random.Range(-amount.y, amount.y), UnityEngine.Random.Range(-amount.z, amount.z)) * left;
                }
                transform.position = transform.position - shakeOffset + shake;
                shakeOffset = shake;
                break;
            case Kind.PunchRotation:
                float swing = t < 1f ? (float)Math.Sin(t * Math.PI * 4.0) * (1f - t) : 0f;
                Quaternion punch = Quaternion.Euler(amount * swing);
                transform.localRotation = transform.localRotation * Quaternion.Inverse(punchOffset) * punch;
                punchOffset = punch;
                break;
        }
    }

    float Ease(float t)
    {
        if (easeType == EaseType.easeInOutQuad)
            return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
        return t;
    }

    static float Turn(float a, float b, float e)
    {
        float delta = (b - a) % 360f;
        if (delta > 180f)
            delta -= 360f;
        else if (delta < -180f)
            delta += 360f;
        return a + delta * e;
    }

    void Complete()
    {
        Destroy(this);
        string method = args["oncomplete"] as string;
        if (string.IsNullOrEmpty(method))
            return;
        GameObject receiver = args["oncompletetarget"] as GameObject;
        if (receiver == null)
            receiver = gameObject;
        if (args.Contains("oncompleteparams"))
            receiver.SendMessage(method, args["oncompleteparams"]);
        else
            receiver.SendMessage(method);
    }
}
