/*
 * Item button for accessory categories. While it is dragged over a nail collider of its own
 * category, it writes its texture index onto that collider and the nail control and plays a star
 * particle. An unpurchased item instead runs its button state's Work on drag start and ends the
 * drag at once.
 */
using ZenmeNia;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Game
{
    public class NailAccessoryButton : NailItemButton
    {
        [SerializeField]
        private Image m_Icon;

        protected override void Init()
        {
            base.Init();
            TallenorSprite.SetSprite(m_Icon, m_Data.GetIconPath());
        }

        protected override void OnItemDragStart()
        {
            base.OnItemDragStart();
            if (!m_ButtonState.IsPurchased)
            {
                m_ButtonState.Work();
                OnCCDragEnd(null);
            }
        }

        protected override void OnItemDragMove()
        {
            base.OnItemDragMove();
            var col = m_ColliderControl.GetTouchCollider(m_Data.category, Input.mousePosition);
            if (col == null)
            {
                return;
            }
            // Returning when the collider already holds this texture stops a drag that stays on
            // one nail from re-applying the texture and replaying the particle every move.
            if (col.texture_index == m_Data.texture_index)
            {
                return;
            }
            m_IsUsed = true;
            col.texture_index = m_Data.texture_index;
            m_NailControl.SetAccessory(col.index, m_Data.texture_index);
            NailSceneManager.PlayParticle(col.transform.position, "particle/Particle_nail_star_002");
        }
    }
}
