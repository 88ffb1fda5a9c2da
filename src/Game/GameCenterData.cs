using System;
using System.Collections.Generic;
using ZenmeNia;

namespace Game
{
    // The game-center records: how many days the daily gift was collected and which dress items were worn, and the
    // achievement (DailyGift<days>, FashionDesigner<items>) and coins each milestone of them earns.
    public class GameCenterData
    {
        private const string DailyGiftDaysKey = "GameCenterDailyGiftDays";
        private const string FashionDesignerItemsKey = "GameCenterFashionDesignerItems";

        // Days collected -> the coins that achievement earns.
        private static readonly Dictionary<int, int> s_DailyGiftRewards = new Dictionary<int, int> { { 7, 100 }, { 30, 500 } };

        // Different dress items worn -> the coins that achievement earns.
        private static readonly Dictionary<int, int> s_FashionDesignerRewards = new Dictionary<int, int> { { 3, 50 }, { 10, 100 }, { 30, 300 } };

        private const string PersonalStylistTimesKey = "GameCenterPersonalStylistTimes";

        // Special deliveries opened -> the coins that achievement earns.
        private static readonly Dictionary<int, int> s_PersonalStylistRewards = new Dictionary<int, int> { { 1, 100 }, { 10, 200 }, { 30, 500 } };

        private static GameCenterData s_Instance;

        public static GameCenterData Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new GameCenterData();
                }
                return s_Instance;
            }
        }

        // Counts one more day the daily gift was collected. When the count reaches a milestone, its achievement is
        // reported and its coins are credited and returned in sum.
        public bool DailyGiftCompleteTimes(out int sum)
        {
            GameRecordStateModel records = TallenorRoot.GetInstance<GameRecordStateModel>();
            int days = records.GetInt(DailyGiftDaysKey) + 1;
            records.SetData(DailyGiftDaysKey, days);
            return Reward("DailyGift", days, s_DailyGiftRewards, out sum);
        }

        // Counts one more special delivery opened in the personal stylist's office. When the count reaches a milestone, its
        // achievement is reported and its coins are credited and returned in times.
        public bool PersonalStylistTimes(out int times)
        {
            GameRecordStateModel records = TallenorRoot.GetInstance<GameRecordStateModel>();
            int count = records.GetInt(PersonalStylistTimesKey) + 1;
            records.SetData(PersonalStylistTimesKey, count);
            return Reward("PersonalStylist", count, s_PersonalStylistRewards, out times);
        }

        // Counts a dress item worn for the first time. When the count of different items worn reaches a milestone, its
        // achievement is reported and its coins are credited and returned in score.
        public bool SetFashionDesignerAchievements(string itemId, out int score)
        {
            GameRecordStateModel records = TallenorRoot.GetInstance<GameRecordStateModel>();
            List<string> items = new List<string>((records.GetString(FashionDesignerItemsKey) ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            score = 0;
            if (items.Contains(itemId))
            {
                return false;
            }
            items.Add(itemId);
            records.SetData(FashionDesignerItemsKey, string.Join(",", items));
            return Reward("FashionDesigner", items.Count, s_FashionDesignerRewards, out score);
        }
    
        // The coins of the milestone that the count reached, its achievement reported and the coins credited; false
        // when the count is no milestone.
        private static bool Reward(string achievement, int count, Dictionary<int, int> rewards, out int coins)
        {
            coins = rewards.GetValue(count);
            if (coins == 0)
            {
                return false;
            }
            TallenorGcGpgsService.Instance.SetAchievementProgressByName(achievement + count);
            TallenorRoot.GetInstance<GameGLDControl>().RoleProfileUnit.IncreaseMainRoleCurrency(coins, true, achievement + " achievement");
            return true;
        }
    }
}
