// Plug-in stand-in: iTween, the tweening plug-in, as the game's scripts call it. Each tween is an iTween component on the
// target that moves, scales, colours or interpolates a value over frames, then sends its onupdate and oncomplete messages.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// The ease curves the game names; easeOutExpo is iTween's default when no easetype is given.
    /// </summary>
    public enum EaseType
    {
        easeOutExpo,
        linear,
        easeInBack
    }

    const float Epsilon = 0.0001f;

    string _type;
    Hashtable _args;
    EaseType _easeType = EaseType.easeOutExpo;
    float _time = 1f;
    float _delay;
    float _elapsed;
    bool _ignoreTimeScale;
    bool _running;
    bool _done;
    object _from;
    object _to;

    public static Hashtable Hash(params object[] args)
    {
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        Hashtable table = new Hashtable(args.Length / 2);
        for (int i = 0; i < args.Length; i += 2)
        {
            table.Add(args[i], args[i + 1]);
        }
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, "move", args);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, "scale", args);
    }

    public static void ColorTo(GameObject target, Hashtable args)
    {
        Launch(target, "color", args);
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Hashtable clean = CleanArgs(args);
        if (!clean.ContainsKey("onupdate") || !clean.ContainsKey("from") || !clean.ContainsKey("to"))
        {
            Debug.LogError("iTween Error: ValueTo() requires an 'onupdate' callback function and a 'from' and 'to' property.");
            return;
        }
        Launch(target, "value", clean);
    }

    static void Launch(GameObject target, string type, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween._type = type;
        tween._args = CleanArgs(args);
        tween.ReadArgs();
    }

    // Keys are matched without case, as iTween does ("easeType" and "easetype" are one key).
    static Hashtable CleanArgs(Hashtable args)
    {
        Hashtable clean = new Hashtable(args.Count);
        foreach (DictionaryEntry entry in args)
        {
            clean[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
        }
        return clean;
    }

    /// <summary>
    /// Only time, delay, easetype and ignoretimescale are read; iTween's speed, looptype and
    /// onstart keys have no effect in this stub.
    /// </summary>
    void ReadArgs()
    {
        if (_args.ContainsKey("time"))
        {
            _time = ToFloat(_args["time"]);
        }
        if (_args.ContainsKey("delay"))
        {
            _delay = ToFloat(_args["delay"]);
        }
        object ease = _args["easetype"];
        if (ease is EaseType easeType)
        {
            _easeType = easeType;
        }
        else if (ease is string easeName)
        {
            // iTween has many more ease curves; any name not in this enum logs an error and falls
            // back to easeOutExpo here.
            if (!Enum.TryParse(easeName, true, out _easeType))
            {
                Debug.LogError("iTween Error: unknown easetype " + easeName);
                _easeType = EaseType.easeOutExpo;
            }
        }
        _ignoreTimeScale = _args["ignoretimescale"] is bool ignore && ignore;
    }

    static float ToFloat(object value)
    {
        return Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
    }

    void Update()
    {
        if (_done || _args == null)
        {
            return;
        }
        _elapsed += _ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!_running)
        {
            if (_elapsed < _delay - Epsilon)
            {
                return;
            }
            TweenStart();
            if (_done)
            {
                return;
            }
        }
        float running = _elapsed - _delay;
        if (_time <= 0f || running >= _time - Epsilon)
        {
            TweenComplete();
            return;
        }
        Apply(Ease(_easeType, running / _time));
    }

    void TweenStart()
    {
        if (_type != "value")
        {
            foreach (iTween other in GetComponents<iTween>())
            {
                if (other == this || !other._running || other._done || other._type != _type)
                {
                    continue;
                }
                // An identical tween already running is kept and the new one dropped; a different one is replaced.
                if (SameArgs(other._args, _args))
                {
                    Dispose();
                    return;
                }
                other.Dispose();
            }
        }
        _running = true;
        switch (_type)
        {
            case "move":
                _from = IsLocal() ? transform.localPosition : transform.position;
                _to = TargetVector((Vector3)_from, "position", IsLocal());
                break;
            case "scale":
                _from = transform.localScale;
                _to = TargetVector((Vector3)_from, "scale", true);
                break;
            case "color":
                _from = CurrentColor();
                _to = _args["color"] is Color color ? color : _from;
                break;
            default:
                _from = _args["from"];
                _to = _args["to"];
                break;
        }
    }

    bool IsLocal()
    {
        return _args["islocal"] is bool local && local;
    }

    Vector3 TargetVector(Vector3 current, string key, bool local)
    {
        Vector3 target = current;
        object value = _args[key];
        if (value is Transform other)
        {
            target = key == "scale" ? other.localScale : local ? other.localPosition : other.position;
        }
        else if (value is Vector3 vector)
        {
            target = vector;
        }
        else if (value is Vector2 vector2)
        {
            target = new Vector3(vector2.x, vector2.y, current.z);
        }
        if (_args.ContainsKey("x"))
        {
            target.x = ToFloat(_args["x"]);
        }
        if (_args.ContainsKey("y"))
        {
            target.y = ToFloat(_args["y"]);
        }
        if (_args.ContainsKey("z"))
        {
            target.z = ToFloat(_args["z"]);
        }
        return target;
    }

    Color CurrentColor()
    {
        Graphic graphic = GetComponent<Graphic>();
        if (graphic != null)
        {
            return graphic.color;
        }
        Renderer renderer = GetComponent<Renderer>();
        if (renderer != null && renderer.material != null)
        {
            return renderer.material.color;
        }
        return Color.white;
    }

    void TweenComplete()
    {
        _running = false;
        _done = true;
        Apply(1f);
        Destroy(this);
        CallBack("oncomplete", _args["oncompleteparams"]);
    }

    void Dispose()
    {
        _running = false;
        _done = true;
        Destroy(this);
    }

    void Apply(float t)
    {
        object value = Interpolate(_from, _to, t);
        switch (_type)
        {
            case "move":
                if (IsLocal())
                {
                    transform.localPosition = (Vector3)value;
                }
                else
                {
                    transform.position = (Vector3)value;
                }
                break;
            case "scale":
                transform.localScale = (Vector3)value;
                break;
            // Only this object's own Graphic or Renderer is tinted; iTween's ColorTo also tints
            // children unless includechildren is false.
            case "color":
                Graphic graphic = GetComponent<Graphic>();
                Renderer renderer = GetComponent<Renderer>();
                if (graphic != null)
                {
                    graphic.color = (Color)value;
                }
                else if (renderer != null && renderer.material != null)
                {
                    renderer.material.color = (Color)value;
                }
                break;
        }
        CallBack("onupdate", _type == "value" ? value : _args["onupdateparams"]);
    }

    static object Interpolate(object from, object to, float t)
    {
        if (from is Vector3 || to is Vector3)
        {
            Vector3 a = ToVector3(from);
            Vector3 b = ToVector3(to);
            return a + (b - a) * t;
        }
        if (from is Vector2 a2 && to is Vector2 b2)
        {
            return a2 + (b2 - a2) * t;
        }
        if (from is Color ac && to is Color bc)
        {
            return ac + (bc - ac) * t;
        }
        float af = ToFloat(from);
        float bf = ToFloat(to);
        return af + (bf - af) * t;
    }

    static Vector3 ToVector3(object value)
    {
        return value is Vector2 vector2 ? (Vector3)vector2 : (Vector3)value;
    }

    static float Ease(EaseType type, float t)
    {
        if (t >= 1f)
        {
            return 1f;
        }
        switch (type)
        {
            case EaseType.linear:
                return t;
            case EaseType.easeInBack:
                const float s = 1.70158f;
                return t * t * ((s + 1f) * t - s);
            default:
                return 1f - Mathf.Pow(2f, -10f * t);
        }
    }

    void CallBack(string kind, object value)
    {
        if (!_args.ContainsKey(kind))
        {
            return;
        }
        string method = _args[kind] as string;
        if (method == null)
        {
            Debug.LogError("iTween Error: Callback method references must be passed as a String!");
            return;
        }
        GameObject target = gameObject;
        object other = _args[kind + "target"];
        if (other is GameObject go)
        {
            target = go;
        }
        else if (other is Component component)
        {
            target = component.gameObject;
        }
        if (target != null)
        {
            target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
        }
    }

    static bool SameArgs(Hashtable a, Hashtable b)
    {
        if (a.Count != b.Count)
        {
            return false;
        }
        foreach (DictionaryEntry entry in b)
        {
            if (!a.ContainsKey(entry.Key) || !Equals(a[entry.Key], entry.Value))
            {
                return false;
            }
        }
        return true;
    }
}
