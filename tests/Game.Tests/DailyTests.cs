/*
 * Exercises the daily bonus popup: opening it, picking gift boxes, the rewarded-video second pick,
 * the open-all claim and the rule that decides which day is offered. Progress lives in two
 * PlayerPrefs keys, the last claim date as a yyyy-MM-dd string and the last claimed day as an int.
 * Tests write these keys directly to put the game on a chosen day. Coins are read from the game
 * state model. GoldShares records the amounts the gold signal sends, so a test can compare the
 * pieces with the total.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    public class DailyTests
    {
        private const string ClaimDateKey = "DailyBonusLastClaimDate";
        private const string ClaimDayKey = "DailyBonusLastClaimDay";

        private static string Today(int daysAgo = 0)
        {
            // Formats the date in the same form the claim date key holds, using the invariant
            // culture so the text doesn't depend on the machine's settings.
            return DateTime.Today.AddDays(-daysAgo).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        // Opens the popup as the game does and lets it grow in.
        private static void OpenPopup()
        {
            TallenorMainController.ShowPopup("DailyBonusPopup");
            EngineHost.Run(0.5f);
        }

        private static GameObject Part(string path)
        {
            // Searches only under the popup's BackGround child; a part that isn't found makes the
            // next line throw and the test fail.
            Transform found = GameObject.Find("DailyBonusPopup").transform.Find("BackGround/" + path);
            return found.gameObject;
        }

        private static List<int> GoldShares()
        {
            List<int> shares = new List<int>();
            TallenorRoot.GetInstance<GoldUpdateSignal>().AddListener((amount, refresh) =>
            {
                // Updates sent with refresh set are skipped, so the list holds only the amounts
                // added as coins land.
                if (!refresh)
                {
                    shares.Add(amount);
                }
            });
            // The listener stays attached, so the returned list keeps filling as later coins land.
            return shares;
        }

        // The started game on the fifth day running, its gift not taken yet.
        private static void StartOnDayFive()
        {
            TestGame.Start();
            TestGame.Gld.SceneUnit.SetFirstFlowStateCompleted(GameGLDFirstFlowState.DailyBonus);
            // Yesterday's claim of day 4 makes day 5 the day on offer, by the same rule the theory
            // at the end checks for other dates.
            PlayerPrefs.SetString(ClaimDateKey, Today(1));
            PlayerPrefs.SetInt(ClaimDayKey, 4);
        }

        private static int Coins
        {
            get { return TestGame.Gld.GLDStateModel.MainRoleCurrency; }
        }

        [Fact]
        public void TodaysGiftIsCreditedOnceTicksItsDayAndWaitsForTomorrow()
        {
            TestGame.Start();
            List<int> shares = GoldShares();
            // Fixed seed so the box contents are repeatable.
            UnityEngine.Random.InitState(1);
            OpenPopup();
            Assert.True(Part("Days/Day1/Active").activeSelf);

            Assert.True(EngineHost.Click("GiftItem1"));
            EngineHost.Run(1.5f);
            // The log line names the box and the total it paid, which must equal the coins now
            // held.
            Assert.Contains("GiftItem1 opened: " + Coins + " coins", EngineHost.Log);
            Assert.Equal(Coins, shares.Sum());
            // The reward lands as five separate gold updates.
            Assert.Equal(5, shares.Count);
            Assert.True(Part("Days/Day1/Tick").activeSelf);
            // The claim date becomes today, which blocks a second claim until tomorrow.
            Assert.Equal(Today(), PlayerPrefs.GetString(ClaimDateKey));
            Assert.Single(TestGame.Events("FirstTimeFlow_4_DailyBonus_Collected"));
            EngineHost.Run(2f);
            // The popup closes by itself after the claim.
            Assert.Null(GameObject.Find("DailyBonusPopup"));

            int coins = Coins;
            OpenPopup();
            Assert.Equal(GameLocalization.Get("txt_dailybonus_cometomorrow"), Part("HelpTextPanel/HelpText").GetComponent<Text>().text);
            EngineHost.Click("GiftItem2");
            // A box clicked after today's claim pays nothing.
            Assert.Equal(coins, Coins);
            Assert.True(Part("Days/Day2/WillShow").activeSelf);

            // Moving the claim date back a day while the popup is open makes it refresh on the
            // next run: day 1 shows complete and day 2 becomes active.
            PlayerPrefs.SetString(ClaimDateKey, Today(1));
            EngineHost.Run(0.2f);
            Assert.True(Part("Days/Day1/Complete").activeSelf);
            Assert.True(Part("Days/Day2/Active").activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ASkippedVideoMayBeRetriedAndAWatchedOneOpensTheBoxesForAnotherPick()
        {
            TestGame.Start();
            TestGame.Gld.SceneUnit.SetAllFirstFlowStateCompleted();
            OpenPopup();
            EngineHost.Click("GiftItem1");
            EngineHost.Run(1f);
            // With no video ready after the pick, the second-pick button stays hidden and Done is
            // offered.
            Assert.False(Part("MoreAward").activeSelf);
            Assert.True(Part("HaveDone").activeSelf);

            TabTale.RewardedAds.MakeVideoReadyForTest(false);
            EngineHost.Run(1f);
            // After the video hook is set with false, the button appears and its click is logged
            // once.
            Assert.True(EngineHost.Click("MoreAward"));
            Assert.Single(TestGame.Events("Open_Another_For_Free_Clicked"));
            TabTale.RewardedAds.MakeVideoReadyForTest();
            // With a video ready, a second click is logged again and opens the boxes for another
            // pick.
            Assert.True(EngineHost.Click("MoreAward"));
            Assert.Equal(2, TestGame.Events("Open_Another_For_Free_Clicked").Length);
            Assert.True(EngineHost.Click("GiftItem2"));
            Assert.Contains(EngineHost.Log, line => line.StartsWith("GiftItem2 opened"));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ABuyerOfNoAdsIsNotOfferedAVideo()
        {
            TestGame.Start();
            TestGame.Gld.SceneUnit.SetAllFirstFlowStateCompleted();
            // The NoAds purchase alone hides the video offer, even with a video ready, and the
            // help text says to come back tomorrow.
            TabTale.Store.MarkBoughtForTest("NoAds");
            OpenPopup();
            EngineHost.Click("GiftItem1");
            TabTale.RewardedAds.MakeVideoReadyForTest();
            EngineHost.Run(1f);
            Assert.False(Part("MoreAward").activeSelf);
            Assert.Equal(GameLocalization.Get("txt_dailybonus_cometomorrow"), Part("HelpTextPanel/HelpText").GetComponent<Text>().text);
        }

        [Fact]
        public void TheMapsGoldReadoutShowsTheCoinsAsTheyLandAndTheSavedTotal()
        {
            TestGame.Start();
            // An age is recorded so the start gets past the age gate, and the long run lets the
            // map open with the popup already shown.
            TallenorRoot.GetInstance<GameRecordStateModel>().SetData("GameAgeGateAgeKey", 20);
            EngineHost.Run(5.5f);
            Text gold = GameObject.Find("MapCanvas/GoldBar/GoldText").GetComponent<Text>();
            Assert.Equal("0", gold.text);

            EngineHost.Click("GiftItem1");
            EngineHost.Run(0.3f);
            // The readout lags the credit: still 0 after 0.3 seconds, the full total by 1.5
            // seconds.
            Assert.Equal("0", gold.text);
            EngineHost.Run(1.2f);
            Assert.Equal(Coins.ToString(), gold.text);

            int coins = Coins;
            TestGame.Restart();
            // After a restart the readout shows the saved total at once.
            Assert.Equal(coins.ToString(), GameObject.Find("MapCanvas/GoldBar/GoldText").GetComponent<Text>().text);
        }

        [Fact]
        public void OpenAllOnDayFiveGrantsEveryBoxAsOneClaim()
        {
            StartOnDayFive();
            GameRecordStateModel records = TallenorRoot.GetInstance<GameRecordStateModel>();
            // Six gift days are recorded; this claim makes seven and completes the achievement.
            records.SetData("GameCenterDailyGiftDays", 6);
            records.SetData("GameAgeGateAgeKey", 20);
            TallenorGcGpgsService.Instance.AuthenticateGcGpgs();
            OpenPopup();

            Assert.True(EngineHost.Click("OpenAllItem"));
            // OpenAllItem claims every box in one go; seven seconds covers every opening and the
            // popup closing.
            EngineHost.Run(7f);

            Assert.Null(GameObject.Find("DailyBonusPopup"));
            // Only one day is counted: the claimed day moves from 4 to 5.
            Assert.Equal(5, PlayerPrefs.GetInt(ClaimDayKey));
            Assert.Equal(Today(), PlayerPrefs.GetString(ClaimDateKey));
            Assert.Equal(7, records.GetInt("GameCenterDailyGiftDays"));
            Assert.Contains("[Social] ReportProgress achievement.daily_gift_7 100", EngineHost.Log);
            // The six coin rewards (20 + 30 + 50 + 80 + 100 + 150) and the 7-day achievement's 100.
            Assert.Equal(530, Coins);
            List<string> dresses = TestGame.Gld.GLDStateModel.NewRewardDressItems;
            // Two of the rewards are dress items, each marked owned and listed as new.
            Assert.Equal(2, dresses.Count);
            Assert.All(dresses, id => Assert.True(TallenorRoot.GetInstance<TallenorDressStateModel>().IsItemPurchased(id)));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void AGiftNeverBringsAnItemThatOnlyTheStoreSells()
        {
            StartOnDayFive();
            // Every item that coins or a video unlock is the player's, so the store's are all that a gift could draw.
            TallenorDressStateModel dressState = TallenorRoot.GetInstance<TallenorDressStateModel>();
            List<TallenorRoleDressItemHolder> items = TallenorRoot.GetInstance<TallenorRoleControl>().CurRole.Dress.DressHolder.sceneHolders.SelectMany(scene => scene.items.Values.SelectMany(list => list)).ToList();
            // Every item that isn't sold through the store is marked owned first.
            items.Where(item => item.lockType != TallenorLockType.IAP).ToList().ForEach(item => dressState.SetItemPurchased(item.id));
            OpenPopup();

            EngineHost.Click("OpenAllItem");
            EngineHost.Run(7f);

            Assert.Empty(TestGame.Gld.GLDStateModel.NewRewardDressItems);
            // The claim then gives no dress item at all, and every store item stays unowned.
            Assert.All(items.Where(item => item.lockType == TallenorLockType.IAP), item => Assert.False(dressState.IsItemPurchased(item.id)));
        }

        [Fact]
        public void DoneRevealsTheOtherBoxesAndCloseBeforeAPickClosesAtOnce()
        {
            TestGame.Start();
            TestGame.Gld.SceneUnit.SetAllFirstFlowStateCompleted();
            OpenPopup();
            Assert.True(EngineHost.Click("CloseButton"));
            EngineHost.Run(0.5f);
            Assert.Null(GameObject.Find("DailyBonusPopup"));
            // Closing before any pick shuts the popup at once and records no claim date.
            Assert.False(PlayerPrefs.HasKey(ClaimDateKey));

            OpenPopup();
            EngineHost.Click("GiftItem3");
            EngineHost.Run(1f);
            int coins = Coins;
            Assert.True(EngineHost.Click("HaveDone"));
            // Done after a pick reveals the other boxes and then closes; 3.5 seconds covers both.
            EngineHost.Run(3.5f);

            // Seven boxes log what they show.
            Assert.Equal(7, EngineHost.Log.Count(line => line.StartsWith("GiftItem") && line.Contains(" shows: ")));
            Assert.Null(GameObject.Find("DailyBonusPopup"));
            // Revealing the other boxes pays nothing more.
            Assert.Equal(coins, Coins);
            Assert.Empty(EngineHost.Exceptions);
        }

        /// <summary>
        /// Rows: a claim today keeps day 4 with nothing to take; yesterday's claim moves on to the
        /// next day; a claim two days ago restarts at day 1; yesterday's day 7 wraps round to day
        /// 1.
        /// </summary>
        [Theory]
        [InlineData(0, 3, 4, false)]
        [InlineData(1, 3, 4, true)]
        [InlineData(2, 3, 1, true)]
        [InlineData(1, 7, 1, true)]
        public void TheDayOfferedFollowsTheLastClaim(int daysAgo, int lastDay, int offered, bool available)
        {
            TestGame.Start();
            PlayerPrefs.SetString(ClaimDateKey, Today(daysAgo));
            PlayerPrefs.SetInt(ClaimDayKey, lastDay);

            // CheckProgress recomputes the offered day from the two keys, so it must run after
            // they are written.
            DailyBonusData.Instance.CheckProgress();

            Assert.Equal(offered, DailyBonusData.Instance.CurDailyProgress);
            Assert.Equal(available, DailyBonusData.Instance.DailyGiftAvailable);
        }
    }
}
