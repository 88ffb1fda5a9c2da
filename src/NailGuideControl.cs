/*
 * Shows and hides guide circles over the nail, ring and bracelet targets built by
 * NailColliderControl, and drives a moving finger hint through CCGuideManager. InitGuide must run
 * first, because the ring and shape circles are built from that control's collider lists. Those
 * circles are created on the first show for their category and reused afterwards. The bracelet
 * circle is one serialized instance, placed by InitAccessoryPosition. Each circle's tip goes at
 * the collider's scene position converted to UI world space.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenmeNia;


public class NailGuideControl : MonoBehaviour
{
    /// <summary>
    /// Null until the first ring guide request, then one circle per ring collider, with arrows off.
    /// </summary>
    private List<CCGuideCircle> m_RingGuide;
    private List<CCGuideCircle> m_ShapeGuide;
    public CCGuideCircle m_AccessoryGuide;

    private NailColliderControl m_ColliderControl;

    /// <summary>
    /// Fixed targets for the finger hint, one per group of categories.
    /// </summary>
    [SerializeField]
    private Transform m_ShapePos;
    [SerializeField]
    private Transform m_RingPos;
    [SerializeField]
    private Transform m_AccessoryPos;

    [SerializeField]
    private CCGuideManager m_GuideManager;

    public void InitGuide(NailColliderControl colliderControl)
    {
        m_ColliderControl = colliderControl;
        m_AccessoryGuide.SetArrowEnable(false);
    }
    private void InitRingGuide()
    {
        // Once built, the circles are never rebuilt, so a collider added later gets no circle.
        if (m_RingGuide != null)
        {
            return;
        }
        m_RingGuide = new List<CCGuideCircle>();
        List<NailItemTag> list = m_ColliderControl.GetColliderList(NailCategory.Ring);
        foreach (NailItemTag tag in list)
        {
            CCGuideCircle circle = CreateGuide(tag.transform.position);
            circle.SetArrowEnable(false);
            m_RingGuide.Add(circle);
        }
    }
    private void InitShapeGuide()
    {
        List<NailItemTag> list = m_ColliderControl.GetColliderList(NailCategory.Shape);

        if (m_ShapeGuide != null)
        {
            return;
        }
 

        // Circles are created once, in collider order; ShowShapeGuide sets their arrows again on
        // every show.
        m_ShapeGuide = new List<CCGuideCircle>();

        foreach (NailItemTag tag in list)
        {
            CCGuideCircle circle = CreateGuide(tag.transform.position);
            m_ShapeGuide.Add(circle);
        }
    }
    private CCGuideCircle CreateGuide(Vector3 position)
    {
        // The circle is parented under this object, and its scale is set back to one after
        // creation.
        GameObject go = TallenorLoad.Instantiate("nail_guide", transform, TallenorLoad.TransStayOption.Non);



        go.transform.localScale = Vector3.one;
        CCGuideCircle cg = go.GetComponent<CCGuideCircle>();
        // The scene position is converted to UI world space so the circle sits over the 3D target
        // on screen.
        cg.SetTipPosition(CCTool.GetSceneToUIWorldPos(position), GuideArrowType.Up);
        return cg;
    }
    private void ShowRingGuide()
    {
        if (m_RingGuide == null)
        {
            return;
        }
        foreach (CCGuideCircle cg in m_RingGuide)
        {
            cg.ShowTip();
        }
    }
    public void HideRingGuide()
    {
        if (m_RingGuide == null)
        {
            return;
        }
        foreach (CCGuideCircle cg in m_RingGuide)
        {
            cg.HideTip();
        }
    }
    /// <summary>
    /// ShowStateGuide passes true and ShowGuide passes false, so only the state guide shows arrows
    /// on the nails.
    /// </summary>
    private void ShowShapeGuide(bool arrowEnable)
    {
        if (m_ShapeGuide == null)
        {
            return;
        }
        foreach (CCGuideCircle cg in m_ShapeGuide)
        {
            cg.SetArrowEnable(arrowEnable);
            cg.ShowTip();
        }
    }
    public void HideShapeGuide()
    {
        if (m_ShapeGuide == null)
        {
            return;
        }
        foreach (CCGuideCircle cg in m_ShapeGuide)
        {
            cg.HideTip();
        }
    }
    
    /// <summary>
    /// Needs the wrist target to exist; an empty bracelet list throws here. The circle sits at a
    /// fixed offset from the wrist.
    /// </summary>
    public void InitAccessoryPosition()
    {
        Vector3 wristPosition = m_ColliderControl.GetColliderList(NailCategory.Bracelets)[0].transform.position;
        m_AccessoryGuide.SetTipPosition(CCTool.GetSceneToUIWorldPos(wristPosition), GuideArrowType.Up);
        m_AccessoryGuide.transform.AddLocal(new Vector3(6, 22, 0));
    }
    private void ShowAccessoryGuide()
    {
        if (m_AccessoryGuide == null)
        {
            return;
        }
        m_AccessoryGuide.ShowTip();
    }
    private void HideAccessoryGuide()
    {
        if (m_AccessoryGuide == null)
        {
            return;
        }
        m_AccessoryGuide.HideTip();
    }

    public void ShowStateGuide()
    {
        InitShapeGuide();
        ShowShapeGuide(true);
    }
    /// <summary>
    /// Any category other than Bracelets and Ring, Polish and Sticker included, uses the nail
    /// circles.
    /// </summary>
    public void ShowGuide(NailCategory category)
    {
        switch (category)
        {
            case NailCategory.Bracelets:
                ShowAccessoryGuide();
                break;
            case NailCategory.Ring:
                InitRingGuide();
                ShowRingGuide();
                break;
            default:
                InitShapeGuide();
                ShowShapeGuide(false);
                break;
        }
    }
    public void HideGuide(NailCategory category)
    {
        switch (category)
        {
            case NailCategory.Bracelets:
                HideAccessoryGuide();
                break;
            case NailCategory.Ring:
                HideRingGuide();
                break;
            default:
                HideShapeGuide();
                break;
        }
    }
    /// <summary>
    /// Only Shape, Polish, Pattern, Ring and Bracelets start a finger hint, and any other category
    /// does nothing; the hint runs from startpos to the serialized target for its group.
    /// </summary>
    public void ShowCategoryGuide(NailCategory category, Vector3 startpos)
    {
        switch (category)
        {
            case NailCategory.Shape:
            case NailCategory.Polish:
            case NailCategory.Pattern:
                ShowShapeGuide(startpos);
                break;
            case NailCategory.Ring:
                ShowRingGuide(startpos);
                break;
            case NailCategory.Bracelets:
                ShowAccessoryGuide(startpos);
                break;
        }
    }
    /// <summary>
    /// Unlike the bool overload, this one drives the CCGuideManager finger hint instead of the
    /// circles.
    /// </summary>
    private void ShowShapeGuide(Vector3 start_pos)
    {
        m_GuideManager.ShowFinger(start_pos, m_ShapePos.position,false);
    }
    private void ShowRingGuide(Vector3 start_pos)
    {
        m_GuideManager.ShowFinger(start_pos, m_RingPos.position, false);
    }
    private void ShowAccessoryGuide(Vector3 start_pos)
    {
        m_GuideManager.ShowFinger(start_pos, m_AccessoryPos.position, false);
    }
    /// <summary>
    /// Hides all three groups; the built circles are kept for the next show.
    /// </summary>
    public void Stop()
    {
        HideShapeGuide();
        HideRingGuide();
        HideAccessoryGuide();
    }
}
