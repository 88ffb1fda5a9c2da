/*
 * Tests the age gate in front of the game services, with the age starting at 10 and moved by the
 * AgeUp and AgeDown buttons. The cases show an answer of 12 or a skip signing nothing in, and 13
 * or 14 signing in, which the recorded SocialService calls reveal. AnswerAgeGate is the shared
 * path: show the popup, step a frame so it appears, click, then step again so the answer takes
 * effect. A stored age is read again when the map restarts, and game-service calls made after
 * sign-in carry the ids configured for their names.
 */
using TabTale;
using UnityEngine;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    public class AgeGateTests
    {
        /// <summary>
        /// The bound ISocialService is cast to SocialService, whose Calls the asserts compare with
        /// string arrays such as "Init" or "ReportProgress achievement.daily_gift_7 100", one entry
        /// per call in order.
        /// </summary>
        private static SocialService Social
        {
            get { return (SocialService)TallenorRoot.GetInstance<ISocialService>(); }
        }

        private static int OpenPopups
        {
            // Gives 1 while any GameAgeGatePopup exists in the scene and 0 otherwise.
            get { return Object.FindObjectOfType<GameAgeGatePopup>() == null ? 0 : 1; }
        }

        // Opens the age gate, moves the age from 10 by the given steps and presses the given button.
        private static void AnswerAgeGate(int steps, string button)
        {
            TallenorGcGpgsService.Instance.ShowAgeGatePopup();
            EngineHost.Step();
            // The sign of steps picks the button and its size the number of clicks, so 3 gives
            // three AgeUp clicks (age 13) and -2 would give two AgeDown clicks; 0 clicks nothing,
            // as in the Skip case.
            for (int i = 0; i < System.Math.Abs(steps); i++)
            {
                EngineHost.Click(steps > 0 ? "AgeUp" : "AgeDown");
            }
            EngineHost.Click(button);
            EngineHost.Step();
        }

        [Fact]
        public void AgeGateAsksOnceThenSignsIn()
        {
            TestGame.Start();

            // The popup is asked for twice, with a frame between: the second request must open no
            // second popup and log no second impression event.
            TallenorGcGpgsService.Instance.ShowAgeGatePopup();
            EngineHost.Step();
            TallenorGcGpgsService.Instance.ShowAgeGatePopup();
            EngineHost.Step();
            Assert.Equal(1, OpenPopups);
            Assert.Single(TestGame.Events("Age_Gate_Impression"));
            Assert.Single(TestGame.Events("FirstTimeFlow_1_AgeGate_Impressions"));
            // Four AgeUp clicks from 10 give 14, the value asserted as stored after the restart.
            for (int i = 0; i < 4; i++)
            {
                EngineHost.Click("AgeUp");
            }
            EngineHost.Click("Confirm");
            EngineHost.Step();

            Assert.Equal(0, OpenPopups);
            Assert.Equal(new[] { "Init" }, Social.Calls);
            Assert.True(TallenorGcGpgsService.Instance.IsGcGpgsReady);
            // The answer survives the restart; showing the gate again opens nothing and makes no
            // second Init.
            TestGame.Restart();
            TallenorGcGpgsService.Instance.ShowAgeGatePopup();
            EngineHost.Step();
            Assert.Equal(0, OpenPopups);
            Assert.Equal(new[] { "Init" }, Social.Calls);
            Assert.Equal(14, TallenorRoot.GetInstance<GameRecordStateModel>().GetInt("GameAgeGateAgeKey"));
            Assert.Empty(EngineHost.Exceptions);
        }

        /// <summary>
        /// Steps 2, 3 and 4 answer 12, 13 and 14; 13 still logs the "less than or equal 13" event
        /// but signs in, and Skip leaves the age at 10, signs nothing in, yet still counts as an
        /// age selected.
        /// </summary>
        [Theory]
        [InlineData(2, "Confirm", false, "Age_less_than_or_equal_13")]
        [InlineData(3, "Confirm", true, "Age_less_than_or_equal_13")]
        [InlineData(4, "Confirm", true, "Age_more_than_13")]
        [InlineData(0, "Skip", false, "AgeGate_Skipped")]
        public void SignInIsAllowedOver12(int steps, string button, bool signedIn, string loggedEvent)
        {
            TestGame.Start();

            AnswerAgeGate(steps, button);

            Assert.Single(TestGame.Events(loggedEvent));
            Assert.True(TallenorGcGpgsService.Instance.AgeGateAgeSelected);
            Assert.Equal(signedIn, Social.Calls.Contains("Init"));
        }

        [Theory]
        [InlineData(14, true)]
        [InlineData(10, false)]
        public void EachStartOfTheMapSignsAStoredAgeIn(int age, bool signedIn)
        {
            TestGame.Start();
            // The age is written before Restart so that the new start of the map reads it; the 5.1
            // seconds of frames give that start's sign-in time to happen.
            TallenorRoot.GetInstance<GameRecordStateModel>().SetData("GameAgeGateAgeKey", age);
            TestGame.Restart();
            EngineHost.Run(5.1f);

            Assert.Equal(0, OpenPopups);
            Assert.Equal(signedIn, Social.Calls.Contains("Init"));
            // With 6 daily gift days stored, DailyGiftCompleteTimes reports the daily_gift_7
            // achievement at 100, and the report reaches the social service only when signed in.
            TallenorRoot.GetInstance<GameRecordStateModel>().SetData("GameCenterDailyGiftDays", 6);
            int sum;
            GameCenterData.Instance.DailyGiftCompleteTimes(out sum);
            Assert.Equal(signedIn, Social.Calls.Contains("ReportProgress achievement.daily_gift_7 100"));
        }

        [Fact]
        public void GameServicesGetTheConfiguredIds()
        {
            TestGame.Start();
            AnswerAgeGate(4, "Confirm");
            TallenorGcGpgsService service = TallenorGcGpgsService.Instance;

            service.ShowLeaderboard();
            service.ShowAchievements();
            service.SetLeaderboardScoreByName("ContestScore", 120);
            service.SetAchievementProgressByName("DailyGift7");

            // The four calls log two Game_Center events between them, and each social call carries
            // the configured id: ContestScore maps to leaderboard.contest_score, and DailyGift7 to
            // achievement.daily_gift_7 at 100.
            Assert.Equal(2, TestGame.Events("Game_Center").Length);
            Assert.Equal(new[] { "Init", "ShowLeaderboard", "ShowAchievements", "SetPlayerScore leaderboard.contest_score 120", "ReportProgress achievement.daily_gift_7 100" }, Social.Calls);
        }
    }
}
