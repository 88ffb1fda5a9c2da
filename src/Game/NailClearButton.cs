/*
 * Turns the button into an eraser: while it is dragged over the hand, it undoes what items of its
 * data's category put on the touched nail or accessory. Drag start moves the icon to the drag
 * offset and hides the advice bubble. Each drag move dispatches on m_Data.category to one removal
 * helper, and the move-back finish restores the icon and the bubble. Most helpers convert
 * m_PaintTrans to a screen point and ask the collider control for the touched tag. They skip it
 * when nothing is hit or the tag already carries the clear item's texture_index; otherwise they
 * stamp that index, call the nail control and play a particle.
 */
using UnityEngine;

namespace Game {

    public class NailClearButton : NailItemButton {

        /// <summary>
        /// 图片
        /// </summary>
        [SerializeField]
        private Transform m_Icon;

        /// <summary>
        /// 箭头
        /// </summary>
        [SerializeField]
        private Transform m_PaintTrans;

        /// <summary>
        /// 拖拽位置
        /// </summary>
        [SerializeField]
        private Transform m_DragPos;

        /// <summary>
        /// 返回位置
        /// </summary>
        [SerializeField]
        private Transform m_DefaultPos;

        protected override void OnStartDarg() {
            base.OnStartDarg();
            // Shifts the icon to the drag offset so it sits at the tip while dragging;
            // OnMoveBackFinish puts it back at m_DefaultPos.
            m_Icon.localPosition = m_DragPos.localPosition;
            AdviceContorl.m_AdviceControl.JustShowHideBubble(false);
        }

        protected override void OnItemDragMove() {
            base.OnItemDragMove();
            // Polish and Sticker share one erase path; a category with no case here does nothing
            // while dragging.
            switch (m_Data.category) {
                case NailCategory.Shape:
                    RemoveShape();
                    break;
                case NailCategory.Polish:
                case NailCategory.Sticker:
                    RemovePolish();
                    break;
                case NailCategory.Pattern:
                    RemovePattern();
                    break;
                case NailCategory.Rhinestone:
                    RemoveRhinestone();
                    break;
                case NailCategory.Ring:
                    RemoveRing();
                    break;
                case NailCategory.Bracelets:
                    RemoveAccessory();
                    break;
            }
        }

        protected override void OnMoveBackFinish() {
            base.OnMoveBackFinish();
            m_Icon.localPosition = m_DefaultPos.localPosition;
            AdviceContorl.m_AdviceControl.JustShowHideBubble(true);
        }

        private void RemoveShape() {
            Vector3 screenPos = CCTool.GetUIToScreenPos(m_PaintTrans.position);
            NailItemTag target = m_ColliderControl.GetTouchCollider(m_Data.category, screenPos);
            if (target == null) return;
            // Equal indices mean this nail is already cleared, so repeated move events over the
            // same nail neither redo the removal nor replay the particle.
            if (target.texture_index == m_Data.texture_index) return;

            // Marks the tag as cleared so the check above skips it on later moves.
            target.texture_index = m_Data.texture_index;
            // Resets the touched finger through SetShape with the fixed shape argument 1, not the
            // clear item's texture_index.
            m_NailControl.SetShape(target.index, 1, true);

            NailSceneManager.PlayParticle(target.transform.position, "particle/Particle_nail_star_001");
        }

        private void RemovePolish() {
            Vector3 screenPos = CCTool.GetUIToScreenPos(m_PaintTrans.position);

            // The nail control decides which fingers this point erases and calls back once per
            // finger index; that finger's Shape tag supplies the particle position.
            m_NailControl.RemovePolish(screenPos, (int finger_index) => {
                NailItemTag target = m_ColliderControl.GetColliderTag(NailCategory.Shape, finger_index);
                NailSceneManager.PlayParticle(target.transform.position, "particle/Particle_nail_star_001");
            });
        }

        private void RemovePattern() {
            Vector3 screenPos = CCTool.GetUIToScreenPos(m_PaintTrans.position);
            NailItemTag target = m_ColliderControl.GetTouchCollider(m_Data.category, screenPos);
            if (target == null) return;
            if (target.texture_index == m_Data.texture_index) return;

            target.texture_index = m_Data.texture_index;
            m_NailControl.RemovePattern(target.index);
            NailSceneManager.PlayParticle(target.transform.position, "particle/Particle_nail_star_001");
        }

        private void RemoveRhinestone() {
            Vector3 screenPos = CCTool.GetUIToScreenPos(m_PaintTrans.position);
            NailItemTag target = m_ColliderControl.GetTouchCollider(m_Data.category, screenPos);
            if (target == null ) return;
            if (target.texture_index == m_Data.texture_index) return;

            Debug.LogError(target.name);
            target.texture_index = m_Data.texture_index;
            m_NailControl.RemoveRhinestone(target.index);
            NailSceneManager.PlayParticle(target.transform.position, "particle/Particle_nail_star_001");
        }

        private void RemoveRing() {
            Vector3 screenPos = CCTool.GetUIToScreenPos(m_PaintTrans.position);
            NailItemTag target = m_ColliderControl.GetTouchCollider(m_Data.category, screenPos);
            if (target == null) return;
            if (target.texture_index == m_Data.texture_index) return;

            target.texture_index = m_Data.texture_index;
            m_NailControl.RemoveRing(target.index);
            NailSceneManager.PlayParticle(target.transform.position, "particle/Particle_nail_star_001");
        }

        public void RemoveAccessory() {
            Vector3 screenPos = CCTool.GetUIToScreenPos(m_PaintTrans.position);
            NailItemTag target = m_ColliderControl.GetTouchCollider(m_Data.category, screenPos);
            if (target == null) return;
            if (target.texture_index == m_Data.texture_index) return;
            target.texture_index = m_Data.texture_index;
            // Passes the touched tag's own category, so the removal targets whatever accessory tag
            // the collider control returned, and plays the second star particle.
            m_NailControl.RemoveItem(target.category, target.index);
            NailSceneManager.PlayParticle(target.transform.position, "particle/Particle_nail_star_002");
        }
    }
}
