using System;

namespace Game
{
    public enum TallenorSceneID
    {
        None = 0,
        Map,
        CoverPage,
        PersonalStylist,
        DressupCasual,
        DressupDesigner,
        DressupDesigner2,
        DressupParty,
        DressupSummer,
        DressupUrban,
        MakeupEyes,
        MakeupFace,
        Hairsalon,
        NailSalon,
        Contest
    }

    // The game's UI buttons; the map has one a building, entering its scene (GameMapData).
    public enum TallenorUIButtonID
    {
        NULL = 0,
        Map_Btn_PersonalStylist,
        Map_Btn_DressupCasual,
        Map_Btn_DressupDesigner,
        Map_Btn_DressupDesigner2,
        Map_Btn_DressupParty,
        Map_Btn_DressupSummer,
        Map_Btn_DressupUrban,
        Map_Btn_MakeupEyes,
        Map_Btn_MakeupFace,
        Map_Btn_Hairsalon,
        Map_Btn_NailSalon,
        Map_Btn_Contest,
        Common_Back,
        Common_Next,
        Common_Complete,
        // The personal stylist's buttons: a dialog's answers, the mask behind the dialogs, the lever and the evaluation.
        Personal_Dialog_Good,
        Personal_Dialog_Bad,
        Personal_SceneMask,
        Personal_DressLever,
        Personal_DressLike,
        Personal_DressDislike,
        // No button (of a group, none shown).
        None
    }

    // The touch gestures that GameTouchControl installs.
    public enum TallenorGestureType
    {
        Tap,
        Drag,
        TwoFingerDrag
    }

    public enum TallenorStoreID
    {
        NoAds,
        RedBag,
        GoldSealedRedBag,
        FullVersion,
        AllItems,
        Vip,
        Contest_Laser,
        ItemBundle1_1,
        Contest_Theme_Vip,
        ProductB1,
        ProductB2,
        // The store products of the personal stylist's items, in the B version and the A version.
        Inter,
        Intra
    }

    public enum TallenorAudioID
    {
        Coins_Drop,
        Fireworks,
        Box_Open,
        Open_Coins,
        Button_Click_03,
        Button_Click_07,
        Contest_Cards_In,
        Button_Click_02,
        Button_Click_04,
        Contest_Miss,
        bgm_activites_music,
        Contest_Plosive,
        Contest_Score_Raising,
        Contest_VS_In,
        Contest_Cheering,
        Contest_Not_Winning,
        Box_Click,
        Photobooth_Photo,
        Button_Click_01,
        Stylist_Lever
    }

    // How a special scene (the contest) was entered.
    public enum SceneEntryFrom
    {
        None,
        From_Other
    }

    public enum GameRoleID
    {
        Tallenor,
        Stylist,
        // The personal stylist's props: wings, sunglasses, bag, dog, headset.
        Prop_01,
        Prop_02,
        Prop_03,
        Prop_04,
        Prop_05
    }

    [Flags]
    public enum GameGLDStylingSceneType
    {
        None = 0,
        Dressup = 1,
        Makeup = 2,
        Hair = 4,
        Nail = 8,
        All_WithoutHair = Dressup | Makeup | Nail,
        All = Dressup | Makeup | Hair | Nail
    }

    public enum GameGLDStylingStateType
    {
        Dressup,
        Makeup,
        HairStyle
    }

    // The first-time flow's steps, in the order the game takes them.
    [Flags]
    public enum GameGLDFirstFlowState
    {
        None = 0,
        DailyBonus = 1,
        SpecialDelivery = 2,
        Advice = 4,
        Contest_SecondTime = 8,
        All = DailyBonus | SpecialDelivery | Advice | Contest_SecondTime
    }

    public enum GameGLDTimerID
    {
        SpecialDelivery,
        ContestNormalOne,
        ContestNormalTwo,
        ContestVip,
        ContestGlam,
        ContestSpotlights,
        None
    }

    public enum GameGLDContestPlaceChanceType
    {
        ChangeStylingItem,
        UsingRV,
        WinMiniGame,
        UsingIAP,
        UsingSpecialDelivery
    }

    // The contest's four stages (theme cards): Free is always open, the others wait for their timer.
    public enum GameGLDContestType
    {
        Free,
        NormalOne,
        NormalTwo,
        Vip
    }

    // Which model types the contest's themes are rolled from.
    public enum GameGLDContestCategoryType
    {
        None,
        Free,
        Catwalk,
        Capture
    }

    public enum GameGLDMiniGameType
    {
        Contest
    }

    // The stylist's side remarks in the contest.
    public enum AsideType
    {
        ContestReady,
        ContestVoteForOther
    }

    // The personal stylist scene's elements (the roles, props and set pieces it animates).
    public enum GamePersonalSceneElementID
    {
        Tallenor,
        Stylist,
        Bag,
        Curtain,
        Prop_01,
        Prop_02,
        Prop_03,
        Prop_04,
        Prop_05
    }

    // The special animations of the personal stylist scene's elements.
    public enum GamePersonalElementAnimID
    {
        Tallenor_Walk,
        Tallenor_TryingIn,
        Tallenor_Trying,
        Tallenor_TryingYes,
        Tallenor_TryingNo,
        Tallenor_TryingDislike,
        Tallenor_Like,
        Tallenor_Dislike,
        Tallenor_Think,
        Tallenor_ShowClothes,
        Stylist_Pose,
        Stylist_Give,
        Stylist_Praise,
        Stylist_Look,
        Stylist_No,
        Bag_Give,
        Curtain_Close,
        Curtain_Open,
        Prop_Attach,
        Prop_Pet_Walk,
        Prop_Pet_Walk_Loop
    }

    // The personal stylist's dialog flows: the first visit's, the stylist's introduction, a new client's (by the contest
    // she comes for), a visit with some or all styling areas done, and one with nothing changed.
    public enum GamePersonalDialogFlowType
    {
        FTUE,
        FTUE_Stylist_Intro,
        New_Photoshoot,
        New_Catwalk,
        Complete_Part,
        Complete_All,
        No_Change
    }

    // The makeup scene's camera: far from the face or near it.
    public enum MakeupEffectState
    {
        Far,
        Near
    }
}
