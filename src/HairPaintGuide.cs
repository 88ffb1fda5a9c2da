using UnityEngine;

// The hint that shows how to paint a colour on: a finger that sweeps over the hair, from m_From to m_To, over and over,
// until a stroke paints.
public class HairPaintGuide : MonoBehaviour
{
    [SerializeField]
    private Transform m_From;

    [SerializeField]
    private Transform m_To;

    private CCGuideManager m_Guide;

    public void PlayGuide()
    {
        if (m_Guide == null)
        {
            m_Guide = CCGuideManager.Create(transform);
        }
        m_Guide.ShowFinger(m_From.position, m_To.position, true);
    }

    public void Stop()
    {
        if (m_Guide != null)
        {
            m_Guide.HideHandClick();
        }
    }
}
