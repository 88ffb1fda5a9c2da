/*
 * Runs the hair styling scene. Awake gives the mirror camera its own 768×768 render texture, shown
 * on a RawImage. initCharacter prepares the role through HairSalonRoleControl, and Start turns off
 * multi-touch; PlayEnd undoes these and resets the hair. Going back or moving on marks the styling
 * scene completed only when the hair was changed. In a contest's ready phase, both Complete and
 * Back return to the contest scene.
 */
using ZenmeNia;
using Game;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

public class GameHairSalonScenceManager : GameGenericSceneBase
{
    public Camera m_MirCam;
    public RawImage m_MirImage;

    float process = 0f;
    private RenderTexture mirRT;

    HairSalonRoleControl m_RoleControl;

    [SerializeField]
    Image m_BackButton;
    
    [SerializeField]
    TallenorUITweenScaleButton m_CompleteButton;

    protected override void AddListeners()
    {
        base.AddListeners();
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
    }

    protected override void Awake()
    {
        base.Awake();
        
        InitRenderTex();
        SetStyingSceneType(GameGLDStylingSceneType.Hair);

        CancelClientNewFlagAutomatically = true;
        
        // In a contest's ready phase, the back button shows the common back sprite.
        if (ContestData.InReady)
        {
            TallenorSprite.SetSprite(m_BackButton, "common_btn_back", true);
        }
    }

    /// <summary>
    /// Square ARGB32 texture with a 24-bit depth buffer. The camera renders into it and the
    /// RawImage displays it.
    /// </summary>
    private void InitRenderTex()
    {
        mirRT = new RenderTexture(768, 768, 24, RenderTextureFormat.ARGB32);
        mirRT.Create();
        m_MirCam.targetTexture = mirRT;
        m_MirImage.texture = mirRT;
    }

    protected override void initCharacter()
    {
        base.initCharacter();
        m_RoleControl = GetComponent<HairSalonRoleControl>();
        m_RoleControl.InitCharacter();
    }

    protected override void Start()
    {
        base.Start();
        Input.multiTouchEnabled = false;
    }

    protected override void AddSceneLock()
    {
        base.AddSceneLock();
    }

    protected override void OnUnLock()
    {
        base.OnUnLock();
    }

    /// <summary>
    /// The camera and image are detached before the texture is released and destroyed, so neither
    /// keeps a freed texture. Multi-touch, turned off in Start, is restored here, and the role's
    /// hair is reset.
    /// </summary>
    protected override void PlayEnd()
    {
        base.PlayEnd();
        
        this.m_MainController.popManager.CloseAllModals();
        
        m_MirCam.targetTexture = null;
        m_MirImage.texture = null;
        mirRT.Release();
        UnityEngine.Object.Destroy(mirRT);
        Input.multiTouchEnabled = true;
        m_RoleControl.ResetHair();

    }



    /// <summary>
    /// During the contest's ready phase, Complete is routed to the back handler, which returns to
    /// the contest scene.
    /// </summary>
    protected override void OnButtonClickWithButtonId(TallenorUINormalButton button, Game.TallenorUIButtonID buttonID)
    {
        if (ContestData.InReady && buttonID == TallenorUIButtonID.Common_Complete)
        {
            OnBackButtonClick();
            return;
        }
        
        base.OnButtonClickWithButtonId(button, buttonID);
    }

    /// <summary>
    /// Both branches set the same entry source; only the target scene differs.
    /// </summary>
    protected override void OnBackButtonClick()
    {
        if (m_RoleControl.hair_updated)
        {
            gldControl.StateUnit.UpdateContestPlaceChanceState(GameGLDContestPlaceChanceType.ChangeStylingItem, false);
            MarkStylingSceneCompleted();
        }
        
        if (ContestData.InReady)
        {
            GameGlobalData.m_SpecialSceneEntryFrom = SceneEntryFrom.From_Other;
            TallenorMainController.EnterScene(TallenorSceneID.Contest);
        }
        else
        {
            GameGlobalData.m_SpecialSceneEntryFrom = SceneEntryFrom.From_Other;
            TallenorMainController.EnterScene(BackSceneID);
        }
    }

    void PlayCompleteButtonAction()
    {
        m_CompleteButton.PlayTweenScale();
    }

    /// <summary>
    /// Applies the same completion marking as the back path before the base class moves on.
    /// </summary>
    protected override void EnterNextScene()
    {
        if (m_RoleControl.hair_updated)
        {
            gldControl.StateUnit.UpdateContestPlaceChanceState(GameGLDContestPlaceChanceType.ChangeStylingItem, false);
            MarkStylingSceneCompleted();
        }
        base.EnterNextScene();
    }
}
