/*
 * Starts a LeanTween tween on an object, applies the given ease and returns the LTDescr, so
 * callers can chain further settings such as an on-complete callback.
 */
using UnityEngine;

// Eased tweens of an object.
public static class CCAction
{
    public static LTDescr RotateTo(GameObject go, Vector3 eulerAngles, float time, LeanTweenType ease)
    {
        return LeanTween.rotate(go, eulerAngles, time).setEase(ease);
    }

    public static LTDescr Move(GameObject go, Vector3 position, float time, LeanTweenType ease)
    {
        return LeanTween.move(go, position, time).setEase(ease);
    }

    public static LTDescr MoveLocalZ(GameObject go, float z, float time, LeanTweenType ease)
    {
        // The x and y are read once here, so the tween ends at these values even if the object is
        // moved meanwhile.
        Vector3 local = go.transform.localPosition;
        return LeanTween.moveLocal(go, new Vector3(local.x, local.y, z), time).setEase(ease);
    }

    public static LTDescr MoveLocalY(GameObject target, float y, float time, LeanTweenType ease)
    {
        Vector3 to = target.transform.localPosition;
        to.y = y;
        return LeanTween.moveLocal(target, to, time).setEase(ease);
    }
}
