/*
 * Shows one day slot of the daily bonus progress strip, picked by the serialized DayIndex. The
 * popup's DailyProgressSignal carries the current day and whether today's gift is available, and
 * initUI turns on one of three panels from these. DailyProgressStateUpdateSignal then plays the
 * completion mark animation on the slot whose day was just claimed.
 */
using Game;
using TabTale;
using UnityEngine;
using UnityEngine.UI;

public class DailyBonusProgressView : GameView
{
    [SerializeField]
    private Image haveCompletePanel;
    [SerializeField]
    private Image ActivePanel;
    [SerializeField]
    private Image willshowPanel;
    [SerializeField]
    private Text textTitle;
    [SerializeField]
    private int DayIndex;


    [SerializeField] GameObject completeSymbol;


    Color completeColor = new Color(241f/255f, 58f/255f, 182f/255f, 1f);
    Color activeColor = new Color(255f/255f, 0f/255f, 173f/255f, 1f);
    Color greyColor = new Color(0.44f, 99f/255f, 99f/255f, 1f);

    [Inject]
    public DailyProgressSignal mDailyProgressSignal { get; set; }

    [Inject]
    public DailyProgressStateUpdateSignal mDailyProgressStateUpdateSignal { get; set; }

    protected override void OnRegister()
    {
        mDailyProgressSignal.AddListener(initUI);
        mDailyProgressStateUpdateSignal.AddListener(ShowCompleteAnim);
        base.OnRegister();
        // The localized title format gets the slot's day as its first argument, so DayIndex 3
        // fills it with 3.
        textTitle.text = string.Format (GameLocalization.Get("txt_dailybonus_day"), DayIndex);
    }

    protected override void OnUnRegister()
    {
        base.OnUnRegister();
        mDailyProgressSignal.RemoveListener(initUI);
        mDailyProgressStateUpdateSignal.RemoveListener(ShowCompleteAnim);
    }

    private void initUI(int curDay, bool TodayIsAvail)
    {

        // All panels go off first so that exactly one is on after the checks below.
        SetPanelControl(false);

        // For example with curDay 3, slot 3 shows active if today is available and upcoming if
        // not, slots above 3 show upcoming, and slots below show completed with the mark.
        if (DayIndex == curDay)
        {
            if (TodayIsAvail)
            {
                ActivePanel.gameObject.SetActive(true);
                completeSymbol.SetActive(false);
            }
            else
            {
                willshowPanel.gameObject.SetActive(true);
                completeSymbol.SetActive(false);
            }

        }
        else if(DayIndex > curDay)
        {
            willshowPanel.gameObject.SetActive(true);
            completeSymbol.SetActive(false);
        }
        else if (DayIndex < curDay)
        {
            haveCompletePanel.gameObject.SetActive(true);
            completeSymbol.SetActive(true);
        }
    }

    private void SetPanelControl(bool show)
    {
        haveCompletePanel.gameObject.SetActive(show);
        ActivePanel.gameObject.SetActive(show);
        willshowPanel.gameObject.SetActive(show);
    }
        
    void ShowCompleteAnim(int curDay)
    {
        if (DayIndex != curDay) {
            return;
        }
        completeSymbol.SetActive (true);
        haveCompletePanel.gameObject.SetActive (true);
        ActivePanel.gameObject.SetActive (false);
        // The mark fades in from clear to white while shrinking from double size, both over 0.3
        // seconds.
        completeSymbol.GetComponent<Image> ().color = Color.clear;
        LeanTween.color (completeSymbol.GetComponent<RectTransform> (), Color.white, 0.3f);
        completeSymbol.transform.localScale = Vector3.one * 2;
        LeanTween.scale (completeSymbol, Vector3.one, 0.3f);
    }
}
