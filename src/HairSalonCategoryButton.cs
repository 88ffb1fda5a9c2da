using System;
using UnityEngine;
using UnityEngine.EventSystems;

// A tab of the hair panel (the shapes or the colours), its mark shown while it is the selected one.
public class HairSalonCategoryButton : MonoBehaviour, IPointerClickHandler
{
    public HairsalonCategory category;

    [SerializeField]
    private GameObject m_Selected;

    public Action<HairSalonCategoryButton> onCategoryClick = t => { };

    public void OnPointerClick(PointerEventData eventData)
    {
        Click();
    }

    public void Click()
    {
        onCategoryClick(this);
    }

    public void SetSelected()
    {
        m_Selected.SetActive(true);
    }

    public void SetUnSeclected()
    {
        m_Selected.SetActive(false);
    }
}
