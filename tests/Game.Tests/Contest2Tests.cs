/*
 * Drives the contest scene frame by frame through EngineHost. StartMiniGame seeds Unity's random
 * and enters a stage's mini-game. PlayItems taps rising items at set points of their rise and
 * reads each rating back from the log, and VoteLeft clicks through vote rounds while reading the
 * shown percentages. PlayToResult chains these helpers up to the result screen. The tests check
 * ratings and coins, the catwalk's misses, vote pay and hearts, fan stars, podium cards and
 * ranking, the contest's end and next category, and the ranking arithmetic, all through live scene
 * objects, log lines and the state models handed out by TestGame and TallenorRoot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    public class Contest2Tests
    {
        /// <summary>
        /// Items are prefab clones, so they are found by the clone name; at any moment the find
        /// gives one of them.
        /// </summary>
        private const string Item = "ContestCaptureItem(Clone)";

        private static ContestData Contest
        {
            get { return TallenorRoot.GetInstance<ContestData>(); }
        }

        private static GameGLDStateModel State
        {
            get { return TestGame.Gld.GLDStateModel; }
        }

        // The stage's mini-game, begun as the contest begins it (the random picks from the seed on): the stage, OK, the
        // Glam pack, the how-to-play closed.
        private static void StartMiniGame(string stage, int seed = 1)
        {
            TestGame.Start();
            // The seed is set before the scene is entered, so every random pick of stage, rivals
            // and items repeats for the same seed.
            UnityEngine.Random.InitState(seed);
            TallenorMainController.EnterScene(TallenorSceneID.Contest);
            EngineHost.Run(0.2f);
            ContestTests.ChooseAndGetReady(stage);
            EngineHost.Click("Glam");
            EngineHost.Run(0.2f);
            EngineHost.Click("CloseButton");
        }

        // Runs the mini-game for the seconds, tapping each new item the given seconds into its rise (in turn; a quarter
        // more for a photo, which rises slower); gives each tap's time and its rating ("" for a bad item).
        private static List<KeyValuePair<float, string>> PlayItems(float seconds, params float[] tapTimes)
        {
            // due is a three-state marker: float.MaxValue means no tap is pending, -1 means a new
            // item was seen and waits 0.05 s before its sprite is read, and a positive value is
            // the time to tap.
            List<KeyValuePair<float, string>> taps = new List<KeyValuePair<float, string>>();
            GameObject last = null;
            float spawn = 0f;
            float due = float.MaxValue;
            for (float end = Time.time + seconds; Time.time < end;)
            {
                EngineHost.Step();
                GameObject item = EngineHost.FindObject(Item);
                // An item counts as new only when it is a different object from the last one
                // tapped. With no tap times nothing is ever noticed, so PlayItems(26f) just runs
                // the mini-game untouched.
                if (item != null && item != last && tapTimes.Length > 0)
                {
                    last = item;
                    spawn = Time.time;
                    due = -1f;
                }
                if (due < 0f && Time.time > spawn + 0.05f)
                {
                    // Tap times cycle by the number of taps so far; for example, an item spawned
                    // at 3.0 s with a 0.9 tap time is tapped at 3.9 s, or at 3.0 + 0.9 × 1.25 =
                    // 4.125 s if it shows the photo sprite.
                    due = spawn + tapTimes[taps.Count % tapTimes.Length] * (item.GetComponent<Image>().sprite.name == "m_PhotoImage" ? 1.25f : 1f);
                }
                // The 1e-4 margin lets a frame whose time lands a hair under the due time still
                // tap.
                if (due > 0f && Time.time >= due - 1e-4f)
                {
                    int logged = EngineHost.Log.Count;
                    EngineHost.Click(Item);
                    // Only lines logged by this click are searched; "Contest: Perfect" loses its
                    // 9-character prefix and becomes "Perfect", and a click that logs only a Miss,
                    // or nothing, records "".
                    string rating = EngineHost.Log.Skip(logged).FirstOrDefault(line => line.StartsWith("Contest: ") && line != "Contest: Miss");
                    taps.Add(new KeyValuePair<float, string>(tapTimes[taps.Count % tapTimes.Length], rating == null ? "" : rating.Substring(9)));
                    due = float.MaxValue;
                }
            }
            return taps;
        }

        private static void WaitFor(Func<bool> condition)
        {
            // Gives up after 3000 frames without failing, so the asserts that follow are what
            // report a condition never met.
            for (int frame = 0; frame < 3000 && !condition(); frame++)
            {
                EngineHost.Step();
            }
        }

        private static bool Active(string name)
        {
            // False both when no object of that name exists and when it or a parent is inactive.
            GameObject go = EngineHost.FindObject(name);
            return go != null && go.activeInHierarchy;
        }

        private static string Text(string name)
        {
            return EngineHost.FindObject(name).GetComponent<Text>().text;
        }

        // Votes left in the rounds, each once its buttons are up; gives the shown scores, left and right.
        private static List<int[]> VoteLeft(int rounds)
        {
            List<int[]> scores = new List<int[]>();
            for (int round = 0; round < rounds; round++)
            {
                WaitFor(() => Active("btnVoteLeft"));
                // The half second after the buttons appear lets the round's animation settle
                // before the click. The labels are read as percentages, so "62%" becomes 62.
                EngineHost.Run(0.5f);
                EngineHost.Click("btnVoteLeft");
                scores.Add(new[] { int.Parse(Text("LeftValue").TrimEnd('%')), int.Parse(Text("RightValue").TrimEnd('%')) });
            }
            return scores;
        }

        // The photo shoot played with every item tapped near its peak, one vote, the vote left early: the result shown.
        private static void PlayToResult(int seed = 1)
        {
            StartMiniGame("Free", seed);
            // Every item is tapped at 0.9 of its rise, the point rated Perfect, and only one round
            // is voted before btnVoteAside leaves the vote early.
            PlayItems(26f, 0.9f);
            VoteLeft(1);
            EngineHost.Run(1f);
            EngineHost.Click("btnVoteAside");
            WaitFor(() => Contest.currentStep == ContestStep.Result && Active("btnResultNext"));
            // The eight seconds let the podium cards finish dropping and counting up before the
            // tests read them.
            EngineHost.Run(8f);
        }

        private static GameObject ResultCard(int rank, out int score, out string name)
        {
            // The last "Contest: place ..." line is split on ", ": entry 0 is the place part, and
            // entry rank + 1 is "key score" for that card, so the key is localised through
            // txt_contest_ and the score parsed as an int.
            string[] result = EngineHost.Log.Last(line => line.StartsWith("Contest: place ")).Split(new[] { ", " }, StringSplitOptions.None)[rank + 1].Split(' ');
            score = int.Parse(result[1]);
            name = GameLocalization.Get("txt_contest_" + result[0]);
            // Ranks 0, 1 and 2 are shown on the cards named First, Second and Third.
            return EngineHost.FindObject(new[] { "First", "Second", "Third" }[rank]);
        }

        [Fact]
        public void ThePhotoShootRatesTapsNearThePeakPerfectPaysThemAndIsWonThenGoesToTheVote()
        {
            StartMiniGame("Free");
            List<KeyValuePair<float, string>> taps = PlayItems(26f, 0.9f);
            int perfect = taps.Count(tap => tap.Value == "Perfect");
            Assert.True(perfect >= 5);
            Assert.All(taps, tap => Assert.Contains(tap.Value, new[] { "Perfect", "" }));
            // Each Perfect pays 5, and since no tap here is rated other than Perfect or bad, the
            // currency is exactly 5 per Perfect.
            Assert.Equal(5 * perfect, State.MainRoleCurrency);
            Assert.DoesNotContain("Contest: Miss", EngineHost.Log);
            Assert.True(State.ContestPlaceChanceStateDic["WinMiniGame"]);
            Assert.Equal(ContestStep.Vote, Contest.currentStep);
            Assert.NotNull(EngineHost.FindObject("ContestVote(Clone)"));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheCatwalkCountsUntappedItemsAsMissesUntilItsFinishThenGoesToTheVote()
        {
            StartMiniGame("NormalOne");
            // After 10 untouched seconds, the role and the camera rig have both walked to z = -6;
            // 14 more reach the finish, where the untapped items are logged as misses.
            EngineHost.Run(10f);
            Assert.Equal(-6f, TallenorRoot.GetInstance<TallenorRoleControl>().CurRole.transform.position.z, 0);
            Assert.Equal(-6f, EngineHost.FindObject("CameraRig").transform.position.z, 0);
            EngineHost.Run(14f);
            Assert.Contains("Contest: Miss", EngineHost.Log);
            Assert.Equal(0, State.MainRoleCurrency);
            Assert.False(State.ContestPlaceChanceStateDic.ContainsKey("WinMiniGame"));
            Assert.Equal(ContestStep.Vote, Contest.currentStep);
            Assert.True(Vector3.Distance(new Vector3(-0.01f, 1.44f, 3.36f), Camera.main.transform.localPosition) < 0.01f);
        }

        [Fact]
        public void TheVotePaysEachWonRoundFillsItsHeartShowsScoresOfAHundredAndGoesToTheResult()
        {
            StartMiniGame("Free");
            PlayItems(26f);
            List<int[]> scores = VoteLeft(5);
            // The fifth vote's rivals play it out before they walk off (the vote's end sends them off no second time).
            EngineHost.Step();
            Assert.All(new[] { "Tallenor_Left", "Tallenor_Right" }, name => Assert.NotSame(ContestAnimationData.CA_Walk, EngineHost.FindObject(name).GetComponent<TallenorRoleEntity>().Animation.CurrAnimData));
            // The two shown scores of every round share 100, and each round won by the left pays
            // 10 coins, logged once per win.
            Assert.All(scores, score => Assert.Equal(100, score[0] + score[1]));
            int wins = scores.Count(score => score[0] > score[1]);
            Assert.InRange(wins, 2, 4);
            Assert.Equal(wins, EngineHost.Log.Count(line => line.StartsWith("Coins +10 (Contest_Voting)")));
            EngineHost.Run(1.1f);
            // The 1.1 seconds let the hearts update, after which exactly one heart per win shows
            // the full sprite.
            Assert.Equal(wins, Enumerable.Range(1, 5).Count(heart => EngineHost.FindObject("Heart" + heart).GetComponent<Image>().sprite.name == "m_SpriteHeartFull"));
            WaitFor(() => Contest.currentStep == ContestStep.Result);
            Assert.Equal(10 * wins, State.MainRoleCurrency);
            Assert.Equal((10 * wins).ToString(), Text("GoldText"));
        }

        [Fact]
        public void FanStarsDropTheTotalSplitOneRequestAtATimeAndADragCollectsThemAll()
        {
            StartMiniGame("Free");
            PlayItems(26f);
            WaitFor(() => Active("btnVoteLeft"));
            List<int> values = new List<int>();
            List<int> ignored = new List<int>();
            // The first request splits a total of 10 over 3 stars as 3, 3 and 4. The second
            // request, sent while the first is still on screen, drops nothing and reports nothing.
            TallenorRoot.GetInstance<FansCreateAddStarSignal>().Dispatch(3, 10, values.Add);
            TallenorRoot.GetInstance<FansCreateAddStarSignal>().Dispatch(2, 7, ignored.Add);
            EngineHost.Run(1.5f);
            Assert.Equal(3, EngineHost.FindObject("TempGold").transform.childCount);
            // A horizontal drag across the screen at y 229 passes over all three stars, which
            // reports each value and empties TempGold.
            EngineHost.Drag(new Vector2(283, 229), new Vector2(1083, 229));
            EngineHost.Run(1f);
            Assert.Equal(new[] { 3, 3, 4 }, values.OrderBy(value => value));
            Assert.Empty(ignored);
            Assert.Equal(0, EngineHost.FindObject("TempGold").transform.childCount);
        }

        [Fact]
        public void TheResultDropsThePodiumCardsCountingUpToTheirScoresAndItsRankButtonShowsTheRankingAndWhichWayItMoved()
        {
            PlayToResult();
            for (int rank = 0; rank < 3; rank++)
            {
                GameObject card = ResultCard(rank, out int score, out string name);
                // After the drop each card rests at a local y of 100, and its counted-up score
                // text equals the score in the log.
                Assert.Equal(100f, card.transform.localPosition.y, 1);
                Assert.Equal(score.ToString(), card.transform.Find(card.name + "Content/" + card.name + "Score").GetComponent<Text>().text);
                Assert.Equal(name, card.transform.Find(card.name + "Name").GetComponent<Text>().text);
                Assert.Equal("Sprite " + rank, card.transform.Find(card.name + "Rank").GetComponent<Image>().sprite.name);
            }
            ResultCard(0, out int first, out string firstName);
            ResultCard(1, out int second, out string secondName);
            Assert.True(first >= second);

            GameGLDMainRoleProfile profile = TestGame.Gld.RoleProfileUnit.MainRoleProfile;
            Assert.Equal(profile.Ranking + "/340", Text("RankText"));
            // After the contest, the rank icon shows "up" for a positive ranking change and "same"
            // otherwise; setting change -1 by hand and refreshing gives "down".
            Assert.Equal(profile.RankingChange > 0 ? "up" : "same", EngineHost.FindObject("RankIcon").GetComponent<Image>().sprite.name);

            profile.Ranking = 12;
            profile.RankingChange = -1;
            EngineHost.FindObject("RankButton").GetComponent<ContestResultRankButton>().OnUpdateRank();
            Assert.Equal("12/340", Text("RankText"));
            Assert.Equal("down", EngineHost.FindObject("RankIcon").GetComponent<Image>().sprite.name);
        }

        [Fact]
        public void TheResultsNextEndsTheContestCountedAndTheNextRollTakesTheNextCategory()
        {
            // Seed 2 is used because it places the main role first (asserted below), which pays
            // the logged 110 coins of reward once.
            PlayToResult(2);
            Assert.Single(EngineHost.Log, line => line.StartsWith("Coins +110 (Contest_Reward)"));
            // Dressup is marked complete first so that the checks below show Next clearing the
            // styling progress.
            TestGame.Gld.SceneUnit.SetStylingSceneCompleted(GameGLDStylingSceneType.Dressup);
            EngineHost.Click("btnResultNext");
            EngineHost.Run(3f);
            // The office's next client waits, and the styling areas start over: nothing done, no styling bonus.
            Assert.True(TestGame.Gld.ClientUnit.IsNewClient);
            Assert.False(TestGame.Gld.SceneUnit.HasCompletedStylingScene);
            Assert.Empty(TestGame.Gld.StateUnit.GetChangedStylingStateTypes());
            Assert.Equal(TallenorSceneID.Map, TallenorRoot.GetInstance<GameGlobalData>().CurSceneID);
            Assert.Contains("[Audio] Fireworks", EngineHost.Log);
            Assert.Equal(1, TestGame.Gld.MiniGameUnit.GetMiniGameFinishCount(GameGLDMiniGameType.Contest));
            Assert.StartsWith("Contest: place 1, MainRole", EngineHost.Log.Last(line => line.StartsWith("Contest: place")));
            Assert.Empty(EngineHost.Exceptions);
            // The place-chance flags from this contest, such as WinMiniGame, are all cleared at
            // its end.
            Assert.Empty(State.ContestPlaceChanceStateDic);

            TallenorMainController.EnterScene(TallenorSceneID.Contest);
            EngineHost.Run(0.2f);
            // The next entry to the contest rolls the Catwalk category, and every offered theme is
            // a catwalk theme.
            Assert.Equal(GameGLDContestCategoryType.Catwalk, Contest.contestSaveData.CategoryType);
            Assert.All(Contest.contestSaveData.CurrentThemeDict.Values, id => Assert.Equal(ContestThemeModelType.Catwalk, Contest.GetThemeInfoById(id).ModelType));
        }

        [Fact]
        public void ATapRatesPerfectWithin100BelowThePeakCoolWithin200ElseGoodAndATappedItemStaysTillItGoes()
        {
            StartMiniGame("Free", 7);
            EngineHost.Run(2.3f);
            Transform first = EngineHost.FindObject(Item).transform;
            // The item is clicked just as it appears, too early, which plays the Contest_Miss
            // sound; it then holds its height for 0.9 s and is destroyed within the next 0.4 s.
            EngineHost.Click(Item);
            Assert.Contains("[Audio] Contest_Miss", EngineHost.Log);
            float y = first.localPosition.y;
            EngineHost.Run(0.9f);
            Assert.Equal(y, first.localPosition.y);
            EngineHost.Run(0.4f);
            Assert.True(first == null);

            Dictionary<float, string> ratings = new Dictionary<float, string> { { 0.1f, "Good" }, { 0.5f, "Cool" }, { 0.9f, "Perfect" } };
            // Tap times of 0.1, 0.5 and 0.9 of the rise cycle in turn. Each rated tap must carry
            // the rating of its time, and all three ratings must show up at least once.
            List<KeyValuePair<float, string>> taps = PlayItems(26f, ratings.Keys.ToArray());
            Assert.All(taps.Where(tap => tap.Value != ""), tap => Assert.Equal(ratings[tap.Key], tap.Value));
            Assert.Equal(ratings.Values.OrderBy(rating => rating), taps.Select(tap => tap.Value).Where(rating => rating != "").Distinct().OrderBy(rating => rating));
        }

        [Fact]
        public void AMiniGameIsWonOnlyWithMoreThanSixtyPercentOfItsGoodItemsHit()
        {
            ContestTests.EnterContest();
            foreach (int misses in new[] { 2, 1 })
            {
                // The catwalk view is instantiated straight under MiniGame, so the effects and the
                // finish signal can be sent by hand without playing.
                GameObject view = TallenorLoad.Instantiate("UIPrefabs/ContestCatwalkMiniGame", EngineHost.FindObject("MiniGame").transform);
                EngineHost.Step();
                for (int item = 0; item < 3 + misses; item++)
                {
                    // Three Perfects with 2 misses hit 3 of 5 = 60%, which does not win; with 1
                    // miss they hit 3 of 4 = 75%, which wins.
                    Contest.signalMiniGameEffect.Dispatch(item < 3 ? ContestMiniGameEffectType.Perfect : ContestMiniGameEffectType.Miss);
                }
                Contest.signalCatwalkMiniGameFinish.Dispatch();
                Assert.Equal(misses == 1, State.ContestPlaceChanceStateDic.ContainsKey("WinMiniGame"));
                // The view is destroyed and a frame stepped so that the next round starts with a
                // new view and its own counts.
                UnityEngine.Object.Destroy(view);
                EngineHost.Step();
            }
        }

        [Fact]
        public void TheVoteIsWonTwoThreeOrFourTimesOfFive()
        {
            // Seed 1 is checked by TheVotePays...
            for (int seed = 2; seed <= 6; seed++)
            {
                StartMiniGame("Free", seed);
                PlayItems(26f);
                Assert.InRange(VoteLeft(5).Count(score => score[0] > score[1]), 2, 4);
            }
        }

        [Fact]
        public void ARankingMovesTwentyUpForAFirstPlaceThreeDownForAThirdWithinAllPlayers()
        {
            TestGame.Start();
            GameGLDRoleProfileUnit profiles = TestGame.Gld.RoleProfileUnit;
            Assert.Equal(340, profiles.MainRoleProfile.Ranking);
            // Place indices are zero-based. A third place at 340, the bottom, stays at 340 with
            // change 0, and a first place moves 340 to 320 with change 20.
            profiles.UpdateRanking(2);
            Assert.Equal(new[] { 340, 0 }, new[] { profiles.MainRoleProfile.Ranking, profiles.MainRoleProfile.RankingChange });
            profiles.UpdateRanking(0);
            Assert.Equal(new[] { 320, 20 }, new[] { profiles.MainRoleProfile.Ranking, profiles.MainRoleProfile.RankingChange });
            profiles.MainRoleProfile.Ranking = 12;
            // From 12, a first place stops at rank 1 (change 11), and a third place from 1 moves
            // to 4 (change -3).
            profiles.UpdateRanking(0);
            Assert.Equal(new[] { 1, 11 }, new[] { profiles.MainRoleProfile.Ranking, profiles.MainRoleProfile.RankingChange });
            profiles.UpdateRanking(2);
            Assert.Equal(new[] { 4, -3 }, new[] { profiles.MainRoleProfile.Ranking, profiles.MainRoleProfile.RankingChange });
        }
    }
}
