using System.Collections.Generic;
using ZenmeNia;

namespace Game
{
    // The game-center records: how many days the daily gift was collected, and the achievement (DailyGift<days>) and
    // coins each milestone of them earns.
    public class GameCenterData
    {
        private const string DailyGiftDaysKey = "GameCenterDailyGiftDays";

        // Days collected -> the coins that achievement earns.
        private static readonly Dictionary<int, int> s_DailyGiftRewards = new Dictionary<int, int> { { 7, 100 }, { 30, 500 } };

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
            sum = s_DailyGiftRewards.GetValue(days);
            if (sum == 0)
            {
                return false;
            }
            TallenorGcGpgsService.Instance.SetAchievementProgressByName("DailyGift" + days);
            TallenorRoot.GetInstance<GameGLDControl>().RoleProfileUnit.IncreaseMainRoleCurrency(sum, true, "daily gift achievement");
            return true;
        }
    }
}
