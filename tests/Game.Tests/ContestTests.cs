/*
 * Drives the contest scene through its public entry points and checks both the state objects it
 * keeps and the objects it puts on screen. Most tests start a game, enter the contest scene and
 * then advance the engine clock with EngineHost.Run, so that popups and animations finish before
 * anything is asserted. EnterContest and ChooseAndGetReady wrap that sequence. State is read back
 * through the ContestData instance behind the Contest property. Several tests end by checking that
 * EngineHost recorded no exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    public class ContestTests
    {
        /// <summary>
        /// Looked up on every read rather than kept in a field, so any read after TestGame.Restart
        /// goes through the root again.
        /// </summary>
        private static ContestData Contest
        {
            get { return TallenorRoot.GetInstance<ContestData>(); }
        }

        private static TallenorRoleEntity Role(string name)
        {
            // Used with the object names the contest scene gives its roles, such as the left rival
            // and the stylist.
            return EngineHost.FindObject(name).GetComponent<TallenorRoleEntity>();
        }

        // The started game in the contest, its stage cards shown.
        internal static void EnterContest()
        {
            TestGame.Start();
            TallenorMainController.EnterScene(TallenorSceneID.Contest);
            // The short run lets the scene's setup and the stage cards finish before callers click
            // anything.
            EngineHost.Run(0.2f);
        }

        // A stage card chosen, and the get-ready popup closed with OK.
        internal static void ChooseAndGetReady(string card)
        {
            EngineHost.Click(card);
            // Each click is followed by a run so the next popup exists before its button is
            // clicked.
            EngineHost.Run(0.2f);
            EngineHost.Click("btnOK");
            EngineHost.Run(0.2f);
        }

        [Fact]
        public void EnteringRollsFourStageThemesSavedAndKeptOnTheNextEntry()
        {
            EnterContest();
            // Copied so the check after re-entry doesn't compare the save's dictionary with
            // itself.
            Dictionary<string, ContestThemeId> stages = new Dictionary<string, ContestThemeId>(Contest.contestSaveData.CurrentThemeDict);
            // Key order is checked as well, since Assert.Equal compares the two sequences item by
            // item.
            Assert.Equal(new[] { "Free", "NormalOne", "NormalTwo", "Vip" }, stages.Keys);
            Assert.Equal(ContestThemeId.FreeStyle, stages["Free"]);
            // Four distinct values mean no theme was rolled for two stages.
            Assert.Equal(4, stages.Values.Distinct().Count());
            Assert.Equal("Free Style", EngineHost.FindObject("Free").transform.Find("Name").GetComponent<Text>().text);
            // The save is stored as the JSON of the whole save object under this record key, so
            // the stored string must match a fresh serialization exactly.
            Assert.Equal(JsonMapper.ToJson(Contest.contestSaveData), TallenorRoot.GetInstance<GameRecordStateModel>().GetString("KEY_CONTEST_STAGE_SAVE_INFO"));

            // After a restart the contest must load the saved themes instead of rolling new ones.
            TestGame.Restart();
            TallenorMainController.EnterScene(TallenorSceneID.Contest);
            EngineHost.Run(0.2f);
            Assert.Equal(stages, Contest.contestSaveData.CurrentThemeDict);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheRollTakesTheCategorysModelTypesNoThemeTwiceAndKeepsASameCategory()
        {
            TestGame.Start();
            ContestData contest = Contest;
            // A fixed seed makes the rolls repeatable, so the model types expected below hold for
            // this seed.
            UnityEngine.Random.InitState(7);
            ContestSaveData save = new ContestSaveData();

            // Under the Free category the Free stage gets FreeStyle, and the other three stages
            // get the model types asserted next.
            save.ChangeAllThemes(GameGLDContestCategoryType.Free);
            Assert.Equal(ContestThemeId.FreeStyle, save.GetThemeIdByGldType(GameGLDContestType.Free));
            Assert.Equal(ContestThemeModelType.Catwalk, contest.GetThemeInfoById(save.GetThemeIdByGldType(GameGLDContestType.NormalOne)).ModelType);
            Assert.Equal(ContestThemeModelType.Capture, contest.GetThemeInfoById(save.GetThemeIdByGldType(GameGLDContestType.NormalTwo)).ModelType);
            Assert.Equal(ContestThemeModelType.Catwalk, contest.GetThemeInfoById(save.GetThemeIdByGldType(GameGLDContestType.Vip)).ModelType);
            Assert.Equal(4, contest.GetThemeIdsByModelType(ContestThemeModelType.Capture).Count);

            save.ClearThemeDict();
            // Clearing leaves no entries, so a lookup throws rather than returning a default.
            Assert.Throws<KeyNotFoundException>(() => save.GetThemeIdByGldType(GameGLDContestType.Free));
            save.ChangeAllThemes(GameGLDContestCategoryType.Catwalk);
            Dictionary<string, ContestThemeId> catwalk = new Dictionary<string, ContestThemeId>(save.CurrentThemeDict);
            // Both sides are sorted so the check ignores which stage got which theme: under
            // Catwalk all four stages, Free included, take exactly the Catwalk themes.
            Assert.Equal(contest.GetThemeIdsByModelType(ContestThemeModelType.Catwalk).OrderBy(id => id), catwalk.Values.OrderBy(id => id));
            // Rolling the same category again over a filled dictionary leaves every stage's theme
            // unchanged.
            save.ChangeAllThemes(GameGLDContestCategoryType.Catwalk);
            Assert.Equal(catwalk, save.CurrentThemeDict);

            save.ClearThemeDict();
            save.ChangeAllThemes(GameGLDContestCategoryType.Capture);
            // Under Capture the Free stage is again FreeStyle, and the four stages still share no
            // theme.
            Assert.Equal(ContestThemeId.FreeStyle, save.GetThemeIdByGldType(GameGLDContestType.Free));
            Assert.Equal(4, save.CurrentThemeDict.Values.Distinct().Count());
        }

        [Fact]
        public void TheFreeCardGoesOnAndAPlayedStageStaysLockedUntilAVideo()
        {
            EnterContest();
            EngineHost.Click("Free");
            // Choosing a card sets the theme and the Ready step at once; the run that follows is
            // only for the bonus popup to appear.
            Assert.Equal(ContestThemeId.FreeStyle, Contest.CurThemeInfo.themeId);
            Assert.Equal(ContestStep.Ready, Contest.currentStep);
            EngineHost.Run(0.2f);
            Assert.NotNull(EngineHost.FindObject("PanelBonus"));
            EngineHost.Click("btnOK");

            ChooseAndGetReady("NormalOne");
            // Re-entering after NormalOne was played returns to the card screen with that stage
            // locked.
            TallenorMainController.EnterScene(TallenorSceneID.Contest);
            EngineHost.Run(0.2f);
            EngineHost.Click("NormalOne");
            EngineHost.Run(0.2f);
            // No popup means the click on the locked card was refused.
            Assert.Null(EngineHost.FindObject("PanelBonus"));
            GameButtonStateControl lockLabel = EngineHost.FindObject("NormalOneLock").GetComponent<GameButtonStateControl>();
            Assert.False(lockLabel.IsPurchased);
            // Clicking the lock label itself with no video ready opens nothing either.
            EngineHost.Click("NormalOneLock");
            EngineHost.Run(0.2f);
            Assert.Null(EngineHost.FindObject("PanelBonus"));

            // The video's unlock chooses the stage at once.
            TabTale.RewardedAds.MakeVideoReadyForTest();
            EngineHost.Click("NormalOne");
            EngineHost.Run(0.2f);
            Assert.True(lockLabel.IsPurchased);
            Assert.NotNull(EngineHost.FindObject("PanelBonus"));
        }

        [Fact]
        public void TheGetReadyPopupSendsToAStylingSceneAndShowsItsBonusOnTheWayBack()
        {
            EnterContest();
            EngineHost.Click("Free");
            EngineHost.Run(0.2f);
            GameObject dressupRow = EngineHost.FindObject("BonusDU");
            // Before any styling, the dressup row shows its bonus and offers the button that leads
            // to the styling scene.
            Assert.Equal("+10%", dressupRow.transform.Find("Value").GetComponent<Text>().text);
            Assert.True(dressupRow.transform.Find("btnBonusDU").gameObject.activeSelf);
            // A drag to the right turns the shown role; the yaw is compared to one decimal place.
            EngineHost.Drag(new Vector2(683, 400), new Vector2(883, 400));
            Assert.Equal(180f, TallenorRoot.GetInstance<TallenorRoleControl>().CurRole.transform.eulerAngles.y, 1);

            EngineHost.Click("btnBonusDU");
            EngineHost.Run(0.2f);
            // The flag is read while the styling scene is current, so it outlives the contest
            // scene.
            Assert.True(ContestData.InReady);
            Assert.Contains("Dressup", TallenorRoot.GetInstance<GameGlobalData>().CurSceneID.ToString());
            // Takes the first item already owned, so choosing it needs no purchase; the item's
            // parent carries the name that is clicked.
            Transform item = EngineHost.FindObject("Grid").GetComponentsInChildren<GameButtonStateControl>().First(label => label.IsPurchased).transform.parent;
            EngineHost.Click(item.name);
            EngineHost.Click("Back");
            // The longer run covers the transition back to the contest.
            EngineHost.Run(1f);

            Assert.Equal(TallenorSceneID.Contest, TallenorRoot.GetInstance<GameGlobalData>().CurSceneID);
            dressupRow = EngineHost.FindObject("BonusDU");
            // On the way back the row swaps its button for the done mark.
            Assert.False(dressupRow.transform.Find("btnBonusDU").gameObject.activeSelf);
            Assert.True(dressupRow.transform.Find("Ok").gameObject.activeSelf);
            EngineHost.Click("btnOK");
            EngineHost.Run(0.2f);
            // Confirming the popup moves the contest on to the effect pack step.
            Assert.Equal(ContestStep.EffectPack, Contest.currentStep);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ABonusEarnedBeforeTheContestIsMarkedAsThePopupOpens()
        {
            EnterContest();
            // Marks the dressup styling as done before any popup exists, so the popup must read
            // that state as it opens.
            TestGame.Gld.StateUnit.UpdateStylingState(GameGLDStylingStateType.Dressup);
            EngineHost.Click("Free");
            EngineHost.Run(0.2f);
            Assert.True(EngineHost.FindObject("BonusDU").transform.Find("Ok").gameObject.activeSelf);
        }

        [Fact]
        public void GlamIsChosenAndSuperStaysLockedWithoutAVideo()
        {
            EnterContest();
            ChooseAndGetReady("Free");
            EngineHost.Click("Super");
            // No video is ready, so the click on Super leaves no pack chosen.
            Assert.Equal(ContestEffectPackType.None, Contest.CurEffectPack);
            EngineHost.Click("Glam");
            Assert.Equal(ContestEffectPackType.Glam, Contest.CurEffectPack);
            // Choosing Glam moves straight to the capture step, with no engine run in between.
            Assert.Equal(ContestStep.Capture, Contest.currentStep);
        }

        [Fact]
        public void TheRivalsStandByOffStageAndTheirOutfitsAreSavedAndLoadedBack()
        {
            EnterContest();
            TallenorRoleEntity left = Role("Tallenor_Left");
            Assert.False(left.gameObject.activeSelf);
            // The rival and the main role are both inactive while the stage cards are shown.
            Assert.False(Role("MainRole").gameObject.activeSelf);
            Assert.Equal(100f, left.transform.localPosition.x);
            // An inactive rival still has its standby animation set.
            Assert.Equal("standby", left.Animation.CurrAnimData.AnimName);
            Assert.NotNull(left.GetComponent<CapsuleCollider>());
            Assert.Equal(-2.708f, EngineHost.FindObject("CaptureVoteB3").transform.localPosition.x, 3);
            List<string> outfit = left.Dress.GetAllDressIds();
            // The left rival's outfit is kept in the dress state under the contest_left key.
            Assert.Equal(outfit, TallenorRoot.GetInstance<TallenorDressStateModel>().GetRoleDressItems("contest_left"));
            Assert.Single(left.Dress.GetDressItemsByCategory("hair"));

            Contest.RoleControl.ResetDress();
            Contest.RoleControl.LoadDress();
            // A reset followed by a load brings back the same items; order is ignored because only
            // the set has to survive.
            Assert.Equal(outfit.OrderBy(id => id), left.Dress.GetAllDressIds().OrderBy(id => id));
        }

        [Fact]
        public void TheStylistSaysNoWithoutABonusAndPraisesWithOne()
        {
            EnterContest();
            ChooseAndGetReady("Free");
            EngineHost.Run(1.5f);
            // Assert.Same requires the very CA_NO instance to be playing, not an equal copy.
            Assert.Same(AdviceAnimationData.CA_NO, Role("tallenor_advice").Animation.CurrAnimData);
            ContestAdviceContorl.HideAdvice();
            EngineHost.Run(0.5f);
            // HideAdvice removes the stylist object once the half-second run has passed.
            Assert.Null(EngineHost.FindObject("tallenor_advice"));

            // BeginAdvice(true) shows the stylist as it is shown when a bonus has been earned.
            ContestAdviceContorl.BeginAdvice(true);
            EngineHost.Run(1.5f);
            Assert.Same(AdviceAnimationData.CA_YES, Role("tallenor_advice").Animation.CurrAnimData);
        }

        [Fact]
        public void ThePickersGiveTheirSequences()
        {
            TestGame.Start();
            // Fashion is made the current theme before picking, and the capture poses below
            // include a fashion pose.
            Contest.CurThemeInfo = Contest.GetThemeInfoById(ContestThemeId.Fashion);
            UnityEngine.Random.InitState(3);
            // Calls a picker's GetNextAnimData count times and keeps the animation names in order.
            Func<ISceneAnimationData, int, string[]> picks = (picker, count) => Enumerable.Range(0, count).Select(i => picker.GetNextAnimData().AnimName).ToArray();

            Assert.Equal(new[] { "cover_l_standby", "cover_l", "cover_l_standby", "cover_l_standby", "cover_l" }, picks(new CoverPageAnimationData(), 5));
            Assert.Equal(new[] { "standby", "standby" }, picks(new AdviceAnimationData(), 2));
            Assert.Equal(new[] { "standby", "standby" }, picks(new ContestAnimationData(ContestAnimationData.AnimationType.Ready), 2));
            Assert.Equal(new[] { "photo_standby2", "photo_standby2" }, picks(new ContestAnimationData(ContestAnimationData.AnimationType.Npc), 2));

            ContestAnimationData capture = new ContestAnimationData(ContestAnimationData.AnimationType.Capture) { hasDog = true };
            string[] poses = picks(capture, 40);
            // With a dog, capture opens with the standby photo pose, then draws only from the five
            // basic poses and the first fashion pose.
            Assert.Equal("photo_standby2", poses[0]);
            Assert.Contains("fashion_pose01", poses);
            Assert.DoesNotContain("fashion_pose02", poses);
            Assert.All(poses.Skip(1), pose => Assert.Matches("^(basic_pose0[1-5]|fashion_pose01)$", pose));
            capture.isFinish = true;
            // Once finished, capture goes back to the standby photo pose.
            Assert.Equal("photo_standby2", capture.GetNextAnimData().AnimName);

            ContestAnimationData catwalk = new ContestAnimationData(ContestAnimationData.AnimationType.Catwalk) { isRandomBasicPos = true };
            poses = picks(catwalk, 60);
            Assert.Contains(poses, pose => pose.StartsWith("photo_0"));
            // Pairs each pose with the next one; every pair holding a standby means two
            // non-standby poses never come one after the other.
            Assert.All(poses.Zip(poses.Skip(1), (a, b) => a == "standby" || b == "standby"), Assert.True);
            catwalk.isTScene = true;
            // In the T scene the catwalk picker gives only photo poses.
            Assert.All(picks(catwalk, 5), pose => Assert.StartsWith("photo_0", pose));
        }
    }
}
