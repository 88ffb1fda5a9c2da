/*
 * Drives the started game through the six dress-up scenes with xUnit, clicking, dragging and
 * advancing the engine by simulated seconds. It then checks the item grid, the worn clothes, coin,
 * video and store unlocks, and the saved purchase state. Each fact starts the game through
 * TestGame and enters a scene. EngineHost.Run must pass a little time before the scene's UI can be
 * found by path. The static helpers read the current role and the dress purchase model from
 * TallenorRoot, so they only work after a game has been started.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZenmeNia;
using LabelState = ZenmeNia.TallenorLockableStateControl.LabelState;

namespace Game.Tests
{
    public class DressupTests
    {
        /// <summary>
        /// All six dress-up scene IDs. The first fact walks through each one and expects the same
        /// six tabs in every scene.
        /// </summary>
        private static readonly TallenorSceneID[] DressupScenes =
        {
            TallenorSceneID.DressupCasual, TallenorSceneID.DressupDesigner, TallenorSceneID.DressupDesigner2,
            TallenorSceneID.DressupParty, TallenorSceneID.DressupSummer, TallenorSceneID.DressupUrban
        };

        /// <summary>
        /// The current role is read again on each access, so it follows whatever role the running
        /// game holds after a restart.
        /// </summary>
        private static TallenorRoleEntity Role
        {
            get { return TallenorRoot.GetInstance<TallenorRoleControl>().CurRole; }
        }

        private static TallenorDressStateModel DressState
        {
            get { return TallenorRoot.GetInstance<TallenorDressStateModel>(); }
        }

        // The started game in a dress-up scene, with a tab chosen.
        private static void EnterCasual(string category)
        {
            TestGame.Start();
            TallenorMainController.EnterScene(TallenorSceneID.DressupCasual);
            // The entered scene gets a tenth of a second to build its canvas before the tab is
            // clicked by name.
            EngineHost.Run(0.1f);
            EngineHost.Click(category);
        }

        private static Transform Find(string path)
        {
            // GameObject.Find returns null for a path that doesn't exist, so reading transform
            // then throws a NullReferenceException; paths are relative to the scene's canvas.
            return GameObject.Find("DressupScene/Canvas/" + path).transform;
        }

        private static GameButtonStateControl Lock(string itemId)
        {
            // The lock control sits on a child of the grid item named after the item ID, so each
            // item's label state can be read on its own.
            return Find("ItemScroll/Grid/" + itemId).GetComponentInChildren<GameButtonStateControl>();
        }

        [Fact]
        public void EachDressupSceneListsTheSixCategoriesAndTheChosenTabsItems()
        {
            TestGame.Start();
            foreach (TallenorSceneID sceneId in DressupScenes)
            {
                TallenorMainController.EnterScene(sceneId);
                EngineHost.Run(0.1f);
                TallenorUISelectableButton[] tabs = Find("Categories").GetComponentsInChildren<TallenorUISelectableButton>();
                // Tabs are compared by object name in hierarchy order; the fourth tab, sock,
                // carries the icon_socks sprite.
                Assert.Equal(new[] { "dress", "bottom", "shoes", "sock", "top", "accessories" }, tabs.Select(tab => tab.name));
                Assert.Equal("icon_socks", tabs[3].MainImage.sprite.name);
                Assert.True(tabs[0].IsSelected);
                // Each scene fills the grid with its first tab's items, so the grid has at least
                // one child.
                Assert.NotEmpty(Find("ItemScroll/Grid").Cast<Transform>());
            }

            TallenorMainController.EnterScene(TallenorSceneID.DressupCasual);
            EngineHost.Run(0.1f);
            EngineHost.Click("top");
            // The top tab lists three items in this order. Clicking it swaps its background to the
            // focus sprite and clears the dress tab's selection.
            Assert.Equal(new[] { "top_01", "top_07", "top_08" }, Find("ItemScroll/Grid").Cast<Transform>().Select(item => item.name));
            Assert.Equal("common_category_btn_focus", Find("Categories/top").GetComponent<Image>().sprite.name);
            Assert.False(Find("Categories/dress").GetComponent<TallenorUISelectableButton>().IsSelected);
            // One engine step lets the grid's layout place the items before the position of
            // top_07, the second slot, is read.
            EngineHost.Step();
            Assert.Equal(new Vector3(-10, -90, 0), Find("ItemScroll/Grid/top_07").localPosition);
            // No resource failed to load and nothing threw during the whole walk through the
            // scenes.
            Assert.DoesNotContain(EngineHost.Log, line => line.Contains("couldn't be loaded"));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void AnOwnedTopIsWornAndTakenOffAndACoinTopUnlocksOnlyWithEnoughCoins()
        {
            EnterCasual("top");
            // top_01 is owned from the start. One click wears it, shows its Select marker, plays
            // dress_clothes and marks dress-up styling done; a second click takes it off.
            EngineHost.Click("top_01");
            Assert.True(Role.Dress.ItemIsDressed("top_01"));
            Assert.True(Find("ItemScroll/Grid/top_01/Select").gameObject.activeSelf);
            Assert.Equal("dress_clothes", Role.Animation.CurrAnimData.AnimName);
            Assert.True(TestGame.Gld.GLDStateModel.ContestPlaceChanceStateDic["ChangeStylingItem"]);
            Assert.True(TestGame.Gld.SceneUnit.IsStylingSceneCompleted(GameGLDStylingSceneType.Dressup));
            EngineHost.Click("top_01");
            Assert.False(Role.Dress.ItemIsDressed("top_01"));

            // After 39 added coins top_07 still shows its Price label. Six more (45 in all) unlock
            // and wear it. top_08 instead shows GetFree, the video unlock.
            TestGame.Gld.RoleProfileUnit.IncreaseMainRoleCurrency(39);
            EngineHost.Click("top_07");
            Assert.Equal(LabelState.Price, Lock("top_07").m_LabelState);
            TestGame.Gld.RoleProfileUnit.IncreaseMainRoleCurrency(6);
            EngineHost.Click("top_07");
            Assert.Equal(LabelState.None, Lock("top_07").m_LabelState);
            Assert.True(Role.Dress.ItemIsDressed("top_07"));
            EngineHost.Click("top_08");
            Assert.Equal(LabelState.GetFree, Lock("top_08").m_LabelState);

            // After the restart, the 5 coins left and the purchase of top_07 come from saved
            // state, and the bought top is worn again on a click at no new cost.
            TestGame.Restart();
            Assert.Equal(5, TestGame.Gld.GLDStateModel.MainRoleCurrency);
            Assert.True(DressState.IsItemPurchased("top_07"));
            TallenorMainController.EnterScene(TallenorSceneID.DressupCasual);
            EngineHost.Run(0.1f);
            EngineHost.Click("top");
            EngineHost.Click("top_07");
            Assert.True(Role.Dress.ItemIsDressed("top_07"));
            EngineHost.Click("Back");
            Assert.Equal(TallenorSceneID.Map, TallenorRoot.GetInstance<GameGlobalData>().CurSceneID);
            // Leaving for the map hides the role's object.
            Assert.False(Role.gameObject.activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void WorkUnlocksByVideoOnlyWhenOneIsReadyByStoreOnlyWhenBoughtAndFreeAtOnce()
        {
            EnterCasual("top");
            // With a video ready, clicking the GetFree item top_08 buys it at once.
            TabTale.RewardedAds.MakeVideoReadyForTest();
            EngineHost.Click("top_08");
            Assert.True(DressState.IsItemPurchased("top_08"));

            EngineHost.Click("accessories");
            EngineHost.Click("earring_01");
            // earring_01 stays at the Lock label until the store item for all items is marked
            // bought; the next click then buys it.
            Assert.Equal(LabelState.Lock, Lock("earring_01").m_LabelState);
            TabTale.Store.MarkBoughtForTest(TallenorStoreID.AllItems.ToString());
            EngineHost.Click("earring_01");
            Assert.True(DressState.IsItemPurchased("earring_01"));

            // A coin item at no price is got at once; with an unlock key the whole key is unlocked, for every item under it.
            GameButtonStateControl free = Lock("necklace_01");
            free.UnlockKey = "accessories";
            free.InitState(new TallenorLockableItemData { itemId = "necklace_01", lockType = TallenorLockType.Coins }, DressState);
            Assert.Equal(LabelState.GetFree, free.m_LabelState);
            free.Work();
            Assert.True(DressState.IsItemPurchased("accessories"));
            int coins = TestGame.Gld.GLDStateModel.MainRoleCurrency;
            GameButtonStateControl other = Lock("bracelet_01");
            other.UnlockKey = "accessories";
            other.InitState(new TallenorLockableItemData { itemId = "bracelet_01", price = 90, lockType = TallenorLockType.Coins }, DressState);
            // Because it shares the bought key, bracelet_01 reads as purchased in InitState even
            // at a price of 90, and no coins are taken.
            Assert.True(other.IsPurchased);
            Assert.Equal(coins, TestGame.Gld.GLDStateModel.MainRoleCurrency);
        }

        [Fact]
        public void EachLockStateIsSavedUnderItsOwnName()
        {
            TestGame.Start();
            // Nail purchases are saved under the nail model's own name, so after the restart the
            // dress model doesn't report them.
            new NailStateModel().SetItemPurchased("nailsalon_Ring_002");
            TestGame.Restart();
            Assert.True(new NailStateModel().IsItemPurchased("nailsalon_Ring_002"));
            Assert.False(DressState.IsItemPurchased("nailsalon_Ring_002"));
        }

        [Fact]
        public void TheSuggestionsCloseButtonHidesItAndTheNextComesAfterFiveIdleSeconds()
        {
            TestGame.Start();
            // Marking every first flow completed lets the stylist's suggestions run; after 10 s a
            // bubble is showing.
            TestGame.Gld.SceneUnit.SetAllFirstFlowStateCompleted();
            TallenorMainController.EnterScene(TallenorSceneID.DressupCasual);
            EngineHost.Run(10f);
            AdviceContorl advice = AdviceContorl.m_AdviceControl;
            Assert.Equal(Vector3.one, advice.transform.Find("Bubble/CloseButton").localScale);
            Assert.True(EngineHost.Click("CloseButton"));
            EngineHost.Run(1f);
            // Unity's overloaded == is true for a destroyed object, so this passes once the closed
            // bubble is destroyed, where Assert.Null would not.
            Assert.True(advice.CurShow == null);
            // Six more idle seconds pass the five that the next suggestion waits for.
            EngineHost.Run(6f);
            Assert.True(advice.CurShow != null && advice.CurShow.activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void DraggingTheItemListScrollsItWithoutWearingTheItem()
        {
            EnterCasual("top");
            // A 200-pixel upward drag that starts on top_01 moves the grid by 200 (to 3 decimal
            // places) and is not taken as a click.
            EngineHost.DragObject("top_01", new Vector2(0, 200));
            Assert.Equal(200f, Find("ItemScroll/Grid").localPosition.y, 3);
            Assert.False(Role.Dress.ItemIsDressed("top_01"));
        }
    }
}
