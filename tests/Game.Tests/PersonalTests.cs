/*
 * Drives the personal stylist scene through simulated clicks, taps, drags and timed runs, then
 * checks dialog boxes, the delivery, the lever, try-ons, like and dislike, props, the client's
 * movement, suit building and idle animations. The helpers build on each other. Enter starts a
 * fresh save in the scene. OpenDelivery must come before Choose or TryOnAndLike, since the panel
 * has no items until the delivery lands. Role, Scene and Items look things up anew on each read,
 * so after a restart or a replaced grid they return what exists now.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using ZenmeNia;

namespace Game.Tests
{
    public class PersonalTests
    {
        // On the screen: the delivery box, and the client's body.
        private static readonly Vector2 Box = new Vector2(683, 238);
        /// <summary>
        /// Both points are screen positions passed to EngineHost.Tap and Drag, with the client 92
        /// pixels below the box on the same x.
        /// </summary>
        private static readonly Vector2 Client = new Vector2(683, 330);

        /// <summary>
        /// Fetched on every read, so after a restart it returns the new save's role rather than one
        /// held from before.
        /// </summary>
        private static TallenorRoleEntity Role
        {
            get { return TallenorRoot.GetInstance<TallenorRoleControl>().CurRole; }
        }

        /// <summary>
        /// Found anew on each read, and null when no GamePersonalSceneManager exists, so use it
        /// only after entering the personal stylist scene.
        /// </summary>
        private static GamePersonalSceneManager Scene
        {
            get { return Object.FindObjectOfType<GamePersonalSceneManager>(); }
        }

        // A new save in the office, the client walked in and the first-time flow's first box shown.
        private static void Enter()
        {
            TestGame.Start();
            TallenorMainController.EnterScene(TallenorSceneID.PersonalStylist);
            // By 3.5 seconds the client has walked in to the origin and the first box is up, as
            // TheClientWalksIn checks.
            EngineHost.Run(3.5f);
        }

        // The dialog's two boxes skipped and the delivery box opened by a tap, then the seconds waited.
        private static void OpenDelivery(float seconds)
        {
            // Each mask click closes one box, and the 0.7 second wait lets the next box appear
            // before the next click.
            EngineHost.Click("SceneMask");
            EngineHost.Run(0.7f);
            EngineHost.Click("SceneMask");
            EngineHost.Run(0.7f);
            EngineHost.Tap(Box);
            // Callers pass 14 seconds so that all twenty items land in the panel, or fewer, as the
            // touch test does with 4, to act while items are still flying.
            EngineHost.Run(seconds);
        }

        // The panel's item buttons, the shown group's active.
        private static List<GamePersonalUIDressItem> Items
        {
            // The true argument includes inactive items, which is how all twenty are counted
            // although only one group of five is active; re-finding Grid each time follows the new
            // grid after the lever.
            get { return GameObject.Find("Grid").GetComponentsInChildren<GamePersonalUIDressItem>(true).ToList(); }
        }

        private static string Category(GamePersonalUIDressItem item)
        {
            // The category id, such as dress, top, bottom or shoes, by which the tests group and
            // count items.
            return item.ItemHolder.LinkedDressItemHolder.ParentHolder.id;
        }

        // The first item of the category clicked, the panel turned to its group.
        private static string Choose(string category)
        {
            // The first match in grid order, so the same panel always yields the same item.
            GamePersonalUIDressItem chosen = Items.First(item => Category(item) == category);
            while (!chosen.gameObject.activeSelf)
            {
                // Moves one group toward the chosen item: back if it sits before the first active
                // item, otherwise forward. With groups of five, item 12 chosen and 0 to 4 shown, 0
                // < 12 gives NextGroup, then 5 < 12 gives it again, and 10 to 14 are shown.
                EngineHost.Click(Items.IndexOf(chosen) < Items.FindIndex(item => item.gameObject.activeSelf) ? "PrevGroup" : "NextGroup");
            }
            EngineHost.Click(chosen.name);
            // The object name is the dress id, which tests compare with worn ids and click again.
            return chosen.name;
        }

        // An item of the category tried on behind the curtain, and liked.
        private static void TryOnAndLike(string category)
        {
            Choose(category);
            // Ten seconds covers the curtain, which is closing at 2.5 seconds and opening by 7.5
            // in the curtain test.
            EngineHost.Run(10f);
            EngineHost.Click("Like");
            // After six seconds the Next button and the like effect are up, as the dislike test
            // checks.
            EngineHost.Run(6f);
        }

        private static void AssertNear(Vector3 expected, Vector3 actual)
        {
            // The message shows both vectors when they differ.
            Assert.True(expected == actual, expected + " != " + actual);
        }

        [Fact]
        public void TheFirstTimeFlowShowsItsBoxesInOrderATapClosesEachAndABadAnswerEndsAFlowNotGood()
        {
            Enter();
            Transform dialogs = GameObject.Find("DialogParent").transform;
            // After Enter the first box is ftue_02 and the scene mask is up.
            Assert.Equal("personal_dialog_ftue_02_model(Clone)", dialogs.GetChild(0).name);
            Assert.True(GameObject.Find("PersonalStylist/SceneMask") != null);
            // Clicking the box itself closes it, and ftue_03 is then the only child.
            EngineHost.Click("personal_dialog_ftue_02_model(Clone)");
            EngineHost.Run(0.7f);
            Assert.Equal(new[] { "personal_dialog_ftue_03_designer(Clone)" }, dialogs.Cast<Transform>().Select(box => box.name));
            // A mask tap closes the last box. The flow then logs that it ended well, the mask is
            // removed and the delivery box body is left to be tapped.
            EngineHost.Click("SceneMask");
            EngineHost.Run(0.5f);
            Assert.Contains("Dialog flow FTUE ended well", EngineHost.Log);
            Assert.Equal(0, dialogs.childCount);
            Assert.True(GameObject.Find("PersonalStylist/SceneMask") == null);
            Assert.True(GameObject.Find("Scene/DeliveryBox/Body") != null);

            // Back with the delivery received and a styling area done: the flow that asks whether to go on.
            TestGame.Gld.SceneUnit.SetFirstFlowStateCompleted(GameGLDFirstFlowState.SpecialDelivery);
            TestGame.Gld.SceneUnit.SetStylingSceneCompleted(GameGLDStylingSceneType.Nail);
            // Re-entering without a restart picks up the two states just set.
            TallenorMainController.EnterScene(TallenorSceneID.PersonalStylist);
            EngineHost.Run(0.5f);
            // One mask click gets past the opening box so the Complete choice is shown.
            EngineHost.Click("SceneMask");
            EngineHost.Run(0.7f);
            Assert.True(GameObject.Find("PersonalStylist/ButtonGroup/Complete") != null);
            // Bad ends the flow as not good, and the dress panel's Lever is then present.
            EngineHost.Click("Bad");
            EngineHost.Run(0.5f);
            Assert.Contains("Dialog flow Complete_Part ended not good", EngineHost.Log);
            Assert.True(GameObject.Find("PersonalStylist/DressUI/Lever") != null);

            // A box whose show-or-hide the view leaves unassigned finds its own, shows and closes itself.
            GameObject box = new GameObject("box");
            box.transform.SetParent(dialogs);
            // The show-or-hide component is added before the dialog box, so it is already on the
            // object when the box is added.
            box.AddComponent<TallenorTweenShowOrHide>();
            box.AddComponent<GamePersonalUIDialogBox>();
            EngineHost.Run(5f);
            // A destroyed object compares equal to null, so this checks that the box closed itself
            // within five seconds.
            Assert.True(box == null);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheDeliveryGivesTwentyItemsFlyingToThePanelInGroupsOfFiveEachAfterTheLastFilled()
        {
            Enter();
            var events = new List<string>();
            // The listeners record one fly per item and one full per group, in the order the
            // signals fire.
            TallenorRoot.GetInstance<GamePersonalDeliveryItemFlyToDressPanel>().AddListener(item => events.Add("fly"));
            TallenorRoot.GetInstance<GamePersonalDressPanelGroupFillFullSignal>().AddListener(() => events.Add("full"));
            OpenDelivery(14f);

            // One group is five flies and then full, and four groups make the expected string. Any
            // reordering, such as full coming before the fifth fly, fails the comparison.
            string group = string.Join(" ", Enumerable.Repeat("fly", 5)) + " full";
            Assert.Equal(string.Join(" ", Enumerable.Repeat(group, 4)), string.Join(" ", events));
            Assert.Equal(20, Items.Count);
            Assert.Equal(new[] { 5, 5, 5, 5 }, new[] { "dress", "top", "bottom", "shoes" }.Select(c => Items.Count(item => Category(item) == c)));
            Assert.All(Items, item => Assert.True(item.IconImage.gameObject.activeSelf));
            // Only one group of five is active at a time.
            Assert.Equal(5, Items.Count(item => item.gameObject.activeSelf));
            // Opening the delivery also records it as a place chance, completes the
            // SpecialDelivery flow state and shows 100 gold.
            Assert.True(TestGame.Gld.GLDStateModel.ContestPlaceChanceStateDic["UsingSpecialDelivery"]);
            Assert.True(TestGame.Gld.SceneUnit.IsFirstFlowStateCompleted(GameGLDFirstFlowState.SpecialDelivery));
            Assert.Equal("100", GameObject.Find("GoldText").GetComponent<UnityEngine.UI.Text>().text);
            Assert.True(GameObject.Find("Scene/DeliveryBox/Body") == null);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheLeverGivesTwentyNewItemsWithTheirIcons()
        {
            Enter();
            OpenDelivery(14f);
            // Held before the lever so the test can show that the old grid is destroyed; Items
            // then reads the new grid.
            GameObject delivered = GameObject.Find("Grid");
            EngineHost.Click("Lever");
            EngineHost.Run(1f);
            Assert.True(delivered == null);
            Assert.Equal(20, Items.Count);
            Assert.All(Items, item => Assert.True(item.IconImage.gameObject.activeSelf));
            Assert.Single(TestGame.Events("Client_Preparation {Action: Lever_Pooled}"));
        }

        [Fact]
        public void WithTouchOnAChosenItemIsSelectedAndRequestedOnceAndNotBefore()
        {
            Enter();
            var requests = new List<GamePersonalUIDressItem>();
            TallenorRoot.GetInstance<GamePersonalRequestAddDressSignal>().AddListener(requests.Add);
            // Four seconds stops mid-delivery, and a click on a shown item then sends no request.
            OpenDelivery(4f);
            EngineHost.Click(Items.First(item => item.gameObject.activeSelf).name);
            Assert.Empty(requests);

            // Once the delivery has landed, Choose clicks once to select and request, and clicking
            // the same item again sends nothing more.
            EngineHost.Run(10f);
            string id = Choose("dress");
            EngineHost.Click(id);
            Assert.Equal(new[] { id }, requests.Select(item => item.name));
            Assert.True(requests[0].IsSelected);
        }

        [Fact]
        public void ATopIsTriedOnBehindTheCurtainWithABottomAndShoesOfItsGroupAndARandomHair()
        {
            Enter();
            OpenDelivery(14f);
            var clips = new List<string>();
            // Records each clip name in the order it finishes.
            Role.Animation.m_OnFinishAnimation += clip => clips.Add(clip.AnimName);
            string top = Choose("top");
            EngineHost.Run(10f);
            Assert.Equal(new[] { "trying_in", "trying" }, clips.Take(2));
            // The third clip may be either reaction.
            Assert.Contains(clips[2], new[] { "trying_good", "trying_on" });

            List<string> worn = Role.Dress.GetAllDressIds();
            Assert.Equal(top, worn[0]);
            // The worn list runs top, bottom, shoes, hair, so worn[1] and worn[2] are the bottom
            // and the shoes checked next.
            Assert.Equal(new[] { "top", "bottom", "shoes", "hair" }, worn.Select(id => Role.Dress.GetDressItem(id).ItemHolder.ParentHolder.id));
            // Some scene group that holds the top also holds both worn pieces, so the suit comes
            // from one group.
            Assert.Contains(Role.Dress.DressHolder.GetSceneHoldersContainItem("top", top), scene => scene.GetItemHolders("bottom").Exists(item => item.id == worn[1]) && scene.GetItemHolders("shoes").Exists(item => item.id == worn[2]));
            Assert.True(GameObject.Find("EvaluationPanel").GetComponent<TallenorTweenShowOrHide>().IsShowed);
            Assert.Equal("think", Role.Animation.CurrAnimData.AnimName);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void DislikeTakesTheSuitAndHairOffAndLikeKeepsTheHairAndCompletesDressup()
        {
            Enter();
            OpenDelivery(14f);
            Choose("top");
            EngineHost.Run(10f);
            EngineHost.Click("Dislike");
            EngineHost.Run(10f);
            // Only girl_hair_001 is left, so both the suit and the random hair came off.
            Assert.Equal(new[] { "girl_hair_001" }, Role.Dress.GetAllDressIds());
            Assert.False(TestGame.Gld.SceneUnit.IsStylingSceneCompleted(GameGLDStylingSceneType.Dressup));
            Assert.Single(TestGame.Events("Client_Preparation {Action: Outfit_Dislike}"));

            TryOnAndLike("dress");
            string hair = Role.Dress.GetDressIdsByCategory("hair")[0];
            Assert.True(TestGame.Gld.SceneUnit.IsStylingSceneCompleted(GameGLDStylingSceneType.Dressup));
            Assert.True(TestGame.Gld.StateUnit.IsStylingStateChanged(GameGLDStylingStateType.HairStyle));
            Assert.True(GameObject.Find("PersonalStylist/ButtonGroup/Next") != null);
            Assert.True(GameObject.Find("effect_personal_dress_like(Clone)") != null);
            // Removing the hair and loading it again brings back the same id, which shows the
            // liked hair was kept.
            Role.Dress.RemoveDressItem(hair, null);
            HairSalonRoleControl.LoadHair(Role);
            Assert.Equal(hair, Role.Dress.GetDressIdsByCategory("hair")[0]);
        }

        [Fact]
        public void APropIsBoundToItsBoneAClashingOneReplacesItAndTheRolesClashingItemsComeBackOnLeaving()
        {
            Enter();
            OpenDelivery(14f);
            TryOnAndLike("top");
            // Putting glasses_01 on the role directly sets up a clash with the glasses prop.
            Role.Dress.AddDressItem("glasses_01", null);
            EngineHost.Click("Next");
            EngineHost.Run(1f);
            EngineHost.Click("prop_glasses_01");
            EngineHost.Run(2f);
            Assert.Equal("Bip001 Head", GameObject.Find("glass").transform.parent.name);
            // The clashing dressed item comes off while the prop is worn.
            Assert.False(Role.Dress.ItemIsDressed("glasses_01"));
            Assert.Equal("prop_glasses_01", TestGame.Gld.RoleProfileUnit.CurrPropData.PropItemId);

            // The wing and then the bag are clicked with no wait between them; only the bag ends
            // up on a bone.
            EngineHost.Click("prop_wing_01");
            EngineHost.Click("prop_bag_01");
            EngineHost.Run(2f);
            Assert.True(GameObject.Find("wing") == null);
            Assert.Equal("Bip001 Spine2", GameObject.Find("bag").transform.parent.name);
            Assert.Equal("role_prop_03", TestGame.Gld.RoleProfileUnit.CurrPropData.PropId);

            // Back puts the glasses on again and removes the bag.
            EngineHost.Click("Back");
            Assert.True(Role.Dress.ItemIsDressed("glasses_01"));
            Assert.True(GameObject.Find("bag") == null);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheClientWalksInTurnsTriesOnBehindTheCurtainAndMovesToTheFront()
        {
            TestGame.Start();
            TallenorMainController.EnterScene(TallenorSceneID.PersonalStylist);
            // One frame in, she stands at (1.3, 0, 0.5) and no mask is up yet.
            EngineHost.Step();
            AssertNear(new Vector3(1.3f, 0, 0.5f), Role.transform.localPosition);
            Assert.True(GameObject.Find("PersonalStylist/SceneMask") == null);
            EngineHost.Run(3.5f);
            AssertNear(Vector3.zero, Role.transform.localPosition);
            AssertNear(Vector3.zero, Role.transform.localEulerAngles);
            // A degree a pixel, after the drag's first six.
            EngineHost.Drag(Client, Client + new Vector2(-30, 0));
            // -30 pixels in x gives +24 in y, so a leftward drag raises the angle; the check holds
            // to one decimal place.
            Assert.Equal(24f, Role.transform.localEulerAngles.y, 1);

            OpenDelivery(14f);
            TryOnAndLike("top");
            Animation curtain = GameObject.Find("Curtain").GetComponent<Animation>();
            Choose("dress");
            EngineHost.Run(2.5f);
            // The curtain is closing 2.5 seconds after the choice and opening by 7.5.
            Assert.True(curtain.IsPlaying("close"));
            EngineHost.Run(5f);
            Assert.True(curtain.IsPlaying("open"));
            EngineHost.Run(3f);
            EngineHost.Click("Like");
            EngineHost.Run(6f);
            EngineHost.Click("Next");
            // The first Complete sends her walking back to the front.
            EngineHost.Click("Complete");
            // A drag while she turns back to face the front neither turns her nor stops her walk.
            EngineHost.Drag(Client, Client + new Vector2(-30, 0));
            EngineHost.Run(1.5f);
            AssertNear(new Vector3(0, 0, 0.42f), Role.transform.localPosition);
            AssertNear(Vector3.zero, Role.transform.localEulerAngles);
            // After 1.5 seconds she is at z 0.42 and facing front, and the camera is at (-0.9,
            // 1.4, 5).
            AssertNear(new Vector3(-0.9f, 1.4f, 5f), Camera.main.transform.localPosition);
            // The second Complete moves on to a Makeup scene and puts her back at the origin.
            EngineHost.Click("Complete");
            Assert.StartsWith("Makeup", TallenorRoot.GetInstance<GameGlobalData>().CurSceneID.ToString());
            AssertNear(Vector3.zero, Role.transform.localPosition);
        }

        [Fact]
        public void TheDeliverySplitsTwentyItemsOverTheCategoriesInRoundedUpShares()
        {
            // Four categories take five each (TheDeliveryGives...); three take seven, seven and six.
            TestGame.Start();
            // Done after Start and before entering, so the delivery reads the config without
            // dress. Twenty over three rounds up to 7, so the first two categories take 7 and the
            // last takes the remaining 20 - 14 = 6.
            TallenorRoot.GetInstance<TallenorAssetControl>().ConfigHolder.GetRoleDressHolder("role_tallenor").sceneHolders.ForEach(scene => scene.items.Remove("dress"));
            TallenorMainController.EnterScene(TallenorSceneID.PersonalStylist);
            EngineHost.Run(3.5f);
            OpenDelivery(14f);
            Assert.Equal(new[] { 7, 7, 6 }, new[] { "top", "bottom", "shoes" }.Select(c => Items.Count(item => Category(item) == c)));
        }

        [Fact]
        public void ASuitTakesOneItemOfEachOtherCategoryOfItsRuleSkippingOneWhoseCoverLayerClashes()
        {
            Enter();
            GamePersonalDressControl dress = Scene.DressControl;
            // Generate builds the suit and Switch puts it on. Resume restores the role's own dress
            // so each case starts clean.
            dress.GenerateDressSuitForItem("top_02");
            dress.SwitchDressSuit();
            Assert.Equal(new[] { "top_02", "bottom_02", "shoes_02" }, Role.Dress.GetAllDressIds().Take(3));
            dress.ResumeOriginalDress();

            dress.GenerateDressSuitForItem("dress_03");
            dress.SwitchDressSuit();
            // A dress takes only shoes from the others, with no top or bottom.
            Assert.Equal(new[] { "dress_03", "shoes_02" }, Role.Dress.GetAllDressIds().Take(2));
            dress.ResumeOriginalDress();

            // The Top cover layer makes bottom_02 clash with top_02, so the suit skips it; this
            // config change stays for the rest of the test.
            TallenorRoot.GetInstance<TallenorAssetControl>().ConfigHolder.GetItemHolder("bottom_02").coverLayer = "Top";
            dress.GenerateDressSuitForItem("top_02");
            dress.SwitchDressSuit();
            Assert.Equal(new[] { "top_02", "shoes_02" }, Role.Dress.GetAllDressIds().Take(2));
            dress.ResumeOriginalDress();

            // An item that no scene group holds has no suit: only the hair changes.
            Role.Dress.DressHolder.sceneHolders.ForEach(scene => scene.GetItemHolders("top").RemoveAll(item => item.id == "top_02"));
            dress.GenerateDressSuitForItem("top_02");
            dress.SwitchDressSuit();
            Assert.Equal(new[] { "hair" }, Role.Dress.GetAllDressIds().Select(id => Role.Dress.GetDressItem(id).ItemHolder.ParentHolder.id));
        }

        [Fact]
        public void TheClientPlaysTwoToFourIdlesBetweenPosesAndTheStylistOnlyIdles()
        {
            TestGame.Start();
            GamePersonalConfigData config = TallenorRoot.GetInstance<GamePersonalConfigData>();
            GamePersonalSceneElementData client = config.GetElementData(GamePersonalSceneElementID.Tallenor);
            string[] poses = { "basic_pose01", "basic_pose02", "basic_pose03" };
            // Sixty draws in a row from the client's sequence.
            List<string> clips = Enumerable.Range(0, 60).Select(i => client.GetNextAnimData().AnimName).ToList();
            // Poses become bars and idles become s, and the string is split at the bars. The
            // partial runs at the two ends are dropped and the s marks are counted. "s s | s s s |
            // s s" splits into three pieces, and only the middle one is kept, with a count of 3.
            List<int> runs = string.Join(" ", clips.Select(c => poses.Contains(c) ? "|" : "s")).Split('|').Skip(1).SkipLast(1).Select(run => run.Count(c => c == 's')).ToList();
            // A non-empty list needs at least two poses among the sixty, so the range check below
            // cannot pass on nothing.
            Assert.NotEmpty(runs);
            Assert.All(runs, run => Assert.InRange(run, 2, 4));
            Assert.All(clips, clip => Assert.True(clip == "standby" || poses.Contains(clip)));

            client.SetIdleAnimRepeatCountRange(1, 2);
            // The call in the condition does the drawing, stopping once a pose comes out.
            while (!poses.Contains(client.GetNextAnimData().AnimName))
            {
            }
            // With the range set to 1 and 2, the test expects a single standby and then a pose.
            Assert.Equal("standby", client.GetNextAnimData().AnimName);
            Assert.Contains(client.GetNextAnimData().AnimName, poses);

            GamePersonalSceneElementData stylist = config.GetElementData(GamePersonalSceneElementID.Stylist);
            Assert.All(Enumerable.Range(0, 20), i => Assert.Contains(stylist.GetNextAnimData().AnimName, new[] { "standby", "standby1" }));
            // The bag element has no animation to give and returns null.
            Assert.Null(config.GetElementData(GamePersonalSceneElementID.Bag).GetNextAnimData());
        }
    }
}
