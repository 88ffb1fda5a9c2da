using UnityEngine;

// Eased tweens of an object.
public static class CCAction
{
    public static LTDescr MoveLocalY(GameObject target, float y, float time, LeanTweenType ease)
    {
        Vector3 to = target.transform.localPosition;
        to.y = y;
        return LeanTween.moveLocal(target, to, time).setEase(ease);
    }
}
