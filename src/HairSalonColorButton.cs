using System;
using Game;
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;

// A colour of the hair panel: its preset (PaintData) and its item id by its place in the list. As the stylist's
// suggestion (a bubble) a click takes the suggestion and hands the button on to bubbleAction, which picks the colour in
// the list.
public class HairSalonColorButton : TallenorScrollDragButton
{
    public static HairSalonColorButton Create(Transform parent)
    {
        return TallenorLoad.Instantiate<HairSalonColorButton>(HairsalonCategory.HairColor.GetPrefabsName(), parent, TallenorLoad.TransStayOption.Non);
    }

    public Action<HairSalonColorButton> onHairColorClick = t => { };

    public Action<HairSalonColorButton> bubbleAction = t => { };

    public int color_index;

    public HairsalonCategory Category;

    public string ItemID;

    [SerializeField]
    private GameObject m_Selected;

    [SerializeField]
    private Image m_Icon;

    private bool m_Bubble;

    // False only for a click started by Click(), which stays silent.
    private bool playAudio = true;

    public HairPaintingData PaintData { get; private set; }

    public void InitInfo(HairPaintColorControl paintControl, int color_index, int sort_index, HairsalonCategory category, bool bubble)
    {
        this.color_index = color_index;
        Category = category;
        m_Bubble = bubble;
        PaintData = HairColorData.Instance.GetPaintData(color_index);
        ItemID = string.Format("hairsalon_color_{0:D3}", sort_index);
        name = ItemID;
        TallenorSprite.SetSprite(m_Icon, string.Format("item/hair_color_{0:D3}", color_index));
    }

    protected override void OnClick()
    {
        if (m_Bubble)
        {
            AdviceContorl.m_AdviceControl.Flurry_StylistSuggestionClicked();
            AdviceContorl.OperatorItem();
            bubbleAction(this);
        }
        else
        {
            AdviceContorl.m_AdviceControl.ChooseItem(name, TallenorLockableStateControl.LabelState.None, true);
            onHairColorClick(this);
        }
        if (playAudio)
        {
            TallenorAudio.PlaySound(TallenorAudioID.Button_Click_03);
        }
        playAudio = true;
    }

    public void Click()
    {
        playAudio = false;
        OnClick();
    }

    public void SetSelected()
    {
        m_Selected.SetActive(true);
    }

    public void SetUnSelected()
    {
        m_Selected.SetActive(false);
    }
}
