/*
 * Applies its nail shape to each nail the dragged icon touches. Init loads the icon sprite. Unlike
 * the other item buttons, drag start rejects a locked item as well as an unpurchased one: it calls
 * Work and ends the drag. Otherwise the icon moves to m_IconPos; each move reshapes the touched
 * nail, and drag end recenters the icon.
 */
using ZenmeNia;
using UnityEngine;
using UnityEngine.UI;

namespace Game {

    public class NailShapeButton : NailItemButton {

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

            if (m_ButtonState.IsLocked ||  !m_ButtonState.IsPurchased) {
                m_ButtonState.Work();
                OnCCDragEnd(null);
            } else {
                m_Icon.transform.localPosition = m_IconPos.localPosition;
            }
        }

        protected override void OnItemDragMove() {
            base.OnItemDragMove();

            Vector3 screenPos = CCTool.GetUIToScreenPos(m_IconPos.position);
            NailItemTag target = m_ColliderControl.GetTouchCollider(m_Data.category, screenPos);
            if (target == null) return;
            // Nails that already have this shape index are skipped, so one pass gives one SetShape
            // call and one particle.
            if (target.texture_index == m_Data.texture_index) return;

            m_IsUsed = true;
            target.texture_index = m_Data.texture_index;
            // The third argument is true here, as in the eraser's shape reset.
            m_NailControl.SetShape(target.index, m_Data.texture_index, true);

            NailSceneManager.PlayParticle(target.transform.position, "particle/Particle_nail_star_001");
        }

        protected override void OnItemDragEnd() {
            base.OnItemDragEnd();
            m_Icon.transform.localPosition = Vector3.zero;
        }
    }
}
