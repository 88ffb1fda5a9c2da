using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;

// The age question of the age gate: AgeUp/AgeDown choose the age, Confirm stores it, Skip stores it as skipped; either
// closes the popup.
public class GameAgeGatePopup : TallenorGenericPopupBase
{
    [SerializeField]
    private int m_Age;

    [SerializeField]
    private Text m_AgeText;

    protected override void Init()
    {
        base.Init();
        m_AgeText.text = m_Age.ToString();
    }

    protected override void OnButtonClickWithButtonName(string buttonName)
    {
        switch (buttonName)
        {
            case "AgeUp":
            case "AgeDown":
                m_Age = Mathf.Max(0, m_Age + (buttonName == "AgeUp" ? 1 : -1));
                m_AgeText.text = m_Age.ToString();
                break;
            case "Confirm":
            case "Skip":
                TallenorGcGpgsService.Instance.SetAgeGateAge(m_Age, buttonName == "Skip");
                ClosePopup();
                break;
            default:
                base.OnButtonClickWithButtonName(buttonName);
                break;
        }
    }
}
