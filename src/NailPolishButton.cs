/*
 * A painting tool: dragging swaps the item icon for a tool sprite and paints the item's texture
 * onto nails under the brush tip. Init sets both sprites. Drag start selects the paint pattern on
 * the nail control by category and texture_index, shows the tool at m_DragPos and clears
 * m_IsGuided. Each move paints at m_PaintTrans's screen position, and the move-back finish
 * restores the icon and hides the tool.
 */
using ZenmeNia;
using UnityEngine;
using UnityEngine.UI;

public class NailPolishButton : NailItemButton {

    [SerializeField]
    private Image m_Icon;
    [SerializeField]
    private Image m_Tool;

    [SerializeField]
    private Transform m_PaintTrans;
    [SerializeField]
    private Transform m_DragPos;
    [SerializeField]
    private Transform m_DefaultPos;

    private TallenorMakeupPattern m_Parttern;
    private bool m_IsGuided;

    protected override void Init() {
        base.Init();

        m_Icon.SetSprite(m_Data.GetIconPath(), true);
        m_Tool.SetSprite(m_Data.GetToolPath(), true);
    }

    protected override void OnItemDragStart() {
        base.OnItemDragStart();
        if (!m_ButtonState.IsPurchased) {
            m_ButtonState.Work();
            OnCCDragEnd(null);
            return;
        }
        m_Icon.gameObject.SetActive(false);
        m_Tool.transform.parent.gameObject.SetActive(true);
        m_Tool.transform.parent.localPosition = m_DragPos.localPosition;
        m_NailControl.SetPaintPattern(m_Data.category, m_Data.texture_index);
        m_IsGuided = false;
    }

    protected override void OnItemDragMove() {
        base.OnItemDragMove();
        Vector3 screenPos = CCTool.GetUIToScreenPos(m_PaintTrans.position);
        // The callback passed to Paint sets m_IsUsed; on its first run in a drag it also hides the
        // category guide, and m_IsGuided limits HideGuide to one call per drag.
        m_NailControl.Paint(screenPos, () => {
            m_IsUsed = true;
            if (!m_IsGuided) {
                m_IsGuided = true;
                m_GuideContorl.HideGuide(m_Data.category);
            }
        });
    }

    protected override void OnMoveBackFinish() {
        base.OnMoveBackFinish();
        m_Icon.gameObject.SetActive(true);
        m_Tool.transform.parent.gameObject.SetActive(false);
        m_Tool.transform.parent.localPosition = m_DefaultPos.localPosition;
    }
}
