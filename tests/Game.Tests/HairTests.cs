/*
 * Runs the hair salon in the started game and checks its mirror camera, the shape and colour
 * lists, and coin unlocks of shapes. It also covers painting a colour preset onto the hair by
 * dragging, turning the model with two fingers, the stylist's suggestions, the full-version lock
 * and the colour maths behind the presets. Most facts go through Enter, which buys the full
 * version so the salon opens unlocked, then switch tabs with Show so the grid rebuilds. SetArt
 * overwrites loaded textures before the scene uses them, which makes painted pixels predictable,
 * and HairLayer reads the result back from the worn hair's material. The helpers find objects by
 * hierarchy path and throw when one is absent.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZenmeNia;
using LabelState = ZenmeNia.TallenorLockableStateControl.LabelState;

namespace Game.Tests
{
    public class HairTests
    {
        /// <summary>
        /// Grid holds the current tab's buttons: six shapes or twenty colour presets.
        /// </summary>
        private const string Grid = "Hairsalon/Panel/ItemScroll/Grid";
        // On the screen: the hair's front (texture coordinate (0.5, 0.69)), the face, the body.
        private static readonly Vector2 Hair = new Vector2(683, 479);
        private static readonly Vector2 Face = new Vector2(683, 358);
        private static readonly Vector2 Body = new Vector2(683, 200);

        private static TallenorRoleEntity Role
        {
            get { return TallenorRoot.GetInstance<TallenorRoleControl>().CurRole; }
        }

        private static HairSalonUIControl UI
        {
            get { return Object.FindObjectOfType<HairSalonUIControl>(); }
        }

        // The painted layer of the hair the role wears.
        private static Color32[] HairLayer
        {
            // Takes the first hair item's first renderer. Its _LayerTex0 is where the brush
            // paints, and it stays fully transparent until something is painted.
            get { return ((Texture2D)Role.Dress.GetDressItemsByCategory("hair")[0].ItemRenderers[0].material.GetTexture("_LayerTex0")).GetPixels32(); }
        }

        // The started game with the full version bought (by the test's own call), in the hair salon, its panel in.
        private static void Enter()
        {
            TestGame.Start();
            TabTale.Store.MarkBoughtForTest("FullVersion");
            TallenorMainController.EnterScene(TallenorSceneID.Hairsalon);
            // 1.5 s lets the salon's panel come in before its buttons are clicked.
            EngineHost.Run(1.5f);
        }

        private static void Show(string tab)
        {
            EngineHost.Click(tab);
            // One second after a tab click lets the grid rebuild with that tab's buttons.
            EngineHost.Run(1f);
        }

        // Every pixel of the texture set to the colour (loaded art is one object, so the game paints with it).
        private static void SetArt(string path, Color32 colour)
        {
            Texture2D art = Resources.Load<Texture2D>(path);
            art.SetPixels32(Enumerable.Repeat(colour, art.width * art.height).ToArray());
        }

        private static string[] Children(string path)
        {
            // Names of the direct children only, in hierarchy order.
            return GameObject.Find(path).transform.Cast<Transform>().Select(child => child.name).ToArray();
        }

        [Fact]
        public void EnteringMakesTheMirrorAndBackAfterAChangeMarksHairDoneAndFreesIt()
        {
            Enter();
            GameHairSalonScenceManager scene = Object.FindObjectOfType<GameHairSalonScenceManager>();
            RenderTexture mirror = scene.m_MirCam.targetTexture;
            // The mirror camera renders to a 768 by 768 texture that the mirror image shows, and
            // multi-touch is off inside the salon.
            Assert.Equal(new[] { 768, 768 }, new[] { mirror.width, mirror.height });
            Assert.Same(mirror, scene.m_MirImage.texture);
            Assert.False(Input.multiTouchEnabled);

            EngineHost.Click("Back");
            Assert.Equal(TallenorSceneID.Map, TallenorRoot.GetInstance<GameGlobalData>().CurSceneID);
            // Leaving without a change doesn't mark hair styling done. It destroys the mirror
            // texture, so == is used rather than Assert.Null, and it turns multi-touch back on.
            Assert.False(TestGame.Gld.SceneUnit.IsStylingSceneCompleted(GameGLDStylingSceneType.Hair));
            Assert.True(mirror == null);
            Assert.True(Input.multiTouchEnabled);

            TallenorMainController.EnterScene(TallenorSceneID.Hairsalon);
            EngineHost.Run(1.5f);
            Show("HairColor");
            EngineHost.Click("hairsalon_color_002");
            EngineHost.Drag(Hair, Hair + new Vector2(20, 0));
            // InReady is static. It is set only around the Back click so that Back goes to the
            // contest, then reset so later facts don't inherit it.
            ContestData.InReady = true;
            EngineHost.Click("Back");
            ContestData.InReady = false;
            Assert.Equal(TallenorSceneID.Contest, TallenorRoot.GetInstance<GameGlobalData>().CurSceneID);
            Assert.True(TestGame.Gld.SceneUnit.IsStylingSceneCompleted(GameGLDStylingSceneType.Hair));
            Assert.True(TestGame.Gld.GLDStateModel.ContestPlaceChanceStateDic["ChangeStylingItem"]);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheShapeTabListsTheShapesAndTheColourTabThePresetsInSortOrder()
        {
            Enter();
            // Six shapes, HairDress1 to HairDress6, with the first shown selected.
            Assert.Equal(Enumerable.Range(1, 6).Select(i => "HairDress" + i), Children(Grid));
            Assert.True(GameObject.Find(Grid + "/HairDress1/Selected") != null);
            Show("HairColor");
            HairSalonColorButton[] colours = GameObject.Find(Grid).GetComponentsInChildren<HairSalonColorButton>();
            // D3 pads the number, so the 20 buttons are hairsalon_color_001 to hairsalon_color_020
            // by name. Their presets follow the sort array rather than the names.
            Assert.Equal(Enumerable.Range(1, 20).Select(i => string.Format("hairsalon_color_{0:D3}", i)), colours.Select(c => c.name));
            Assert.Equal(HairsalonCategory.HairColor.GetSortArray(), colours.Select(c => c.PaintData.index));
            Assert.DoesNotContain(EngineHost.Log, line => line.Contains("couldn't be loaded") || line.Contains("no prefab"));
        }

        [Fact]
        public void ShapesArePricedByPlaceAndALockedShapeUnlocksBeforeItIsWornAndTheThirdUsePulsesComplete()
        {
            Enter();
            string[] labels = Enumerable.Range(1, 6).Select(i => GameObject.Find(Grid + "/HairDress" + i).GetComponentInChildren<Text>(true).text).ToArray();
            // Labels show prices by place; the first shape is free and its lock shows no label.
            Assert.Equal(new[] { "0", "40", "50", "60", "40", "50" }, labels);
            Assert.Equal(LabelState.None, GameObject.Find(Grid + "/HairDress1").GetComponent<HairSalonItemButton>().m_ButtonStateControl.m_LabelState);

            // With no coins the first click neither buys nor wears. After 50 coins the second
            // click buys for exactly 50, leaving 0. Only the third click wears the shape and marks
            // the hair updated.
            EngineHost.Click("HairDress3");
            Assert.False(Role.Dress.ItemIsDressed("girl_hair_003"));
            TestGame.Gld.RoleProfileUnit.IncreaseMainRoleCurrency(50);
            EngineHost.Click("HairDress3");
            Assert.True(TallenorRoot.GetInstance<TallenorDressStateModel>().IsItemPurchased("hairsalon_shape_003"));
            Assert.Equal(0, TestGame.Gld.GLDStateModel.MainRoleCurrency);
            EngineHost.Click("HairDress3");
            Assert.True(Role.Dress.ItemIsDressed("girl_hair_003"));
            Assert.True(Object.FindObjectOfType<HairSalonRoleControl>().hair_updated);

            Show("HairColor");
            EngineHost.Click("hairsalon_color_002");
            // Wearing the shape was the first use and colour 2 the second, so Complete is still at
            // rest. Colour 3, as the third use, starts its pulse, seen 0.2 s later as a changed
            // scale.
            Assert.Equal(Vector3.one, GameObject.Find("Hairsalon/Complete").transform.localScale);
            EngineHost.Click("hairsalon_color_003");
            EngineHost.Run(0.2f);
            Assert.NotEqual(Vector3.one, GameObject.Find("Hairsalon/Complete").transform.localScale);
        }

        [Fact]
        public void PickingAColourMakesItsPresetThePaintDataAndRebuildingTheTabShowsItWithoutAPick()
        {
            Enter();
            Show("HairColor");
            EngineHost.Click("hairsalon_color_003");
            // By the sort order the third button carries preset 20, and the UI holds that same
            // preset object.
            Assert.Same(HairColorData.Instance.GetPaintData(20), UI.PaintData);

            Show("HairDress");
            // Switching away and back rebuilds the grid, which marks the picked colour selected
            // again without a click.
            Show("HairColor");
            Assert.NotNull(GameObject.Find(Grid + "/hairsalon_color_003/Selected"));
            // The second colour picked is the second use: Complete does not pulse.
            EngineHost.Click("hairsalon_color_005");
            EngineHost.Run(0.2f);
            Assert.Equal(Vector3.one, GameObject.Find("Hairsalon/Complete").transform.localScale);
        }

        [Fact]
        public void DraggingOverTheHairPaintsThePresetAndOverTheFaceNothing()
        {
            TestGame.Start();
            // Both textures are set before entering so the salon loads the uniform colours: the
            // brush has alpha 100 and the hair pattern alpha 200.
            SetArt("test/hair_brush_01", new Color32(200, 200, 200, 100));
            SetArt("role/hair/common/textures/girl_hair_001", new Color32(100, 200, 50, 200));
            TabTale.Store.MarkBoughtForTest("FullVersion");
            TallenorMainController.EnterScene(TallenorSceneID.Hairsalon);
            EngineHost.Run(1.5f);
            Show("HairColor");
            EngineHost.Click("hairsalon_color_001");

            // A drag over the face leaves the layer fully transparent and the hair not updated.
            EngineHost.Drag(Face, Face + new Vector2(20, 0));
            Assert.DoesNotContain(HairLayer, pixel => pixel.a > 0);
            Assert.False(Object.FindObjectOfType<HairSalonRoleControl>().hair_updated);

            EngineHost.Drag(Hair, Hair + new Vector2(20, 0));
            // The worked example (gaps/hair.md): brush alpha 100 * 2.31 = 231, capped by the pattern's 200; overlay of
            // (100, 200, 50) with (200, 200, 200).
            Assert.Equal(new Color32(156, 232, 78, 200), HairLayer[44 * 64 + 32]);
            Assert.True(Object.FindObjectOfType<HairSalonRoleControl>().hair_updated);
        }

        [Fact]
        public void ATwoFingerDragOfTenPixelsTurnsTheModelFiveDegrees()
        {
            Enter();
            // The drag starts past its 5-pixel tolerance at the sixth pixel; the ten after it turn the model.
            EngineHost.Drag(Body, Body + new Vector2(16, 0), 16, 2);
            // Five degrees the other way reads as 355 because eulerAngles wraps to the 0 to 360
            // range; the turn is checked to 1 decimal place, and the drag paints nothing.
            Assert.Equal(355f, Role.transform.eulerAngles.y, 1);
            Assert.DoesNotContain(HairLayer, pixel => pixel.a > 0);
        }

        [Fact]
        public void TheStylistSuggestsALockedShapeWhoseTapAfterATabSwitchPicksItInTheList()
        {
            Enter();
            Show("HairColor");
            // The 1000 coins pay for whatever shape is offered. After five idle seconds the bubble
            // offers a shape whose texture_index isn't 1, and the colour list still holds 20
            // buttons.
            TestGame.Gld.RoleProfileUnit.IncreaseMainRoleCurrency(1000);
            EngineHost.Run(5f);
            HairSalonItemButton bubble = AdviceContorl.m_AdviceControl.CurShow.GetComponent<HairSalonItemButton>();
            Assert.NotEqual(1, bubble.texture_index);
            Assert.Equal(20, Children(Grid).Length);

            // Tapping the bubble switches to the shape tab, buys the shape, and counts one shown
            // suggestion and one click event.
            EngineHost.Click(bubble.name);
            EngineHost.Run(2.5f);
            Assert.NotNull(GameObject.Find("Hairsalon/Panel/Tabs/HairDress/Selected"));
            Assert.True(TallenorRoot.GetInstance<TallenorDressStateModel>().IsItemPurchased(bubble.ItemID));
            Assert.Equal(1, AdviceContorl.m_AdviceControl.ShowNum);
            Assert.Single(TestGame.Events("Stylist_Suggestion_Clicked"));
        }

        [Fact]
        public void SetHairDressesTheShapeAndPaintsTheColourAndLoadHairPutsTheHairKeptOnLeavingBackWhereTheSalonShowsItWorn()
        {
            Enter();
            SetArt("role/hair/common/textures/girl_hair_003", new Color32(100, 200, 50, 200));
            // SetHair wears shape 3 and paints preset 5 over the whole layer.
            HairPaintTool.SetHair(Role, 3, 5);
            Assert.True(Role.Dress.ItemIsDressed("girl_hair_003"));
            // Preset 5 (hue 80): (100, 200, 50) becomes (61, 91, 0), laid over the white brush: (122, 182, 0).
            Assert.All(HairLayer, pixel => Assert.Equal(new Color32(122, 182, 0, 200), pixel));

            EngineHost.Click("Back");
            // After leaving, shape 2 with preset 1 is set. LoadHair then restores the hair kept on
            // leaving, so girl_hair_002 isn't worn and the layer holds preset 5's colour again.
            HairPaintTool.SetHair(Role, 2, 1);
            HairSalonRoleControl.LoadHair(Role);
            Assert.False(Role.Dress.ItemIsDressed("girl_hair_002"));
            Assert.All(HairLayer, pixel => Assert.Equal(new Color32(122, 182, 0, 200), pixel));

            // The salon reopens with the kept shape 3 marked selected, and clicking the free first
            // shape wears girl_hair_001.
            TallenorMainController.EnterScene(TallenorSceneID.Hairsalon);
            EngineHost.Run(1.5f);
            Assert.NotNull(GameObject.Find(Grid + "/HairDress3/Selected"));
            EngineHost.Click("HairDress1");
            Assert.True(Role.Dress.ItemIsDressed("girl_hair_001"));
        }

        [Fact]
        public void ReplaceHueSetsTheHueAndFixesSaturationAndLight()
        {
            HairPaintingData preset2 = HairColorData.Instance.GetPaintData(2);
            HairPaintingData preset19 = HairColorData.Instance.GetPaintData(19);
            // The preset hue is divided by 359 to give the 0 to 1 value ReplaceHue takes. The
            // Color result is cast to Color32 for an exact byte compare; preset 2 turns (100, 200,
            // 50) into (91, 17, 0).
            Assert.Equal(new Color32(91, 17, 0, 255), (Color32)TallenorColorBlend.ReplaceHue(new Color32(100, 200, 50, 255), preset2.hue / 359f, preset2.saturationFix, preset2.lightFix));
            // Grey stays all but grey with the silver preset's saturation (0.01), its light lifted to 0.577.
            Assert.Equal(new Color32(146, 146, 148, 255), (Color32)TallenorColorBlend.ReplaceHue(new Color32(128, 128, 128, 255), preset19.hue / 359f, preset19.saturationFix, preset19.lightFix));
        }

        [Fact]
        public void ColourPresetsAreLookedUpFromOneAndNullOutOfRange()
        {
            // Presets are numbered 1 to 20. Preset 1 keeps the hue, both ends resolve to their own
            // index, and 0 and 21 give null.
            Assert.False(HairColorData.Instance.GetPaintData(1).replaceHue);
            Assert.Equal(new[] { 1, 20 }, new[] { 1, 20 }.Select(i => HairColorData.Instance.GetPaintData(i).index));
            Assert.Null(HairColorData.Instance.GetPaintData(0));
            Assert.Null(HairColorData.Instance.GetPaintData(21));
        }

        [Fact]
        public void WithoutTheFullVersionTheSalonIsLockedUntilItIsBought()
        {
            TestGame.Start();
            TestGame.Gld.SceneUnit.SetAllFirstFlowStateCompleted();
            TallenorMainController.EnterScene(TallenorSceneID.Hairsalon);
            EngineHost.Run(1.5f);
            // Without the full version the SceneLock popup covers the salon: the tab click is
            // refused and a drag doesn't paint.
            Assert.NotNull(GameObject.Find("SceneLock"));
            Assert.False(EngineHost.Click("HairColor"));
            EngineHost.Drag(Hair, Hair + new Vector2(20, 0));
            Assert.False(Object.FindObjectOfType<HairSalonRoleControl>().hair_updated);
            // The stylist's bubble is under the lock popup's mask too.
            EngineHost.Run(7.5f);
            Assert.False(EngineHost.Click(AdviceContorl.m_AdviceControl.CurShow.name));
            // The coins stay at 1000 and no click event is logged, so nothing was bought through
            // the bubble.
            Assert.Equal(1000, TestGame.Gld.GLDStateModel.MainRoleCurrency);
            Assert.Empty(TestGame.Events("Stylist_Suggestion_Clicked"));

            TabTale.Store.MarkBoughtForTest("FullVersion");
            // Dispatching the store update signal tells the salon about the purchase. One step
            // later the lock is gone and the tab accepts clicks.
            TallenorRoot.GetInstance<TallenorStoreUpdateStateSignal>().Dispatch();
            EngineHost.Step();
            Assert.Null(GameObject.Find("SceneLock"));
            Assert.True(EngineHost.Click("HairColor"));
            EngineHost.Click("Back");
            Assert.Equal(TallenorSceneID.Map, TallenorRoot.GetInstance<GameGlobalData>().CurSceneID);
            // Leaving the salon here gives no heart bonus event.
            Assert.Empty(TestGame.Events("Heart_Bonus_Won"));
        }
    }
}
