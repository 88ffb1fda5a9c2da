using System.Collections.Generic;
using UnityEngine;
using ZenmeNia;

namespace Game
{
    // The makeup scenes' control of the role's face: the role shown in its idle animation, the items put on it (painted
    // into its face's textures or swapped for them, as the scene's catalogue says) and kept in the history, and Back, which
    // marks the makeup area completed once something was put on.
    public class MakeupNewControl : GameGenericSceneBase
    {
        private const string AnimatorName = "makeup_animator";
        // The canvas layers the catalogues paint: the parts' layers 0 and 1, the head's layers 1 to 3.
        private const int CanvasLayerCount = 4;

        [SerializeField]
        private MakeupEffectControl m_EffectControl;

        // The items put on in this visit, by their button's name.
        public List<string> m_MakeupHistory = new List<string>();

        private TallenorRoleEntity m_Role;
        private MakeupAnimationData m_AnimationData;

        [Inject]
        public TallenorRoleControl roleControl { get; set; }
        [Inject]
        public ITallenorMakeupData MakeupData { get; set; }

        // Gives the role's eyes one of the eye colours, at random.
        public static void SetRandomEye(TallenorRoleEntity role)
        {
            List<TallenorMakeupItemData> colours = new GameMakeupEyesData().GetItemList(TallenorMakeupCategory.Eyecolor);
            Material eye = GetPart(role, TallenorMakeupPaintLayer.Eye);
            if (eye != null)
            {
                eye.mainTexture = Resources.Load<Texture2D>(colours[Random.Range(0, colours.Count)].m_TexturePath);
            }
        }

        // Wipes the makeup painted on the role's face.
        public static void ResetMakeup(TallenorRoleEntity role)
        {
            foreach (TallenorMakeupPaintLayer layer in System.Enum.GetValues(typeof(TallenorMakeupPaintLayer)))
            {
                Material part = GetPart(role, layer);
                for (int i = 0; part != null && i < CanvasLayerCount; i++)
                {
                    part.SetTexture(TallenorMakeupPaintKit.GetLayerProperty(i), null);
                }
            }
        }

        // The material of the face's part that the layer is on (Head_Layer1 is on the Head); null when the role has none.
        private static Material GetPart(TallenorRoleEntity role, TallenorMakeupPaintLayer layer)
        {
            Transform part = role.transform.Find(layer.ToString().Split('_')[0]);
            return part == null ? null : part.GetComponent<Renderer>().material;
        }

        protected override void Awake()
        {
            base.Awake();
            SetStyingSceneType(GameGLDStylingSceneType.Makeup);
            CancelClientNewFlagAutomatically = true;
        }

        protected override void initCharacter()
        {
            base.initCharacter();
            m_Role = roleControl.CurRole;
            m_AnimationData = new MakeupAnimationData();
            // The nods pause while an item is painted on (the face held to the camera) until the clip then playing ends.
            m_Role.Animation.m_OnFinishAnimation = finished => m_AnimationData.SetEnableSwitch(true);
            ShowRole(m_Role, AnimatorName, m_AnimationData);
        }

        protected override void PlayEnd()
        {
            base.PlayEnd();
            if (m_Role != null)
            {
                m_Role.Animation.m_OnFinishAnimation = null;
            }
        }

        // Puts the item on the role's face: a painted category lays the item's texture through its mask into the paint
        // layer's texture at once, under one stamp as large as the layer (the catalogue's brush and its size would paint
        // by hand); eyebrow and eye colour swap the part's texture, and are remembered.
        public void PutOn(TallenorMakeupItemData item)
        {
            TallenorMakeupCategoryData category = MakeupData.GetCategoryData(item.Category);
            Material part = GetPart(m_Role, category.PaintLayer);
            TallenorMakeupCategoryPaintData_PaintTexture paintData = category.PaintData as TallenorMakeupCategoryPaintData_PaintTexture;
            string canvas = "_MainTex";
            if (paintData == null)
            {
                part.mainTexture = Resources.Load<Texture2D>(item.m_TexturePath);
            }
            else
            {
                canvas = MakeupData.GetMaterialProperty(category.PaintLayer);
                if (string.IsNullOrEmpty(canvas))
                {
                    canvas = TallenorMakeupPaintKit.GetLayerProperty(paintData.paintLayerId);
                }
                TallenorMakeupPaintKit kit = new TallenorMakeupPaintKit(part);
                kit.SetCurrentCanvas(canvas);
                Texture target = part.GetTexture(canvas);
                kit.CurrentBrush = new TallenorMakeupBrush(Texture2D.whiteTexture) { Size = new Vector3(target.width, target.height, 1) };
                kit.CurrentPaintMask = new TallenorMakeupMask(string.IsNullOrEmpty(paintData.paintMaskPath) ? Texture2D.whiteTexture : Resources.Load<Texture2D>(paintData.paintMaskPath));
                kit.CurrentPattern = new TallenorMakeupPattern(Resources.Load<Texture2D>(item.m_TexturePath), TallenorMakeupPattern.FillMode.CanvasArea);
                kit.Paint(new Vector2(0.5f, 0.5f));
                kit.PaintEnd();
                if (paintData.faceToCameraWhenPaint)
                {
                    m_AnimationData.SetEnableSwitch(false);
                    m_Role.Animation.SwitchAnimation();
                }
            }
            MakeupRoleData.Instance.SetData(item);
            string key = string.Format("{0}_{1:D3}", item.Category, item.m_Index + 1);
            if (!m_MakeupHistory.Contains(key))
            {
                m_MakeupHistory.Add(key);
            }
            m_EffectControl.Play(item.Category);
            Debug.Log(m_Role.name + " makeup " + key + " on " + category.PaintLayer + " " + canvas);
        }

        // Back to the map, or to the contest getting ready.
        protected override void OnBackButtonClick()
        {
            if (m_MakeupHistory.Count > 0)
            {
                MarkStylingSceneCompleted();
            }
            base.OnBackButtonClick();
        }
    }
}
