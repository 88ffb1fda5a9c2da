/*
 * Drives the nail salon scene through the test host and checks the state that results. Tests enter
 * the scene, switch category tabs, click item buttons and drag them onto fixed screen points of
 * the hand. They then check nail items, collider tags, painted textures, camera points, locks,
 * coins and saved state. Most tests call Enter and then ShowCategory before using an item, because
 * ItemGrid lists the buttons of the selected tab only. A clicked item is then moved with DragTo,
 * which turns the button's UI-camera position into a screen point and drags by the difference.
 * Nail state is read through the current role's NailControl, and saved state is checked after
 * TestGame.Restart with freshly built models.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZenmeNia;
using LabelState = ZenmeNia.TallenorLockableStateControl.LabelState;

namespace Game.Tests
{
    public class NailTests
    {
        private const string ItemGrid = "NailSalon/RightAnchor/RightRoot/ItemScroll/Grid";

        // Where nails 1..5 are on the screen: as the camera shows them at rest (Near), and while an item is dragged (Work).
        private static readonly Vector2[] NearNail = { Vector2.zero, new Vector2(569, 422), new Vector2(626, 479), new Vector2(683, 498), new Vector2(740, 479), new Vector2(797, 441) };
        /// <summary>
        /// Index 0 is a zero placeholder in both arrays, so finger n is at [n]. Finger 3 lies on
        /// the screen's centre column, x 683, in both arrays.
        /// </summary>
        private static readonly Vector2[] WorkNail = { Vector2.zero, new Vector2(540.5f, 384), new Vector2(611.75f, 455.25f), new Vector2(683, 479), new Vector2(754.25f, 455.25f), new Vector2(825.5f, 407.75f) };
        // The wrist, as the far camera shows it.
        private static readonly Vector2 FarWrist = new Vector2(683, 284.2f);

        private static CCNailControl Nails
        {
            // This is looked up on every access rather than cached, so each call sees whatever
            // role NailRoleControl holds at that moment.
            get { return NailRoleControl.m_CurRole.NailControl; }
        }

        private static NailUIControl UI
        {
            // This searches the scene on every access and returns the NailUIControl that Unity
            // finds first.
            get { return Object.FindObjectOfType<NailUIControl>(); }
        }

        private static TallenorRoleEntity Role
        {
            get { return TallenorRoot.GetInstance<TallenorRoleControl>().CurRole; }
        }

        // The started game in the nail salon, the hand at rest and the Shape items listed.
        private static void Enter()
        {
            TestGame.Start();
            TallenorMainController.EnterScene(TallenorSceneID.NailSalon);
            // The 1.5 s run covers the scene's entry; the first test checks the hand, tabs and
            // Shape list right after it.
            EngineHost.Run(1.5f);
        }

        private static void ShowCategory(string category)
        {
            // Tab objects are named "nailsalon_" plus the category, so "pattern" clicks
            // nailsalon_pattern. The 1.3 s run lets the grid and camera settle before they are
            // read.
            EngineHost.Click("nailsalon_" + category);
            EngineHost.Run(1.3f);
        }

        // A finger on the UI object drags it onto the screen point, as the host's dragui does.
        private static void DragTo(string objectName, Vector2 to)
        {
            // The button's world position goes through the UI camera to get screen pixels. For
            // example, a button at (1200, 300) dragged to WorkNail[3] (683, 479) is moved by
            // (-517, 179).
            Vector2 from = TallenorMainController.UICamera.WorldToScreenPoint(EngineHost.FindObject(objectName).transform.position);
            // The pointer is placed on the button released, so the drag starts from the button's
            // own screen point.
            EngineHost.SetPointer(from, false);
            EngineHost.DragObject(objectName, to - from);
            EngineHost.Run(0.4f);
        }

        private static string[] Children(string path)
        {
            // Children are returned in hierarchy order, so the list assertions also check the
            // order of tabs and items.
            return GameObject.Find(path).transform.Cast<Transform>().Select(child => child.name).ToArray();
        }

        private static void AssertCameraAt(string point)
        {
            // The camera must be within 1e-4 world units of the named marker under CameraPoints.
            Assert.True(Vector3.Distance(GameObject.Find("CameraPoints/" + point).transform.position, Camera.main.transform.position) < 1e-4f);
        }

        private static GameButtonStateControl Lock(string itemKey)
        {
            // Returns the first GameButtonStateControl found on the item button or below it.
            return GameObject.Find(ItemGrid + "/" + itemKey).GetComponentInChildren<GameButtonStateControl>();
        }

        private static Color32[] Polish(int finger)
        {
            // Polish is read from layer 0 of the finger's Shape item material, so a finger without
            // a Shape item has no polish to read.
            Material nail = Nails.GetItem(NailCategory.Shape, finger).GetComponent<SkinnedMeshRenderer>().material;
            return ((Texture2D)nail.GetTexture(TallenorMakeupPaintKit.GetLayerProperty(0))).GetPixels32();
        }

        [Fact]
        public void EnteringShowsTheHandAndSevenTabsWithShapeSelected()
        {
            Enter();
            Transform hand = Role.transform.Find("hand_001(Clone)");
            // The hand's first bone hangs under the forearm bone, while no body object exists in
            // the scene.
            Assert.Equal("Bip001 L Forearm", hand.Find("hand").GetComponent<SkinnedMeshRenderer>().bones[0].parent.name);
            Assert.Null(GameObject.Find("body"));
            Assert.Equal(new[] { "nailsalon_shape", "nailsalon_polish", "nailsalon_sticker", "nailsalon_pattern", "nailsalon_rhinestone", "nailsalon_ring", "nailsalon_bracelets" },
                Children("NailSalon/RightAnchor/RightRoot/CategoryScroll/Tabs"));
            Assert.NotNull(GameObject.Find("NailSalon/RightAnchor/RightRoot/CategoryScroll/Tabs/nailsalon_shape/IconSelected"));
            Assert.Equal(new[] { "nailsalon_Shape_001", "nailsalon_Shape_002", "nailsalon_Shape_003", "nailsalon_Shape_004", "nailsalon_Shape_005", "NailClearButton(Clone)" }, Children(ItemGrid));
            // Finger 3's Shape starts at index 1, which is the same value ClearAll later restores.
            Assert.Equal(1, Nails.GetItem(NailCategory.Shape, 3).texture_index);
            // The log must contain no line with any of these three load or prefab failure texts.
            Assert.DoesNotContain(EngineHost.Log, line => line.Contains("couldn't be loaded") || line.Contains("no prefab") || line.Contains("lost :"));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void RingListsTwelveRingsWithoutTheViewButtonAndBraceletsMoveTheCameraFar()
        {
            Enter();
            ShowCategory("ring");
            // Ring names are formatted with D3, giving nailsalon_Ring_001 to nailsalon_Ring_012,
            // and the clear button comes last.
            Assert.Equal(Enumerable.Range(1, 12).Select(i => string.Format("nailsalon_Ring_{0:D3}", i)).Concat(new[] { "NailClearButton(Clone)" }), Children(ItemGrid));
            Assert.Null(GameObject.Find("NailSalon/StateButton"));
            ShowCategory("bracelets");
            AssertCameraAt("Far");
        }

        [Fact]
        public void ItemsArePricedAndLockedBySortIndexAndACoinUnlockIsSaved()
        {
            Enter();
            ShowCategory("pattern");
            string[] keys = { "nailsalon_Pattern_001", "nailsalon_Pattern_002", "nailsalon_Pattern_003" };
            Assert.Equal(new[] { "100", "150", "200" }, keys.Select(key => Lock(key).transform.Find("Price/Text").GetComponent<Text>().text));
            // The prices rise by 50 per item, yet only the first item is labelled with its price;
            // the next two show GetFree.
            Assert.Equal(new[] { LabelState.Price, LabelState.GetFree, LabelState.GetFree }, keys.Select(key => Lock(key).m_LabelState));

            // With no coins, clicking the first item leaves it priced and the third keeps GetFree.
            // Once exactly 100 coins are added, the click buys the first item, spends the whole
            // balance and clears its label.
            EngineHost.Click(keys[2]);
            EngineHost.Click(keys[0]);
            Assert.Equal(LabelState.GetFree, Lock(keys[2]).m_LabelState);
            Assert.Equal(LabelState.Price, Lock(keys[0]).m_LabelState);
            TestGame.Gld.RoleProfileUnit.IncreaseMainRoleCurrency(100);
            EngineHost.Click(keys[0]);
            Assert.Equal(LabelState.None, Lock(keys[0]).m_LabelState);
            Assert.Equal(0, TestGame.Gld.GLDStateModel.MainRoleCurrency);

            TestGame.Restart();
            // New models read the saved purchases after the restart: only the item bought with
            // coins is recorded.
            Assert.True(new NailStateModel().IsItemPurchased(keys[0]));
            Assert.False(new NailStateModel().IsItemPurchased(keys[1]));
        }

        [Fact]
        public void DraggingItemsOntoTheHandDecoratesTheNailsAndTheThirdPulsesThePhotoButton()
        {
            Enter();
            ShowCategory("pattern");
            EngineHost.Click("nailsalon_Pattern_005");
            DragTo("nailsalon_Pattern_005", WorkNail[3]);
            Assert.Equal(6, Nails.GetItem(NailCategory.Pattern, 3).texture_index);
            // The nail item and its collider tag both take index 6, and later tests reset and
            // check them separately.
            Assert.Equal(6, Nails.ColliderControl.GetColliderTag(NailCategory.Pattern, 3).texture_index);
            Assert.NotNull(GameObject.Find("TallenorMainController/Canvas_UI/Particle_nail_star_001(Clone)"));
            Assert.Equal(new[] { "nailsalon_Pattern_005" }, UI.UsedHistory);

            ShowCategory("polish");
            EngineHost.Click("nailsalon_Polish_002");
            // Before the drag, no pixel of finger 2's layer is visible (alpha 0 throughout). After
            // the drag, at least one pixel is.
            Assert.DoesNotContain(Polish(2), pixel => pixel.a > 0);
            DragTo("nailsalon_Polish_002", WorkNail[2]);
            Assert.Contains(Polish(2), pixel => pixel.a > 0);
            // After two decorations the photo button is still at unit scale; only the third, the
            // bracelet, changes it.
            Assert.Equal(Vector3.one, GameObject.Find("NailSalon/nail_photo").transform.localScale);

            ShowCategory("bracelets");
            EngineHost.Click("nailsalon_Bracelets_002");
            DragTo("nailsalon_Bracelets_002", FarWrist);
            // The bracelet is stored under finger 1 and parented to accessories_001.
            Assert.Equal(2, Nails.GetItem(NailCategory.Bracelets, 1).texture_index);
            Assert.Equal("accessories_001", Nails.GetItem(NailCategory.Bracelets, 1).transform.parent.name);
            // The wrist's guide circle stays where the first drag showed it.
            Transform wristGuide = Object.FindObjectOfType<NailGuideControl>().m_AccessoryGuide.transform;
            Vector3 shown = wristGuide.position;
            DragTo("nailsalon_Bracelets_002", FarWrist);
            Assert.Equal(shown, wristGuide.position);
            // The second bracelet drag is the third use of an item, so the photo button's scale no
            // longer equals one.
            Assert.NotEqual(Vector3.one, GameObject.Find("NailSalon/nail_photo").transform.localScale);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheClearToolTakesOffWhatItIsDraggedOver()
        {
            Enter();
            ShowCategory("pattern");
            EngineHost.Click("nailsalon_Pattern_005");
            DragTo("nailsalon_Pattern_005", WorkNail[3]);
            // The clear tool, last in the list, shares the first item's lock: 100 coins.
            Vector2 first = TallenorMainController.UICamera.WorldToScreenPoint(GameObject.Find(ItemGrid + "/nailsalon_Pattern_001").transform.position);
            DragTo("nailsalon_Pattern_001", first + new Vector2(0, 1700));
            // With exactly the 100 coins of that lock, the click on the clear tool can unlock it.
            TestGame.Gld.RoleProfileUnit.IncreaseMainRoleCurrency(100);
            EngineHost.Click("NailClearButton(Clone)");
            DragTo("NailClearButton(Clone)", WorkNail[3]);
            // Dragging the clear tool onto finger 3 removes the pattern item and resets its
            // collider tag to 0.
            Assert.Null(Nails.GetItem(NailCategory.Pattern, 3));
            Assert.Equal(0, Nails.ColliderControl.GetColliderTag(NailCategory.Pattern, 3).texture_index);
            Assert.Equal(2, GameObject.Find("TallenorMainController/Canvas_UI").transform.childCount);
        }

        [Fact]
        public void ClearAllTakesEverythingOffEveryNail()
        {
            Enter();
            // The items are placed directly through the control, and one ring collider tag is set
            // by hand, so ClearAll must reset state that no UI action created.
            Nails.SetPattern(3, 6);
            Nails.SetRing(2, 4);
            Nails.SetShape(1, 3, true);
            Nails.SetPaintPattern(NailCategory.Polish, 3);
            Nails.Paint(NearNail[2], () => { });
            Nails.ColliderControl.GetColliderTag(NailCategory.Ring, 2).texture_index = 4;
            EngineHost.Click("ClearAll");
            Assert.Null(Nails.GetItem(NailCategory.Pattern, 3));
            Assert.Null(Nails.GetItem(NailCategory.Ring, 2));
            // Shape is not removed but returns to index 1.
            Assert.Equal(1, Nails.GetItem(NailCategory.Shape, 1).texture_index);
            Assert.DoesNotContain(Polish(2), pixel => pixel.a > 0);
            Assert.Equal(0, Nails.ColliderControl.GetColliderTag(NailCategory.Ring, 2).texture_index);
        }

        [Fact]
        public void TheViewButtonShowsTheGuideATapZoomsToThatFingerAndPressingAgainReturns()
        {
            Enter();
            EngineHost.Click("StateButton");
            // There are five guide circles, one for each nail.
            Assert.Equal(5, GameObject.Find("NailSalon/Guide").GetComponentsInChildren<CCGuideCircle>().Length);
            EngineHost.Tap(NearNail[3]);
            EngineHost.Run(1.1f);
            AssertCameraAt("Finger3");
            // Zooming to a finger opens the hand, removes the guide circles and switches the
            // button's icon to Hand. Pressing again closes the hand and switches the icon to
            // Finger.
            Assert.Equal("hand_open", Role.Animation.CurrAnimData.AnimName);
            Assert.NotNull(GameObject.Find("NailSalon/StateButton/Hand"));
            Assert.Empty(GameObject.Find("NailSalon/Guide").GetComponentsInChildren<CCGuideCircle>());

            EngineHost.Click("StateButton");
            EngineHost.Run(1.1f);
            AssertCameraAt("Near");
            Assert.Equal("hand_close", Role.Animation.CurrAnimData.AnimName);
            Assert.NotNull(GameObject.Find("NailSalon/StateButton/Finger"));

            // Another tab, picked while the guide shows, closes it: a tap then leaves the camera.
            EngineHost.Click("StateButton");
            ShowCategory("polish");
            EngineHost.Tap(NearNail[3]);
            EngineHost.Run(1.1f);
            AssertCameraAt("Near");
        }

        [Fact]
        public void TheStylistSuggestsAnItemAfterFiveIdleSecondsWhichATapTakesUntilThreeAreTaken()
        {
            Enter();
            // The 1000 coins let coin items be taken. Together with Enter's 1.5 s, 6 s pass in the
            // scene before the first suggestion is read.
            TestGame.Gld.RoleProfileUnit.IncreaseMainRoleCurrency(1000);
            EngineHost.Run(4.5f);
            AdviceContorl advice = AdviceContorl.m_AdviceControl;
            for (int taken = 1; taken <= 3; taken++)
            {
                NailItemData item = advice.CurShow.GetComponent<NailItemButton>().Data;
                // A video is made ready each round, so a suggested video item can be got.
                TabTale.RewardedAds.MakeVideoReadyForTest();
                // A free or video item is got by the first tap and taken by the next; a coin item is taken at once.
                EngineHost.Click(item.key);
                // ShowNum still below taken means the first click only got the item, so a second
                // click takes it.
                if (advice.ShowNum < taken)
                {
                    EngineHost.Click(item.key);
                }
                EngineHost.Run(2.5f);
                Assert.Equal(taken, advice.ShowNum);
                Assert.Equal(item.category, UI.SelectedCategoryButton.category);
                Assert.True(TallenorRoot.GetInstance<NailStateModel>().IsItemPurchased(item.key));
                // The 6 s idle run lets the next suggestion appear before the loop reads CurShow
                // again.
                EngineHost.Run(6f);
            }
            // This uses == rather than Assert.Null, because Unity's == also reports a destroyed
            // object as null.
            Assert.True(advice.CurShow == null);
            Assert.Equal(3, TestGame.Events("Stylist_Suggestion_Impression").Length);

            TestGame.Restart();
            // The Advice step is saved as completed, so it survives the restart.
            Assert.True(TestGame.Gld.SceneUnit.IsFirstFlowStateCompleted(GameGLDFirstFlowState.Advice));
        }

        [Fact]
        public void OnceEveryItemIsOwnedAndUsedTheStylistSuggestsNone()
        {
            Enter();
            // 20000 coins cover the coin prices of every item in the seven tabs.
            TestGame.Gld.RoleProfileUnit.IncreaseMainRoleCurrency(20000);
            // Each item of each tab is got and used: none is left locked or unused to suggest.
            var targets = new[] { ("shape", WorkNail[5]), ("polish", WorkNail[2]), ("sticker", WorkNail[2]), ("pattern", WorkNail[3]),
                ("rhinestone", WorkNail[3]), ("ring", new Vector2(740, 384)), ("bracelets", FarWrist) };
            // Each tab is paired with the screen point its items go to. The ring's point, (740,
            // 384), is given inline.
            foreach (var (category, target) in targets)
            {
                ShowCategory(category);
                // The names are copied into an array before any item is clicked or dragged.
                foreach (string key in UI.ItemButtonList.Select(button => button.name).ToArray())
                {
                    TabTale.RewardedAds.MakeVideoReadyForTest();
                    EngineHost.Click(key);
                    // The list scrolls the item level with the target, and the item is dragged there.
                    Vector2 at = TallenorMainController.UICamera.WorldToScreenPoint(EngineHost.FindObject(key).transform.position);
                    DragTo(key, new Vector2(at.x, target.y));
                    DragTo(key, target);
                }
            }
            // The history holds 75 entries once the seven tabs' items have each been used.
            Assert.Equal(75, UI.UsedHistory.Count);
            EngineHost.Run(6f);
            Assert.Empty(TestGame.Events("Stylist_Suggestion_Impression"));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ThePhotoButtonMovesTheCameraFarAndOpensTheShot()
        {
            Enter();
            EngineHost.Click("nail_photo");
            // The shot does not exist at the click itself; it appears only after the 1.3 s run,
            // once the camera is at the Far point.
            Assert.Null(GameObject.Find("nail_shot"));
            EngineHost.Run(1.3f);
            AssertCameraAt("Far");
            Assert.NotNull(GameObject.Find("nail_shot"));
        }

        [Fact]
        public void LeavingAfterAChangeMarksTheNailAreaAndGoesToAContestInPreparation()
        {
            Enter();
            EngineHost.Click("Back");
            Assert.Equal(TallenorSceneID.Map, TallenorRoot.GetInstance<GameGlobalData>().CurSceneID);
            // Leaving without a change returns to the map, leaves the nail scene unmarked and
            // removes the nail tags and the hand from the role.
            Assert.False(TestGame.Gld.SceneUnit.IsStylingSceneCompleted(GameGLDStylingSceneType.Nail));
            Assert.Empty(Role.GetComponentsInChildren<NailItemTag>());
            Assert.Null(Role.transform.Find("hand_001(Clone)"));

            TallenorMainController.EnterScene(TallenorSceneID.NailSalon);
            EngineHost.Run(1.5f);
            Nails.SetPattern(1, 2);
            // The static flag is set only around the click, so it does not carry into other tests.
            ContestData.InReady = true;
            EngineHost.Click("Back");
            ContestData.InReady = false;
            Assert.Equal(TallenorSceneID.Contest, TallenorRoot.GetInstance<GameGlobalData>().CurSceneID);
            Assert.True(TestGame.Gld.SceneUnit.IsStylingSceneCompleted(GameGLDStylingSceneType.Nail));
        }

        [Fact]
        public void ANailWearsOneItemOfAKindAndPolishGoesOnlyWhereItHitsANailAtRest()
        {
            Enter();
            Nails.SetRing(2, 3);
            Nails.SetRing(2, 5);
            // Unity destroys objects at the end of the frame, so this step removes the replaced
            // ring before the tags are counted. The remaining tag without a collider holds the new
            // index 5.
            EngineHost.Step();
            Assert.Equal(new[] { 5 }, Nails.ColliderControl.GetRingRoot(2).GetComponentsInChildren<NailItemTag>().Where(tag => tag.GetComponent<Collider>() == null).Select(tag => tag.texture_index));
            Nails.RemoveRing(2);
            Assert.Null(Nails.GetItem(NailCategory.Ring, 2));

            int painted = 0;
            List<int> wiped = new List<int>();
            Nails.SetPaintPattern(NailCategory.Polish, 3);
            Nails.Paint(new Vector2(100, 100), () => painted++);
            // The point (100, 100) misses the hand and does not call back, while finger 2's rest
            // point does. This leaves painted at 1.
            Nails.Paint(NearNail[2], () => painted++);
            Nails.RemovePolish(NearNail[3], wiped.Add);
            // Finger 3 was never painted, so wiping it reports nothing. Wiping finger 2 reports 2.
            Nails.RemovePolish(NearNail[2], wiped.Add);
            Assert.Equal(1, painted);
            Assert.Equal(new[] { 2 }, wiped);

            // With the hand open, the rest-pose point paints nothing, so painted stays at 1. After
            // InitMeshCollider the same point paints again and raises it to 2.
            Nails.SetHandState(NailHandState.Open);
            EngineHost.Step();
            Nails.Paint(NearNail[2], () => painted++);
            Assert.Equal(1, painted);
            Nails.InitMeshCollider();
            Nails.Paint(NearNail[2], () => painted++);
            Assert.Equal(2, painted);
        }

        [Fact]
        public void ThePaintKitStampsAlongAStrokeWithinTheMaskAndLaysItsPatternByFillMode()
        {
            TestGame.Start();
            Texture2D halfMask = new Texture2D(2, 1);
            // The mask is transparent on its left pixel and opaque on its right, and the pattern
            // is red on the left and blue on the right.
            halfMask.SetPixels32(new[] { new Color32(0, 0, 0, 0), new Color32(0, 0, 0, 255) });
            Texture2D redBlue = new Texture2D(2, 1);
            redBlue.SetPixels32(new[] { new Color32(255, 0, 0, 255), new Color32(0, 0, 255, 255) });
            Material target = new GameObject().AddComponent<SkinnedMeshRenderer>().material;
            TallenorMakeupPaintKit kit = new TallenorMakeupPaintKit(target);
            kit.CurrentBrush = new TallenorMakeupBrush(Texture2D.whiteTexture) { Size = Vector3.one * 4 };
            kit.CurrentPaintMask = new TallenorMakeupMask(halfMask);
            kit.CurrentPattern = new TallenorMakeupPattern(redBlue, TallenorMakeupPattern.FillMode.CanvasArea);
            kit.SetCurrentCanvasLayer(1);
            // Layer 1 is the material's _LayerTex1 texture. The pixel indices below read it as 64
            // pixels per row, with row 32 at v 0.5.
            Texture2D canvas = (Texture2D)target.GetTexture("_LayerTex1");

            // The stamp at u 0.1 (column 6) falls in the mask's transparent half and leaves alpha
            // 0.
            kit.Paint(new Vector2(0.1f, 0.5f));
            kit.Paint(new Vector2(0.6f, 0.5f));
            kit.Paint(new Vector2(0.9f, 0.5f));
            kit.PaintEnd();
            kit.Paint(new Vector2(0.9f, 0.9f));
            Color32[] pixels = canvas.GetPixels32();
            // Column 48 lies between the stamps at u 0.6 (column 38) and u 0.9 (column 57), so it
            // is filled only because the kit stamps along the stroke. In CanvasArea mode the
            // pattern spans the canvas, so the right half gives blue there.
            Assert.Equal(0, pixels[32 * 64 + 6].a);
            Assert.Equal(new Color32(0, 0, 255, 255), pixels[32 * 64 + 48]);
            // Pixel (57, 45) lies on the line from (0.9, 0.5) to (0.9, 0.9). It stays empty
            // because PaintEnd ended the stroke before that point.
            Assert.Equal(0, pixels[45 * 64 + 57].a);

            kit.ClearCanvas();
            kit.CurrentPattern = new TallenorMakeupPattern(redBlue, TallenorMakeupPattern.FillMode.BrushArea);
            // In BrushArea mode the pattern spans a single stamp. A stamp at u 0.75 centres on
            // column 48, giving red at column 47 and blue at column 49.
            kit.Paint(new Vector2(0.75f, 0.5f));
            pixels = canvas.GetPixels32();
            Assert.Equal(new Color32(255, 0, 0, 255), pixels[32 * 64 + 47]);
            Assert.Equal(new Color32(0, 0, 255, 255), pixels[32 * 64 + 49]);
        }

        [Fact]
        public void NailLockTypesLabelAndUnlockEachTheirWay()
        {
            Enter();
            // One item's lock control is reused with made-up item data to run each lock type
            // through InitState and Work.
            GameButtonStateControl state = Lock("nailsalon_Shape_001");
            NailStateModel model = TallenorRoot.GetInstance<NailStateModel>();
            state.InitState(new TallenorLockableItemData { itemId = "free", price = 150, lockType = TallenorLockType.UnlockWithFree }, model);
            Assert.Equal(LabelState.GetFree, state.m_LabelState);
            state.Work();
            Assert.True(model.IsItemPurchased("free"));

            // The video item is not made ready here, so Work leaves the item locked and still
            // labelled GetFree.
            state.InitState(new TallenorLockableItemData { itemId = "video", price = 200, lockType = TallenorLockType.WatchAd }, model);
            state.Work();
            Assert.Equal(LabelState.GetFree, state.m_LabelState);
            Assert.True(state.IsLocked);

            state.InitState(new TallenorLockableItemData { itemId = "store", storeProductId = TallenorStoreID.NoAds, lockType = TallenorLockType.Purchase }, model);
            Assert.Equal(LabelState.Lock, state.m_LabelState);
            // The store item stays unowned until the store marks the product as bought. Buying it
            // costs no coins, so the balance stays 0.
            state.Work();
            Assert.False(model.IsItemPurchased("store"));
            TabTale.Store.MarkBoughtForTest(TallenorStoreID.NoAds.ToString());
            state.Work();
            Assert.True(model.IsItemPurchased("store"));
            Assert.Equal(0, TestGame.Gld.GLDStateModel.MainRoleCurrency);
        }

        [Fact]
        public void TheDressupStylistSuggestsAnItemThatATapTakes()
        {
            TestGame.Start();
            // The suggestion is drawn at random, and a store item (earring_01) can't be got here: the draw is made to repeat.
            UnityEngine.Random.InitState(1);
            TallenorMainController.EnterScene(TallenorSceneID.DressupCasual);
            TestGame.Gld.RoleProfileUnit.IncreaseMainRoleCurrency(1000);
            TabTale.RewardedAds.MakeVideoReadyForTest();
            EngineHost.Run(6f);
            string itemId = AdviceContorl.m_AdviceControl.CurShow.name;
            EngineHost.Click(itemId);
            // ShowNum still 0 after the first click means that click only got the item, so it is
            // clicked again.
            if (AdviceContorl.m_AdviceControl.ShowNum == 0)
            {
                EngineHost.Click(itemId);
            }
            // Either outcome is accepted: the item is dressed on the role or recorded as
            // purchased.
            Assert.True(Role.Dress.ItemIsDressed(itemId) || TallenorRoot.GetInstance<TallenorDressStateModel>().IsItemPurchased(itemId));
            Assert.True(TestGame.Gld.SceneUnit.IsFirstFlowStateCompleted(GameGLDFirstFlowState.Advice));
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
