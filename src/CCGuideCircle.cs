using UnityEngine;

// Where a guide circle's arrow points from.
public enum GuideArrowType
{
    Up
}

// A guide circle over a touch target, with an arrow that can point at it.
public class CCGuideCircle : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Arrow;

    public void SetArrowEnable(bool enable)
    {
        m_Arrow.SetActive(enable);
    }

    // Puts the circle on the point (in the UI's world space); the one arrow there is points up at it.
    public void SetTipPosition(Vector3 position, GuideArrowType arrowType)
    {
        transform.position = position;
    }

    public void ShowTip()
    {
        gameObject.SetActive(true);
    }

    public void HideTip()
    {
        gameObject.SetActive(false);
    }
}
