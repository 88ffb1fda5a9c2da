/*
 * Gates the platform social features behind an age prompt in a lazily created service that
 * survives scene loads. ShowAgeGatePopup opens the popup unless an age is already stored.
 * SetAgeGateAge stores the chosen age and logs analytics. Closing the popup calls
 * AuthenticateGcGpgs, which initializes the social service only for a stored age above 12. The
 * remaining methods pass leaderboard and achievement requests to the injected social service,
 * turning names into ids through the config models.
 */
using UnityEngine;
using ZenmeNia;
using TabTale;

public class TallenorGcGpgsService : GameView
{
	/// <summary>
	/// Set by the Instance getter and cleared in OnDestroy, so the next access builds a new object.
	/// </summary>
	private static TallenorGcGpgsService instance;
    private const string ageGatePopupPath = "GameAgeGatePopup";
    private const string ageGateAgeKey = "GameAgeGateAgeKey";
    /// <summary>
    /// Blocks a second popup while one is open; OnAgeGatePopupClose resets it.
    /// </summary>
    private bool processingAgeGate;
    private IModalHandle ageGateModalHandle;

    [Inject]
    public Game.GameRecordStateModel recordStateModel { get; set; }
    
    [Inject]
    public IModalityManager modalityManager { get; set; }
	
	[Inject]
	public ISocialService socialService { get; set; }
	
	[Inject]
	public NetworkCheck networkCheck { get; set; }
	
	[Inject]
	public LeaderboardConfigModel leaderboardConfigModel { get; set; }
	
    [Inject]
    public RequestShowLeaderboardSignal showLeaderboardSignal { get; set; }
	
	[Inject]
	public AchievementsConfigModel achieveConfigModel { get; set; }
	
    [Inject]
    public RequestShowAchievementsSignal showAchievementsSignal { get; set; }

