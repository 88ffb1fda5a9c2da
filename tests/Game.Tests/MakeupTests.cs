/*
 * Runs the eye and face makeup scenes of the started game and checks their tabs and item lists. It
 * covers putting items on the role's face parts or painting them into the head's layer textures,
 * coin and video locks, and the stylist's offers. It also checks the model's idle animations, the
 * return to a contest, and the catalogues behind both scenes. Each fact starts the game and enters
 * scenes through Enter, which waits half a second for the UI. Children builds its path from the
 * current scene's ID, so it only finds lists in the scene entered last. Part reads a named child
 * of the role and throws when the role lacks that part.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using ZenmeNia;
using LabelState = ZenmeNia.TallenorLockableStateControl.LabelState;

namespace Game.Tests
{
    public class MakeupTests
    {
        private static TallenorRoleEntity Role
        {
            get { return TallenorRoot.GetInstance<TallenorRoleControl>().CurRole; }
        }

        private static GameGlobalData GlobalData
        {
            get { return TallenorRoot.GetInstance<GameGlobalData>(); }
        }

        private static void Enter(TallenorSceneID scene)
        {
            TallenorMainController.EnterScene(scene);
            EngineHost.Run(0.5f);
        }

        private static string[] Children(string path)
        {
            // The scene ID's name is the root object's name, for example
            // MakeupEyes/RightAnchor/RightRoot/Tabs.
            return GameObject.Find(GlobalData.CurSceneID + "/RightAnchor/RightRoot/" + path).transform.Cast<Transform>().Select(child => child.name).ToArray();
        }

        private static string[] Items(string category, int count)
        {
            // Numbers are three digits and start at 1: Items("Eyeshadow", 3) gives Eyeshadow_001,
            // Eyeshadow_002 and Eyeshadow_003.
            return Enumerable.Range(1, count).Select(i => category + "_" + i.ToString("D3")).ToArray();
        }

        private static MakeupItemButton Item(string name)
        {
            return EngineHost.FindObject(name).GetComponent<MakeupItemButton>();
        }

        private static Material Part(string name)
        {
            // Reading material returns the renderer's own material instance, which is the one the
            // game paints.
            return Role.transform.Find(name).GetComponent<Renderer>().material;
        }

        private static string Playing
        {
            get { return Role.Animation.CurrAnimData.AnimName; }
        }

        [Fact]
        public void EachSceneListsItsCategoriesAndTheChosenOnesItems()
        {
            TestGame.Start();
            Enter(TallenorSceneID.MakeupEyes);
            // The eye scene has five tabs and opens on the first, which holds 11 eyeshadows;
            // switching tabs clears the old tab's selection.
            Assert.Equal(new[] { "Eyeshadow", "Eyebrow", "Eyelash", "Eyecolor", "ForeheadPainting" }, Children("Tabs"));
            Assert.Equal(Items("Eyeshadow", 11), Children("ItemScroll/Grid"));
            EngineHost.Click("ForeheadPainting");
            Assert.Equal(Items("ForeheadPainting", 10), Children("ItemScroll/Grid"));
            Assert.True(EngineHost.FindObject("ForeheadPainting").GetComponent<MakeupCategoryButton>().IsSelected);
            Assert.False(EngineHost.FindObject("Eyeshadow").GetComponent<MakeupCategoryButton>().IsSelected);

            Enter(TallenorSceneID.MakeupFace);
            // The face scene opens on its first tab, Eyeline, which holds 10 items.
            Assert.Equal(new[] { "Eyeline", "Cheek", "Lipgloss", "Lipstick", "Painting" }, Children("Tabs"));
            Assert.Equal(Items("Eyeline", 10), Children("ItemScroll/Grid"));
            EngineHost.Click("Lipstick");
            Assert.Equal(Items("Lipstick", 10), Children("ItemScroll/Grid"));
            Assert.DoesNotContain(EngineHost.Log, line => line.Contains("couldn't be loaded") || line.Contains("no prefab"));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void AnEyebrowIsPutOnAndRememberedACheekIsPaintedOnButNot()
        {
            TestGame.Start();
            Enter(TallenorSceneID.MakeupEyes);
            EngineHost.Click("Eyebrow");
            EngineHost.Click("Eyebrow_003");
            // An eyebrow is put on as the EyeBrow part's texture and remembered by zero-based
            // index, so Eyebrow_003 is stored as 2.
            Assert.Equal("eyebrow_003", Part("EyeBrow").mainTexture.name);
            Assert.True(MakeupRoleData.Instance.ContainsData(TallenorMakeupCategory.Eyebrow, 2));
            Assert.True(Item("Eyebrow_003").m_Selected.activeSelf);
            Assert.False(Item("Eyebrow_001").m_Selected.activeSelf);
            EngineHost.Click("Back");
            Assert.Equal(TallenorSceneID.Map, GlobalData.CurSceneID);
            // Back goes to the map and marks makeup styling done.
            Assert.True(TestGame.Gld.SceneUnit.IsStylingSceneCompleted(GameGLDStylingSceneType.Makeup));

            Enter(TallenorSceneID.MakeupFace);
            EngineHost.Click("Cheek");
            EngineHost.Click("Cheek_003");
            // A cheek paints into the head's _LayerTex0 and isn't remembered, so its index is -1.
            // Lipgloss paints into _LayerTex1, and both enter the scene's history in click order.
            Assert.Contains(((Texture2D)Part("Head").GetTexture("_LayerTex0")).GetPixels32(), pixel => pixel.a > 0);
            Assert.Equal(-1, MakeupRoleData.Instance.GetTextureIndex(TallenorMakeupCategory.Cheek));
            EngineHost.Click("Lipgloss");
            EngineHost.Click("Lipgloss_003");
            Assert.Contains(((Texture2D)Part("Head").GetTexture("_LayerTex1")).GetPixels32(), pixel => pixel.a > 0);
            Assert.Equal(new[] { "Cheek_003", "Lipgloss_003" }, Object.FindObjectOfType<MakeupNewControl>().m_MakeupHistory);

            // Coming back, the list shows the remembered eyebrow; the contest wipes a role's painted makeup.
            Enter(TallenorSceneID.MakeupEyes);
            EngineHost.Click("Eyebrow");
            // Entering again shows the remembered eyebrow selected.
            Assert.True(Item("Eyebrow_003").m_Selected.activeSelf);
            // Resetting clears both painted layers but keeps the eyebrow texture.
            TestGame.Gld.ClientUnit.ResetRoleMakeup(Role, false);
            Assert.Null(Part("Head").GetTexture("_LayerTex0"));
            Assert.Null(Part("Head").GetTexture("_LayerTex1"));
            Assert.Equal("eyebrow_003", Part("EyeBrow").mainTexture.name);
        }

        [Fact]
        public void ItemsLockByPlaceAndTheModelsOwnEyebrowIsThePlayers()
        {
            TestGame.Start();
            Enter(TallenorSceneID.MakeupEyes);
            EngineHost.Click("Eyebrow");
            LabelState[] labels = Items("Eyebrow", 4).Select(name => EngineHost.FindObject(name).GetComponentInChildren<GameButtonStateControl>().m_LabelState).ToArray();
            // Locks go by place: the first eyebrow is owned, the second and third are video items,
            // and the fourth costs coins.
            Assert.Equal(new[] { LabelState.None, LabelState.GetFree, LabelState.GetFree, LabelState.Price }, labels);
            Assert.Equal(MakeupItemButton.LabelStateType.Normal, Item("Eyebrow_001").LabelState);

            // A video item waits for a video; a coin item for its coins, which it takes as it is put on, once.
            EngineHost.Click("Eyebrow_002");
            EngineHost.Click("Eyebrow_004");
            // Neither click put anything on, because no video was ready and there were no coins.
            Assert.Null(Part("EyeBrow").mainTexture);
            TestGame.Gld.RoleProfileUnit.IncreaseMainRoleCurrency(100);
            // With 100 coins added, the click takes exactly 100 and leaves 0. It logs once and
            // records only Eyebrow_004, since the refused clicks left no history.
            EngineHost.Click("Eyebrow_004");
            Assert.Equal("eyebrow_004", Part("EyeBrow").mainTexture.name);
            Assert.Single(EngineHost.Log, line => line.StartsWith("MainRole makeup Eyebrow_004"));
            Assert.Equal(new[] { "Eyebrow_004" }, Object.FindObjectOfType<MakeupNewControl>().m_MakeupHistory);
            Assert.Equal(0, TestGame.Gld.GLDStateModel.MainRoleCurrency);
            Assert.True(TallenorRoot.GetInstance<TallenorDressStateModel>().IsItemPurchased("Eyebrow_004"));
        }

        [Fact]
        public void AfterFiveIdleSecondsTheStylistOffersAnUnownedItemWhichATapSwitchesToAndPutsOn()
        {
            TestGame.Start();
            Enter(TallenorSceneID.MakeupFace);
            TestGame.Gld.RoleProfileUnit.IncreaseMainRoleCurrency(1000);
            TabTale.RewardedAds.MakeVideoReadyForTest();
            // There is no impression after 4 idle seconds and one by 5.5, which fits the
            // five-second wait.
            EngineHost.Run(4f);
            AdviceContorl advice = AdviceContorl.m_AdviceControl;
            Assert.Empty(TestGame.Events("Stylist_Suggestion_Impression"));
            EngineHost.Run(1.5f);
            Assert.Single(TestGame.Events("Stylist_Suggestion_Impression"));
            string offered = advice.CurShow.name;
            TallenorMakeupItemData item = advice.CurShow.GetComponentInChildren<MakeupItemButton>().MakeupItemData;
            // The offered item is one not yet bought.
            Assert.False(TallenorRoot.GetInstance<TallenorDressStateModel>().IsItemPurchased(offered));

            // The tap gets the item (a coin item takes its coins) and puts it on.
            EngineHost.Click(offered);
            EngineHost.Run(2f);
            // The tap counts one shown suggestion, switches the list to the item's category and
            // puts the item on as the only history entry.
            Assert.Equal(1, advice.ShowNum);
            Assert.Equal(item.Category, Object.FindObjectOfType<GameMakeupUIControl>().CurCategoryButton.CategoryData.Category);
            Assert.Equal(new[] { offered }, Object.FindObjectOfType<MakeupNewControl>().m_MakeupHistory);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheStylistOffersNoneOnceEveryItemIsOnAndARejectedPickLeavesNothing()
        {
            TestGame.Start();
            Enter(TallenorSceneID.MakeupEyes);
            // 10000 coins and a ready video let coin and video items be got while every item of
            // every tab is clicked.
            TestGame.Gld.RoleProfileUnit.IncreaseMainRoleCurrency(10000);
            TabTale.RewardedAds.MakeVideoReadyForTest();
            foreach (string category in new[] { "Eyeshadow", "Eyebrow", "Eyelash", "Eyecolor", "ForeheadPainting" })
            {
                EngineHost.Click(category);
                foreach (string name in Children("ItemScroll/Grid"))
                {
                    EngineHost.Click(name);
                }
            }
            // The history holds 51 entries, one per item put on, with 11 eyeshadows and 10
            // forehead paintings among them.
            Assert.Equal(51, Object.FindObjectOfType<MakeupNewControl>().m_MakeupHistory.Count);
            // With every item on, six idle seconds bring no offer.
            EngineHost.Run(6f);
            Assert.Empty(TestGame.Events("Stylist_Suggestion_Impression"));
            Assert.Empty(EngineHost.Exceptions);

            // Coming back, owned items are offered; seed 9 first draws the worn eyebrow, whose rejected pick leaves nothing.
            Enter(TallenorSceneID.MakeupEyes);
            // Seeding Unity's random generator fixes the order of the draws.
            UnityEngine.Random.InitState(9);
            EngineHost.Run(6f);
            Assert.Equal("Eyeshadow_002", AdviceContorl.m_AdviceControl.CurShow.name);
            // The rejected eyebrow draw leaves no bubble object behind, and the offer falls to an
            // eyeshadow.
            Assert.Null(EngineHost.FindObject("Eyebrow_010"));
        }

        [Fact]
        public void TheModelStandsByAndNodsInTurnAndOnlyStandsByWhileItemsArePaintedOn()
        {
            TestGame.Start();
            Enter(TallenorSceneID.MakeupFace);
            // When idle, the model stands by for 3 s, nods for 2 s and repeats: standby at 0 and 5
            // s, a nod at 3 and 8 s.
            Assert.Equal("girl_face_standby", Playing);
            EngineHost.Run(3f);
            Assert.Equal("girl_face_nod", Playing);
            EngineHost.Run(2f);
            Assert.Equal("girl_face_standby", Playing);
            EngineHost.Run(3f);
            Assert.Equal("girl_face_nod", Playing);

            EngineHost.Click("Cheek");
            // Four cheek clicks 2.5 s apart keep standby for 10 s, where idle it would have nodded
            // by 3 s; 4 s after the last click it nods.
            for (int i = 0; i < 4; i++)
            {
                EngineHost.Click("Cheek_003");
                Assert.Equal("girl_face_standby", Playing);
                EngineHost.Run(2.5f);
                Assert.Equal("girl_face_standby", Playing);
            }
            EngineHost.Run(4f);
            Assert.Equal("girl_face_nod", Playing);
        }

        [Fact]
        public void BackGoesToTheContestThatSentHereWhoseRivalsGetEyeColours()
        {
            TestGame.Start();
            // Seed 2 fixes the random draws made during the contest flow.
            UnityEngine.Random.InitState(2);
            Enter(TallenorSceneID.Contest);
            // Free and then btnBonusMU lead from the contest to the eye makeup scene.
            EngineHost.Click("Free");
            EngineHost.Run(0.5f);
            EngineHost.Click("btnBonusMU");
            EngineHost.Run(0.5f);
            Assert.Equal(TallenorSceneID.MakeupEyes, GlobalData.CurSceneID);
            EngineHost.Click("Eyeshadow_003");
            EngineHost.Click("Back");
            EngineHost.Run(1f);
            // Back returns to the contest that sent the player here, where the bonus makeup panel
            // shows its Ok state and both rivals wear eye colour textures.
            Assert.Equal(TallenorSceneID.Contest, GlobalData.CurSceneID);
            Assert.True(EngineHost.FindObject("BonusMU").transform.Find("Ok").gameObject.activeSelf);
            foreach (string rival in new[] { "Tallenor_Left", "Tallenor_Right" })
            {
                Assert.StartsWith("eyecolor_", EngineHost.FindObject(rival).transform.Find("Eye").GetComponent<Renderer>().material.mainTexture.name);
            }
        }

        [Fact]
        public void CatalogueLookupsGiveNullForAnAbsentCategoryAndTheHeadLayersTheirTextures()
        {
            GameMakeupFaceData face = new GameMakeupFaceData();
            GameMakeupEyesData eyes = new GameMakeupEyesData();
            // A catalogue returns null for a category it lacks: the face has no eyebrow, the eyes
            // have no cheek, and the face has no forehead painting list. The face's eyeshadow list
            // has 10 items.
            Assert.Null(face.GetCategoryData(TallenorMakeupCategory.Eyebrow));
            Assert.Null(eyes.GetCategoryData(TallenorMakeupCategory.Cheek));
            Assert.Null(face.GetItemList(TallenorMakeupCategory.ForeheadPainting));
            Assert.Equal(10, face.GetItemList(TallenorMakeupCategory.Eyeshadow).Count);
            // Index 9 is the tenth forehead painting, whose path ends in _010.
            Assert.Equal("texture/forehead/forehead painting_010", eyes.GetItemList(TallenorMakeupCategory.ForeheadPainting)[9].m_TexturePath);

            // Head layers map to _LayerTex plus their layer number, while the head itself and
            // EyeLine have no layer property name.
            Assert.Equal("_LayerTex1", face.GetMaterialProperty(TallenorMakeupPaintLayer.Head_Layer1));
            Assert.Equal("_LayerTex3", eyes.GetMaterialProperty(TallenorMakeupPaintLayer.Head_Layer3));
            Assert.Equal("", face.GetMaterialProperty(TallenorMakeupPaintLayer.Head));
            Assert.Equal("", eyes.GetMaterialProperty(TallenorMakeupPaintLayer.EyeLine));

            TallenorMakeupCategoryPaintData_PaintTexture lipstick = (TallenorMakeupCategoryPaintData_PaintTexture)face.GetCategoryData(TallenorMakeupCategory.Lipstick).PaintData;
            // Lipstick paints through the lipgloss mask, and forehead painting uses no mask.
            Assert.Equal("mask/lipgloss_mask", lipstick.paintMaskPath);
            Assert.Equal("", ((TallenorMakeupCategoryPaintData_PaintTexture)eyes.GetCategoryData(TallenorMakeupCategory.ForeheadPainting).PaintData).paintMaskPath);
            // Eyebrow and Eyecolor share one paint data object rather than equal copies.
            Assert.Same(eyes.GetCategoryData(TallenorMakeupCategory.Eyebrow).PaintData, eyes.GetCategoryData(TallenorMakeupCategory.Eyecolor).PaintData);
        }
    }
}
