/*
 * Checks the saved progress kept by the Gld units. Completed styling areas, first-time flow
 * states, heart bonus and place chance states, new reward dresses and special delivery
 * availability are each set through the units and then read back. Most checks call
 * TestGame.Restart on the same save, so they test what was written to disk rather than what is
 * held in memory.
 */
using System;
using Xunit;

namespace Game.Tests
{
    public class ProgressTests
    {
        [Fact]
        public void CompletedStylingAreaOutlivesARestartAndSteersTheNextScene()
        {
            TestGame.Start();
            GameGLDSceneUnit scenes = TestGame.Gld.SceneUnit;

            scenes.SetStylingSceneCompleted(GameGLDStylingSceneType.Nail);
            Assert.True(scenes.IsStylingSceneCompleted(GameGLDStylingSceneType.Nail));
            // With only Nail done, the suggestion is one of the Dressup area's scenes.
            Assert.Contains(scenes.GetSuggestedNextSceneId(GameGLDStylingSceneType.Nail), scenes.GetAllContainedSceneIds(GameGLDStylingSceneType.Dressup));

            TestGame.Restart();
            scenes = TestGame.Gld.SceneUnit;
            Assert.True(scenes.IsStylingSceneCompleted(GameGLDStylingSceneType.Nail));
            scenes.SetStylingSceneCompleted(GameGLDStylingSceneType.Dressup);
            scenes.SetStylingSceneCompleted(GameGLDStylingSceneType.Makeup);
            scenes.SetStylingSceneCompleted(GameGLDStylingSceneType.Hair);
            // With all four areas done, the suggestion is the Contest.
            Assert.Equal(TallenorSceneID.Contest, scenes.GetSuggestedNextSceneId(GameGLDStylingSceneType.Nail));
        }

        [Fact]
        public void AnAlreadyCompletedAreaIsLeftAloneAndNotSavedAgain()
        {
            TestGame.Start();
            GameGLDControl gld = TestGame.Gld;
            gld.SceneUnit.SetStylingSceneCompleted(GameGLDStylingSceneType.Nail);
            gld.StateUnit.ClearAllStylingStateChangeFlags(false);
            // The 5 is set only in memory. If the repeat completion below saved, the restart would
            // read 5, not 0.
            gld.GLDStateModel.MainRoleCurrency = 5;

            gld.SceneUnit.SetStylingSceneCompleted(GameGLDStylingSceneType.Nail);

            // The repeat call raises no Makeup state change flag.
            Assert.False(gld.StateUnit.IsStylingStateChanged(GameGLDStylingStateType.Makeup));
            TestGame.Restart();
            Assert.Equal(0, TestGame.Gld.GLDStateModel.MainRoleCurrency);
        }

        [Fact]
        public void FirstTimeFlowEndsOnceWithItsGifts()
        {
            TestGame.Start();
            GameGLDSceneUnit scenes = TestGame.Gld.SceneUnit;

            scenes.SetFirstFlowStateCompleted(GameGLDFirstFlowState.DailyBonus);
            TestGame.Restart();
            scenes = TestGame.Gld.SceneUnit;
            Assert.True(scenes.IsFirstFlowStateCompleted(GameGLDFirstFlowState.DailyBonus));
            Assert.False(scenes.IsFirstFlowOver);

            scenes.SetAllFirstFlowStateCompleted();
            // Called twice, but the gifts come once: 1000 currency, one running SpecialDelivery
            // timer and one notification registration.
            scenes.SetAllFirstFlowStateCompleted();

            Assert.True(scenes.IsFirstFlowOver);
            Assert.True(TestGame.Gld.globalRecordModel.FirstTimeFlowOver);
            Assert.Equal(1000, TestGame.Gld.GLDStateModel.MainRoleCurrency);
            Assert.True(TestGame.Gld.TimerUnit.GetTimerData(GameGLDTimerID.SpecialDelivery).IsTiming);
            Assert.Equal(1, TabTale.Notifications.Registrations);
        }

