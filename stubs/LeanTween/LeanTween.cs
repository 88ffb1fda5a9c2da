// Stand-in for LeanTween: tweens that really run over the engine stand-in's frames, from the value at their first frame
// to their end value, with the easing asked for, and then call their completion (setOnComplete or the onComplete field).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
    linear,
    easeInQuad,
    easeOutQuad,
    easeInOutQuad,
    easeOutCubic,
    easeInOutSine,
    easeOutSine,
    easeOutElastic,
    easeOutBack,
    easeInExpo
}

public class LTDescr
{
    public Action onComplete;

    internal GameObject m_Target;
    internal float m_Duration;
    internal float m_Elapsed;
    internal LeanTweenType m_Ease = LeanTweenType.linear;
    internal Func<Action<float>> m_Begin;
    internal Action<float> m_Apply;
    internal float m_Delay;
    internal bool m_PingPong;
    internal bool m_OrientToPath;
    internal int m_Repeat;

    public LTDescr setDelay(float delay)
    {
        m_Delay = delay;
        return this;
    }

    // Runs to the end value and back, over and over, until cancelled.
    public LTDescr setLoopPingPong()
    {
        m_PingPong = true;
        return this;
    }

    // With ping-pong: the legs (there, back, ...) run before the tween completes.
    public LTDescr setRepeat(int repeat)
    {
        m_Repeat = repeat;
        return this;
    }

    // A path tween turns the object to face the way it moves.
    public LTDescr setOrientToPath(bool orient)
    {
        m_OrientToPath = orient;
        return this;
    }

    public LTDescr setEase(LeanTweenType ease)
    {
        m_Ease = ease;
        return this;
    }

    public LTDescr setOnComplete(Action action)
    {
        onComplete = action;
        return this;
    }

    internal float Eased(float t)
    {
        switch (m_Ease)
        {
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeOutQuad: return t * (2f - t);
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            case LeanTweenType.easeOutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
            case LeanTweenType.easeInOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
            case LeanTweenType.easeOutSine: return Mathf.Sin(t * Mathf.PI * 0.5f);
            case LeanTweenType.easeInExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
            case LeanTweenType.easeOutBack: return 1f + 2.70158f * (t - 1f) * (t - 1f) * (t - 1f) + 1.70158f * (t - 1f) * (t - 1f);
            case LeanTweenType.easeOutElastic: return t >= 1f ? 1f : (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * (2 * Math.PI) / 0.3) + 1);
            default: return t;
        }
    }
}

public static class LeanTween
{
    private static readonly List<LTDescr> s_Tweens = new List<LTDescr>();
    private static LeanTweenRunner s_Runner;

    static LeanTween()
    {
        EngineHost.Resetting += s_Tweens.Clear;
    }

    // begin reads the starting value on the tween's first frame and returns how to set the value at an eased time.
    private static LTDescr Add(GameObject target, float time, Func<Action<float>> begin)
    {
        if (s_Runner == null)
        {
            GameObject runner = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(runner);
            s_Runner = runner.AddComponent<LeanTweenRunner>();
        }
        LTDescr tween = new LTDescr { m_Target = target, m_Duration = time, m_Begin = begin };
        s_Tweens.Add(tween);
        return tween;
    }

    internal static void Update(float deltaTime)
    {
        foreach (LTDescr tween in s_Tweens.ToArray())
        {
            if (!s_Tweens.Contains(tween))
            {
                continue;
            }
            if (tween.m_Target == null)
            {
                s_Tweens.Remove(tween);
                continue;
            }
            if (tween.m_Delay > 0f)
            {
                tween.m_Delay -= deltaTime;
                continue;
            }
            if (tween.m_Apply == null)
            {
                tween.m_Apply = tween.m_Begin();
            }
            tween.m_Elapsed += deltaTime;
            if (tween.m_PingPong && (tween.m_Repeat <= 0 || tween.m_Elapsed < tween.m_Duration * tween.m_Repeat))
            {
                float phase = tween.m_Duration <= 0f ? 0f : tween.m_Elapsed / tween.m_Duration % 2f;
                tween.m_Apply(tween.Eased(phase <= 1f ? phase : 2f - phase));
                continue;
            }
            if (tween.m_PingPong)
            {
                s_Tweens.Remove(tween);
                tween.m_Apply(tween.m_Repeat % 2 == 0 ? 0f : 1f);
                tween.onComplete?.Invoke();
                continue;
            }
            float t = tween.m_Duration <= 0f ? 1f : Mathf.Clamp01(tween.m_Elapsed / tween.m_Duration);
            tween.m_Apply(t >= 1f ? 1f : tween.Eased(t));
            if (t >= 1f)
            {
                s_Tweens.Remove(tween);
                tween.onComplete?.Invoke();
            }
        }
    }

    private static Vector3 Lerp(Vector3 from, Vector3 to, float t)
    {
        return Vector3.LerpUnclamped(from, to, t);
    }