	/// <summary>
	/// Created on first access on a new GameObject marked to survive scene loads.
	/// </summary>
	public static TallenorGcGpgsService Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("TallenorGcGpgsService");
				instance = go.AddComponent<TallenorGcGpgsService>();
				DontDestroyOnLoad(go);
			}
			return instance;
		}
	}
	
	protected override void OnRegister ()
	{
		base.OnRegister ();
	}
	
	protected override void OnUnRegister ()
	{
		base.OnUnRegister ();
	}
	
	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		instance = null;
	}

    public void ShowAgeGatePopup()
    {
        // If an age is already stored, the popup is skipped and authentication is tried directly.
        if (this.AgeGateAgeSelected)
        {
            this.AuthenticateGcGpgs();
            return;
        }
        if (this.processingAgeGate)
        {
            return;
        }

        TallenorFlurry.LogEvent("Age_Gate_Impression");
        if (!TallenorRoot.GetInstance<TallenorGlobalRecordModel>(null).FirstTimeFlowOver)
        {
            TallenorFlurry.LogEvent("FirstTimeFlow_1_AgeGate_Impressions");
        }

        this.processingAgeGate = true;
        // The popup is added without a mask, and its close event is hooked so authentication
        // follows the close.
        this.ageGateModalHandle = this.modalityManager.Add(new AppModalHandle(ageGatePopupPath, IModalMaskType.NonMasked), true, false);
        this.ageGateModalHandle.CloseCompleteEvent += this.OnAgeGatePopupClose;
    }

    /// <summary>
    /// Runs whether or not an age was chosen; without a stored age IsGcGpgsAllowed is false and
    /// nothing is initialized. The handler is then removed from the handle.
    /// </summary>
    private void OnAgeGatePopupClose(IModalHandle pHandle)
    {
        this.AuthenticateGcGpgs();
        this.processingAgeGate = false;
        this.ageGateModalHandle.CloseCompleteEvent -= this.OnAgeGatePopupClose;
    }

    public void SetAgeGateAge(int pAge, bool skip = false)
    {
        if (skip)
        {
            TallenorFlurry.LogEvent("AgeGate_Skipped");
        }

        // The analytics split is at 13, while the permission check is age above 12; an age of 13
        // logs "less_than_or_equal_13" yet is allowed.
        if (pAge > 13)
        {
            TallenorFlurry.LogEvent("Age_more_than_13");
        }
        else
        {
            TallenorFlurry.LogEvent("Age_less_than_or_equal_13");
        }

        if (!TallenorRoot.GetInstance<TallenorGlobalRecordModel>(null).FirstTimeFlowOver)
        {
            if (skip)
            {
                TallenorFlurry.LogEvent("FirstTimeFlow_2b_Age_Skipped");
            }
            else
            {
                TallenorFlurry.LogEvent("FirstTimeFlow_2a_Age_Selected");
            }
        }
        // Stored even on a skip, so AgeGateAgeSelected becomes true and the popup is not shown
        // again.
        this.recordStateModel.SetData(TallenorGcGpgsService.ageGateAgeKey, pAge);
    }

    public bool AgeGateAgeSelected
    {
        get
        {
            return this.recordStateModel.HasKey(TallenorGcGpgsService.ageGateAgeKey);
        }
    }

    public bool IsGcGpgsAllowed
    {
        get
        {
            // A missing key counts as −1, so no stored age means not allowed; 12 gives false and
            // 13 gives true.
            int age = this.recordStateModel.HasKey(TallenorGcGpgsService.ageGateAgeKey) ? this.recordStateModel.GetInt(TallenorGcGpgsService.ageGateAgeKey) : -1;
            return age > 12;
        }
    }

    public void AuthenticateGcGpgs()
    {
        if (!this.IsGcGpgsAllowed)
        {
            return;
        }
        
        Debug.LogError("Initialize social service");
        // Taken off first, so that repeated calls leave the handler added once.
        this.socialService.onAuthenticateEvent -= this.onAuthenticateEvent;
        this.socialService.onAuthenticateEvent += this.onAuthenticateEvent;
        Debug.LogError("SocialService.Init");
        this.socialService.Init();
    }
	
	/// <summary>
	/// Only logs the result; a success triggers no further action here.
	/// </summary>
	private void onAuthenticateEvent(bool success)
	{
        Debug.LogError("onAuthenticateEvent " + success);
		if (success)
		{
		}
	}

    public bool IsGcGpgsReady
    {
        get
        {
            return socialService.IsAuthenticated;
        }
    }
	
    public void ShowLeaderboard()
    {
		Debug.LogError("LeaderBoardButton.IsAuthenticated");
        TallenorFlurry.LogEvent("Game_Center");
        socialService.ShowLeaderboard();
    }

    public void ShowAchievements()
    {
        Debug.LogError("AchievementButton.IsAuthenticated");
        TallenorFlurry.LogEvent("Game_Center");
        socialService.ShowAchievements();
    }

    /// <summary>
    /// Looks up the id for the name in the leaderboard config and reports through the id path.
    /// </summary>
    public void SetLeaderboardScoreByName(string pLeaderboardName, int pScore)
    {
        string leaderboardId = leaderboardConfigModel.GetLeaderboardId(pLeaderboardName);
        SetLeaderboardScoreById(leaderboardId, pScore);
    }

    public void SetLeaderboardScoreById(string pLeaderboardId, int pScore)
    {
        socialService.SetPlayerScore(pLeaderboardId, pScore);
    }
    
    /// <summary>
    /// Progress defaults to 100; the name is turned into an id through the achievements config.
    /// </summary>
    public void SetAchievementProgressByName(string pAchievemenName, int pProgress = 100)
    {
        string achievementId = achieveConfigModel.GetAchievementId(pAchievemenName);
		SetAchievementProgressById(achievementId, pProgress);
    }
    
    public void SetAchievementProgressById(string pAchievemenId, int pProgress)
    {
        socialService.ReportProgress(pAchievemenId, pProgress);
    }
}
