using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public enum DailyRewardType
{
    Gold,
    Dress
}

public class DailyRewardItemData
{
    public DailyRewardType type;
    public int coin;
}

// The daily bonus: the day reached in the run of seven and whether today's gift is still to be claimed, worked out from
// the saved day of the last claim; and the reward tables that the gift boxes draw from.
public class DailyBonusData
{
    public const int DayCount = 7;

    private const string LastClaimDateKey = "DailyBonusLastClaimDate";
    private const string LastClaimDayKey = "DailyBonusLastClaimDay";

    private static DailyBonusData s_Instance;

    public static DailyBonusData Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new DailyBonusData();
            }
            return s_Instance;
        }
    }

    // The types of the boxes still to be drawn, set up by the popup.
    public List<DailyRewardType> dailyRewardRate { get; set; }

    // The coin rewards still to be drawn, a copy of AllRewardItemDatas_Coin.
    public List<DailyRewardItemData> CoinDatasTemp { get; set; }

    public List<DailyRewardItemData> AllRewardItemDatas_Coin
    {
        get
        {
            List<DailyRewardItemData> coins = new List<DailyRewardItemData>();
            foreach (int coin in new[] { 20, 30, 50, 80, 100, 150 })
            {
                coins.Add(new DailyRewardItemData { type = DailyRewardType.Gold, coin = coin });
            }
            return coins;
        }
    }

    // The day offered (1..7): the day after the last claim if that was today or yesterday, else day 1 again.
    public int CurDailyProgress { get; private set; }

    public bool DailyGiftAvailable
    {
        get { return !PlayerPrefs.HasKey(LastClaimDateKey) || LastClaimDate < DateTime.Today; }
    }

    private DateTime LastClaimDate
    {
        get { return DateTime.ParseExact(PlayerPrefs.GetString(LastClaimDateKey), "yyyy-MM-dd", CultureInfo.InvariantCulture); }
    }

    public void CheckProgress()
    {
        if (!PlayerPrefs.HasKey(LastClaimDateKey) || (DateTime.Today - LastClaimDate).Days > 1)
        {
            CurDailyProgress = 1;
            return;
        }
        CurDailyProgress = PlayerPrefs.GetInt(LastClaimDayKey) % DayCount + 1;
    }

    // Today's gift is claimed for the day offered.
    public void RecordTime()
    {
        PlayerPrefs.SetString(LastClaimDateKey, DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
        PlayerPrefs.SetInt(LastClaimDayKey, CurDailyProgress);
        PlayerPrefs.Save();
    }
}
