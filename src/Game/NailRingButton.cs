/*
 * Puts its ring on each finger the dragged icon touches. Init loads the icon sprite. On drag
 * start, an unpurchased item goes to the state control's Work and the drag is cancelled; otherwise
 * the icon moves to m_IconPos. Each move sets the ring on the finger under that point, and drag
 * end recenters the icon.
 */
using ZenmeNia;
using UnityEngine;
using UnityEngine.UI;

namespace Game {

    public class NailRingButton : NailItemButton {

        [SerializeField]
        private Image m_Icon;

        [SerializeField]
        private Transform m_IconPos;

        protected override void Init() {
            base.Init();

            m_Icon.SetSprite(m_Data.GetIconPath(), true);
        }

        protected override void OnItemDragStart() {
            base.OnItemDragStart();
            if (!m_ButtonState.IsPurchased) {
                m_ButtonState.Work();
                OnCCDragEnd(null);
                return;
            }
            m_Icon.transform.localPosition = m_IconPos.localPosition;
        }

        protected override void OnItemDragMove() {
            base.OnItemDragMove();

            Vector3 screenPos = CCTool.GetUIToScreenPos(m_IconPos.position);
            NailItemTag target = m_ColliderControl.GetTouchCollider(m_Data.category, screenPos);
            if (target == null) return;
            // A finger already wearing this ring index is skipped, keeping one set call and one
            // particle per finger. m_IsUsed lets the base fire onItemFinished when the drag ends.
            if (target.texture_index == m_Data.texture_index) return;

            m_IsUsed = true;
            target.texture_index = m_Data.texture_index;
            m_NailControl.SetRing(target.index, m_Data.texture_index);

            NailSceneManager.PlayParticle(target.transform.position, "particle/Particle_nail_star_001");
        }

        protected override void OnItemDragEnd() {
            base.OnItemDragEnd();
            m_Icon.transform.localPosition = Vector3.zero;
        }
    }
}