        [Fact]
        public void BetweenFlowStatesNeedsTheFirstSetAndTheSecondNot()
        {
            TestGame.Start();
            GameGLDSceneUnit scenes = TestGame.Gld.SceneUnit;

            // False while neither state is set, true once only the first is, and false again after
            // the second.
            Assert.False(scenes.IsBetweenFlowState(GameGLDFirstFlowState.SpecialDelivery, GameGLDFirstFlowState.Contest_SecondTime));
            scenes.SetFirstFlowStateCompleted(GameGLDFirstFlowState.SpecialDelivery);
            Assert.True(scenes.IsBetweenFlowState(GameGLDFirstFlowState.SpecialDelivery, GameGLDFirstFlowState.Contest_SecondTime));
            scenes.SetFirstFlowStateCompleted(GameGLDFirstFlowState.Contest_SecondTime);
            Assert.False(scenes.IsBetweenFlowState(GameGLDFirstFlowState.SpecialDelivery, GameGLDFirstFlowState.Contest_SecondTime));
        }

        [Fact]
        public void HeartBonusStatesCountOnceAndSumTheirRatios()
        {
            TestGame.Start();
            GameGLDStateUnit states = TestGame.Gld.StateUnit;

            states.UpdateStylingState(GameGLDStylingStateType.Makeup);
            states.UpdateStylingState(GameGLDStylingStateType.Makeup);
            // The second Makeup update adds no second event.
            Assert.Single(TestGame.Events("Heart_Bonus_Won {Scene: Makeup}"));
            states.UpdateStylingState(GameGLDStylingStateType.Dressup);
            states.UpdateStylingState(GameGLDStylingStateType.HairStyle);

            TabTale.Pair<int, float> all = states.GetStylingStateTotalBonusData(true);
            Assert.Equal(3, all.First);
            // Three states sum to a ratio of 0.3, checked to three places.
            Assert.Equal(0.3f, all.Second, 3);
            states.ClearStylingStateNewChangeFlag(GameGLDStylingStateType.Makeup);
            TestGame.Restart();
            // With false, the restarted save reports one state and 0.05 after Makeup's new flag
            // was cleared.
            TabTale.Pair<int, float> seen = TestGame.Gld.StateUnit.GetStylingStateTotalBonusData(false);
            Assert.Equal(1, seen.First);
            Assert.Equal(0.05f, seen.Second, 3);
        }

        [Fact]
        public void ContestPlaceChanceTypesCountOnce()
        {
            TestGame.Start();
            GameGLDStateUnit states = TestGame.Gld.StateUnit;

            states.UpdateContestPlaceChanceState(GameGLDContestPlaceChanceType.ChangeStylingItem);
            states.UpdateContestPlaceChanceState(GameGLDContestPlaceChanceType.ChangeStylingItem);
            states.UpdateContestPlaceChanceState(GameGLDContestPlaceChanceType.UsingRV);

            // The repeat ChangeStylingItem adds nothing, so that type and UsingRV together give
            // 0.4.
            Assert.Equal(0.4f, states.GetContestPlaceTotalChance(), 3);
        }

        [Fact]
        public void NewRewardDressMarksTheItemAndItsScenes()
        {
            TestGame.Start();
            TestGame.Gld.StateUnit.AddNewRewardDressItem("dress_01");

            TestGame.Restart();
            GameGLDStateUnit states = TestGame.Gld.StateUnit;
            Assert.True(states.IsNewRewardDressItem("dress_01"));
            // The reward marks the scenes that hold dress_01, Casual and Party here, but not
            // Urban.
            Assert.True(states.IsNewRewardDressScene(TallenorSceneID.DressupCasual));
            Assert.True(states.IsNewRewardDressScene(TallenorSceneID.DressupParty));
            Assert.False(states.IsNewRewardDressScene(TallenorSceneID.DressupUrban));
            states.RemoveNewRewardDressItem("dress_01");
            Assert.False(states.IsNewRewardDressItem("dress_01"));
        }

        [Fact]
        public void SpecialDeliveryNeedsAReachedTimerOrTheFullVersionAfterTheFlow()
        {
            TestGame.Start();
            GameGLDControl gld = TestGame.Gld;
            TabTale.Store.MarkBoughtForTest("FullVersion");
            // The full version alone is not enough before the flow is over.
            Assert.False(gld.SceneUnit.IsSpecialDeliveryAvailable);
            gld.SceneUnit.SetAllFirstFlowStateCompleted();
            Assert.True(gld.SceneUnit.IsSpecialDeliveryAvailable);

            TestGame.Restart();
            gld = TestGame.Gld;
            Assert.False(gld.SceneUnit.IsSpecialDeliveryAvailable);
            // A target one minute in the past counts as reached.
            gld.GLDStateModel.TimerTargets["SpecialDelivery"] = DateTime.Now.AddMinutes(-1).Ticks;
            Assert.True(gld.SceneUnit.IsSpecialDeliveryAvailable);
        }
    }
}