    public static LTDescr moveLocal(GameObject go, Vector3 to, float time)
    {
        return Add(go, time, () =>
        {
            Vector3 from = go.transform.localPosition;
            return t => go.transform.localPosition = Lerp(from, to, t);
        });
    }

    public static LTDescr moveLocalY(GameObject go, float to, float time)
    {
        return Add(go, time, () =>
        {
            Vector3 from = go.transform.localPosition;
            return t => go.transform.localPosition = new Vector3(go.transform.localPosition.x, from.y + (to - from.y) * t, go.transform.localPosition.z);
        });
    }

    public static LTDescr moveLocalX(GameObject go, float to, float time)
    {
        return Add(go, time, () =>
        {
            Vector3 from = go.transform.localPosition;
            return t => go.transform.localPosition = new Vector3(from.x + (to - from.x) * t, go.transform.localPosition.y, go.transform.localPosition.z);
        });
    }

    public static LTDescr move(GameObject go, Vector3 to, float time)
    {
        return Add(go, time, () =>
        {
            Vector3 from = go.transform.position;
            return t => go.transform.position = Lerp(from, to, t);
        });
    }

    // Along the path's points, at an even speed over its length.
    public static LTDescr move(GameObject go, Vector3[] path, float time)
    {
        LTDescr tween = null;
        tween = Add(go, time, () =>
        {
            float length = 0f;
            for (int i = 1; i < path.Length; i++)
            {
                length += Vector3.Distance(path[i - 1], path[i]);
            }
            // Each leg between two points is walked as a straight line. LeanTween itself reads
            // this array as bezier control points in groups of four, so the same points give a
            // different route.
            return t =>
            {
                float left = length * t;
                for (int i = 1; i < path.Length; i++)
                {
                    float segment = Vector3.Distance(path[i - 1], path[i]);
                    if (left <= segment || i == path.Length - 1)
                    {
                        if (tween.m_OrientToPath && segment > 0f)
                        {
                            go.transform.rotation = Quaternion.LookRotation(path[i] - path[i - 1]);
                        }
                        go.transform.position = Vector3.Lerp(path[i - 1], path[i], segment > 0f ? left / segment : 1f);
                        return;
                    }
                    left -= segment;
                }
            };
        });
        return tween;
    }

    // Calls back after the time.
    public static LTDescr delayedCall(GameObject go, float time, Action callback)
    {
        return Add(go, time, () => t => { }).setOnComplete(callback);
    }

    public static LTDescr moveY(GameObject go, float to, float time)
    {
        return Add(go, time, () =>
        {
            Vector3 from = go.transform.position;
            return t => go.transform.position = new Vector3(go.transform.position.x, from.y + (to - from.y) * t, go.transform.position.z);
        });
    }

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        return Add(go, time, () =>
        {
            Vector3 from = go.transform.localScale;
            return t => go.transform.localScale = Lerp(from, to, t);
        });
    }

    public static LTDescr rotate(GameObject go, Vector3 to, float time)
    {
        return Add(go, time, () =>
        {
            Vector3 from = go.transform.eulerAngles;
            return t => go.transform.eulerAngles = Lerp(from, to, t);
        });
    }

    public static LTDescr rotateLocal(GameObject go, Vector3 to, float time)
    {
        return Add(go, time, () =>
        {
            Vector3 from = go.transform.localEulerAngles;
            return t => go.transform.localEulerAngles = Lerp(from, to, t);
        });
    }

    // A number from one value to another, handed to the callback each frame.
    public static LTDescr value(GameObject go, Action<float> callback, float from, float to, float time)
    {
        return Add(go, time, () => t => callback(from + (to - from) * t));
    }

    // The colour of the UI graphic on the object.
    public static LTDescr color(RectTransform rect, Color to, float time)
    {
        return Add(rect.gameObject, time, () =>
        {
            Graphic graphic = rect.GetComponent<Graphic>();
            Color from = graphic.color;
            return t => graphic.color = Color.Lerp(from, to, t);
        });
    }

    // The alpha of the UI graphic on the object.
    public static LTDescr alpha(RectTransform rect, float to, float time)
    {
        return Add(rect.gameObject, time, () =>
        {
            Graphic graphic = rect.GetComponent<Graphic>();
            float from = graphic.color.a;
            return t => graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, from + (to - from) * t);
        });
    }

    // Drops every tween of the object, without their completions.
    public static void cancel(GameObject go)
    {
        s_Tweens.RemoveAll(tween => tween.m_Target == (object)go);
    }
}

public static class LeanTweenExt
{
    // LeanTween.cancel on the object.
    public static void LeanCancel(this GameObject go)
    {
        LeanTween.cancel(go);
    }
}

public class LeanTweenRunner : MonoBehaviour
{
    private void Update()
    {
        LeanTween.Update(Time.deltaTime);
    }
}
