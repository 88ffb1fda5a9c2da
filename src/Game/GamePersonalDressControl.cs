/*
 * Draws random outfit items for a role and delivers them to a dress panel, and dresses the role in
 * generated suits. Init builds one random-index generator per dress category, pooling that
 * category's item holders across all of the role's scene holders. The lever button or the delivery
 * box asks for a random selection of five offsets times four rounds. The delivery box then shows
 * it in groups of five that fly to the panel, with the next group shown each time the panel
 * reports a full group. A separate path collocates a matching suit around one item, adds a random
 * hairstyle, and can revert both.
 */
using UnityEngine;
using TabTale;
using System;
using System.Collections.Generic;
using System.Collections;
using ZenmeNia;

namespace Game {
    public class GamePersonalDressControl : GamePersonalControlBase {
        protected override void AddListeners() {
            base.AddListeners();
            this.dressPanelGroupFillFullSignal.AddListener(this.OnDressPanelGroupFillFull);
            this.uIButtonClickSignal.AddListener(this.OnButtonClick);
        }

        protected override void RemoveListeners() {
            this.dressPanelGroupFillFullSignal.RemoveListener(this.OnDressPanelGroupFillFull);
            this.uIButtonClickSignal.RemoveListener(this.OnButtonClick);
            base.RemoveListeners();
        }

        public override void Init(GamePersonalSceneManager owner) {
            base.Init(owner);
            // Init must run before any delivery or lever use, since the generators and the dress
            // holder are set here.
            this.m_Role = this.Owner.CurRole;
            this.m_RoleDressHolder = this.m_Role.Dress.DressHolder;

            this.InitDressConfigs();
            this.InitDressIdGenerators();

            this.InitDelivery();
        }

        void InitDressIdGenerators() {
            // Merges holders of one category across scenes. Example: "dress" with 3 holders in one
            // scene and 2 in another gives a pool of 5. Categories with no holders get no entry at
            // all.
            var categoryItemHolders = new Dictionary<string, List<TallenorRoleDressItemHolder>>(m_DressCategoryIds.Length);
            this.m_RoleDressHolder.sceneHolders.ForEach(sceneHolder => {
                for (int i = 0; i < m_DressCategoryIds.Length; i++) {
                    string categoryId = m_DressCategoryIds[i];
                    var holders = sceneHolder.GetItemHolders(categoryId);
                    if (holders == null || holders.Count <= 0) {
                        continue;
                    }
                    if (categoryItemHolders.ContainsKey(categoryId)) {
                        categoryItemHolders[categoryId].AddRange(holders);
                    }
                    else {
                        categoryItemHolders.Add(categoryId, new List<TallenorRoleDressItemHolder>(holders));
                    }
                }
            });
            this.m_CategoryItemIdGenerators = new Dictionary<TallenorRandomIdGenerator, List<TallenorRoleDressItemHolder>>(categoryItemHolders.Count);
            categoryItemHolders.ForEach((categoryId, itemHolders) => {
                // Each generator is sized to its category's pool, so the indexes it returns stay
                // valid for that list.
                this.m_CategoryItemIdGenerators.Add(new TallenorRandomIdGenerator(itemHolders.Count), itemHolders);
            });
        }

        List<TallenorRoleDressItemHolder> GetRandomDressItemHolders(int count) {
            List<TallenorRoleDressItemHolder> collectedItemHolders = new List<TallenorRoleDressItemHolder>(count);

            int generatedCount = 0;
            // Ceiling division spreads the request across categories. With 20 items and 3
            // categories this gives 7, so the categories contribute 7, 7 and 6 before
            // generatedCount stops the loop.
            int categoryItemCount = (count + this.m_CategoryItemIdGenerators.Count - 1) / this.m_CategoryItemIdGenerators.Count;
            this.m_CategoryItemIdGenerators.ForEach((idGenerator, categoryItemHolders) => {
                if (idGenerator.Count <= 0 || generatedCount >= count) {
                    return;
                }
                for (int i = 0; i < categoryItemCount; i++) {
                    collectedItemHolders.Add(categoryItemHolders[idGenerator.RandomId]);
                    generatedCount++;
                    if (generatedCount >= count) {
                        break;
                    }
                }
            });
            var randomOrderedItemHolders = new List<TallenorRoleDressItemHolder>(collectedItemHolders.Count);
            // Reorders the collected holders by drawing indexes from a new generator sized to the
            // list. This keeps the same length and mixes the categories rather than grouping them.
            TallenorRandomIdGenerator orderGenerator = new TallenorRandomIdGenerator(collectedItemHolders.Count);
            for (int i = 0; i < collectedItemHolders.Count; i++) {
                randomOrderedItemHolders.Add(collectedItemHolders[orderGenerator.RandomId]);
            }
            return randomOrderedItemHolders;
        }

        [Inject]
        public GamePersonalInitDressPanelSignal initDressPanelSignal {
            get;
            set;
        }

        [Inject]
        public GamePersonalDressPanelGroupFillFullSignal dressPanelGroupFillFullSignal {
            get;
            set;
        }

        [Inject]
        public GamePersonalDeliveryItemFlyToDressPanel deliveryItemFlyToDressPanel {
            get;
            set;
        }

        [Inject]
        public GoldUpdateSignal mGoldUpdateSignal {
            get;
            set;
        }

        void InitDelivery() {
            this.m_DeliveryBox.Init();
        }

        public void ShowDelivery() {
            this.m_DeliveryBox.Show();
        }

        public void OpenDelivery() {
            this.CancelIdlePosData();
            this.m_DeliveryBox.Open(() => {
                // Runs only after the box's open animation completes.
                Owner.FadeBgMask( 0.75f, 0.5f, true, null );
                // From here on, each group flies to the panel by itself after a delay instead of
                // waiting for a tap.
                this.m_ShouldFlyToPanelAutomatically = true;
                this.gldControl.StateUnit.UpdateContestPlaceChanceState(GameGLDContestPlaceChanceType.UsingSpecialDelivery, true);
                this.InitDeliveryItemDatas();
                this.ShowNextDressItemGroup();
                int times = 0;
                if (GameCenterData.Instance.PersonalStylistTimes(out times))
                {
                    mGoldUpdateSignal.Dispatch(times, false);
                }
            });
        }

        public bool IsTouchDelivery(Collider collider) {
            return this.m_DeliveryBox.IsTouched(collider);
        }

        void InitDeliveryItemDatas() {
            var canvas = this.m_DeliveryItemParent.GetComponentInParent<Canvas>();

            // Turns the local offset above the box into world space. It then maps that point from
            // the main camera to the canvas camera and into the item parent's local space. z is
            // zeroed so the items sit on the canvas plane.
            this.m_DeliveryItemShowPos = this.m_DeliveryBox.transform.TransformPoint(this.m_DeliveryShowItemOffset);
            this.m_DeliveryItemShowPos = TallenorRay.ConvertCameraPos(this.m_DeliveryItemShowPos, Camera.main, canvas.worldCamera);
            this.m_DeliveryItemShowPos = this.m_DeliveryItemParent.InverseTransformPoint(this.m_DeliveryItemShowPos);
            this.m_DeliveryItemShowPos.z = 0f;

            // 5 offsets × 4 rounds = 20 holders, delivered as four groups of five.
            this.m_DeliveryItemHolders = GetRandomDressItemHolders(this.m_ShowDressTargetOffsets.Length * this.m_ShowDressTimes);
            this.m_ShowedDeliveryItemIndex = 0;

            this.initDressPanelSignal.Dispatch(this.m_DeliveryItemHolders, false);
        }

        void ShowNextDressItemGroup() {
            // Caps the group at the holders left. With 20 holders and index 15, it shows indexes
            // 15–19.
            var targetIndexMax = Mathf.Min(this.m_ShowedDeliveryItemIndex + this.m_ShowDressTargetOffsets.Length, this.m_DeliveryItemHolders.Count);
            this.m_ShowedDeliveryItems = new List<GamePersonalDeliveryItem>(targetIndexMax - this.m_ShowedDeliveryItemIndex);
            int i = 0;
            while (this.m_ShowedDeliveryItemIndex < targetIndexMax) {
                var item = TallenorLoad.Instantiate<GamePersonalDeliveryItem>(this.m_DeliveryItemPrefab, this.m_DeliveryItemParent, TallenorLoad.TransStayOption.Non);
                item.Init(
                    this.m_DeliveryItemHolders[this.m_ShowedDeliveryItemIndex],
                    this.m_DeliveryItemShowPos,
                    this.m_ShowDressTargetOffsets[i]
                );
                this.m_ShowedDeliveryItems.Add(item);
                i++;
                this.m_ShowedDeliveryItemIndex++;
            }
            if (this.m_ShouldFlyToPanelAutomatically) {
                this.m_IsDeliveryItemNeedTouchForFly = false;
                // Waits one second so the items are seen at the box before they fly.
                this.StartCoroutine(TallenorWait.WaitForTime(1f, () => {
                    this.StartCoroutine(this.DressItemsFlyToPanel());
                }));
            }
            else {
                // Without auto-fly, a scene-mask tap (OnButtonClick) starts the flight.
                this.m_IsDeliveryItemNeedTouchForFly = true;
            }
        }

        void OnDressPanelGroupFillFull() {
            // The panel's full-group signal drives the next round. Once all holders are shown,
            // nothing reopens the box.
            if (this.m_ShowedDeliveryItemIndex < this.m_DeliveryItemHolders.Count) {
                this.m_DeliveryBox.OpenAgain(() => {
                    this.ShowNextDressItemGroup();
                });
            }
        }

        void MoveOutDelivery() {
            this.m_DeliveryBox.Hide(() => {
                Owner.FadeBgMask( 0.0f, 0.5f, false, null );
                if (this.onDeliveryMovedOut != null) {
                    this.onDeliveryMovedOut();
                }
            });
        }

        IEnumerator DressItemsFlyToPanel() {
            for (int i = 0; i < this.m_ShowedDeliveryItems.Count; i++) {
                this.deliveryItemFlyToDressPanel.Dispatch(this.m_ShowedDeliveryItems[i]);
                yield return new WaitForSeconds(0.05f);
            }
            // Once the last group has flown (index 20 of 20), the box moves out and
            // onDeliveryMovedOut fires after its hide animation.
            if (this.m_ShowedDeliveryItemIndex >= this.m_DeliveryItemHolders.Count) {
                this.MoveOutDelivery();
            }
            yield break;
        }

        [Inject]
        public TallenorAssetControl assetControl {
            get;
            set;
        }

        [Inject]
        public GameGLDControl gldControl {
            get;
            set;
        }

        void InitDressConfigs() {
            this.m_CategoryCollocteWays = new List<HashSet<string>>(2);
            // Two outfit patterns: a dress with shoes, or a top with bottom and shoes. "shoes"
            // belongs to both.
            this.m_CategoryCollocteWays.Add(new HashSet<string>(new string[] { "dress", "shoes" }));
            this.m_CategoryCollocteWays.Add(new HashSet<string>(new string[] { "top", "bottom", "shoes" }));
        }

        List<string> CollocateDressesForItem(string itemId) {
            var mainItemHolder = this.assetControl.ConfigHolder.GetItemHolder(itemId);
            if (mainItemHolder == null) {
                return null;
            }
            // The item's category is its parent holder's id.
            var mainCategoryId = mainItemHolder.ParentHolder.id;

            // For a shoes item both patterns match and one is picked at random. For a dress item
            // only the first matches. Null is returned when the item is unknown, no pattern fits,
            // or no scene holds the item.
            var collocatedCategoryIds = this.m_CategoryCollocteWays.FindAll(way => way.Contains(mainCategoryId));
            if (collocatedCategoryIds == null || collocatedCategoryIds.Count <= 0) {
                return null;
            }
            var selectedCategoryIds = collocatedCategoryIds[UnityEngine.Random.Range(0, collocatedCategoryIds.Count)];

            var sceneHolders = this.m_RoleDressHolder.GetSceneHoldersContainItem(mainCategoryId, itemId);
            if(sceneHolders == null || sceneHolders.Count <= 0) {
                return null;
            }
            var selectedRoleSceneHolder = sceneHolders[UnityEngine.Random.Range(0, sceneHolders.Count)];
            // The main item is always first, and ShowMainDressEffect depends on that.
            var randomItemIds = new List<string>(selectedCategoryIds.Count) { itemId };
            selectedCategoryIds.ForEach(categoryId => {
                // The main item's own category is already filled.
                if (categoryId == mainCategoryId) {
                    return;
                }
                var itemHolders = selectedRoleSceneHolder.GetItemHolders(categoryId);
                if (itemHolders == null || itemHolders.Count <= 0) {
                    return;
                }
                var selectedIndex = UnityEngine.Random.Range(0, itemHolders.Count);
                var selectedLinkdedItemHolder = itemHolders[selectedIndex].LinkedDressItemHolder;
                //for simple case: just check main item conflicts with linked item
                if (selectedLinkdedItemHolder.IsCoverLayerConflicted(mainItemHolder)) {
                    // A conflicting pick leaves that category out, so a suit can have fewer items
                    // than its pattern.
                    return;
                }
                randomItemIds.Add(selectedLinkdedItemHolder.id);
            });
            return randomItemIds;
        }

        [SerializeField]
        string[] m_DressCategoryIds = new string[] { "dress", "top", "bottom", "shoes" };

        [SerializeField][Header("Delivery")]
        GamePersonalDeliveryBox m_DeliveryBox;

        [SerializeField]
        Transform m_DeliveryItemParent;

        [SerializeField]
        GameObject m_DeliveryItemPrefab;

        /// <summary>
        /// Number of delivery rounds; with the offsets' length it sets how many holders are drawn.
        /// </summary>
        int m_ShowDressTimes = 4;

        /// <summary>
        /// One slot per item in a group, in canvas units from the show position. The array length
        /// sets the group size.
        /// </summary>
        Vector3[] m_ShowDressTargetOffsets = new Vector3[] {
            new Vector3( 280f, 150f, 0f ),
            new Vector3( 140f, 160f, 0f ),
            new Vector3( 0f, 170f, 0f ),
            new Vector3( -140f, 160f, 0f ),
            new Vector3( -280f, 150f, 0f )
        };

        Vector3 m_DeliveryItemShowPos;

        /// <summary>
        /// Offset in the delivery box's local space where items appear.
        /// </summary>
        Vector3 m_DeliveryShowItemOffset = new Vector3( 0f, 0.0765f, 0f );

        List<TallenorRoleDressItemHolder> m_DeliveryItemHolders;

        List<GamePersonalDeliveryItem> m_ShowedDeliveryItems;

        int m_ShowedDeliveryItemIndex = 0;

        bool m_IsDeliveryItemNeedTouchForFly;

        bool m_ShouldFlyToPanelAutomatically;

        public Action onDeliveryMovedOut;

        TallenorRoleEntity m_Role;

        List<HashSet<string>> m_CategoryCollocteWays;

        /// <summary>
        /// Suit from GenerateDressSuitForItem; SwitchDressSuit appends hair ids so
        /// ResumeOriginalDress removes them as well.
        /// </summary>
        List<string> m_CurrDressItemIds;

        TabTale.Pair<int, int> m_CurrHairData;

        /// <summary>
        /// Null until a random hair has replaced another random hair. Null here means
        /// ResumeOriginalDress reloads the role's saved hair.
        /// </summary>
        TabTale.Pair<int, int> m_LastHairData;

        Dictionary<TallenorRandomIdGenerator, List<TallenorRoleDressItemHolder>> m_CategoryItemIdGenerators;

        TallenorRoleDressHolder m_RoleDressHolder;

        public void GenerateDressSuitForItem(string itemId) {
            // An item that can't be collocated gives an empty suit, so only the hair changes.
            this.m_CurrDressItemIds = this.CollocateDressesForItem(itemId) ?? new List<string>();
        }

        public void SwitchDressSuit() {
            // Needs GenerateDressSuitForItem first, since it fills m_CurrDressItemIds.
            this.m_Role.Dress.AddDressItem(this.m_CurrDressItemIds, null);
            // On the first switch the current hair is still null, so a later resume falls back to
            // the saved hair.
            this.m_LastHairData = this.m_CurrHairData;
            this.m_CurrHairData = this.gldControl.RoleProfileUnit.GetRandomHairData();
            HairPaintTool.SetHair(this.m_Role, this.m_CurrHairData.First, this.m_CurrHairData.Second);
            // Records the hair ids now worn so they are removed along with the suit.
            this.m_CurrDressItemIds.AddRange(this.m_Role.Dress.GetDressIdsByCategory("hair"));
        }

        public void ResumeOriginalDress() {
            this.m_Role.Dress.RemoveDressItem(this.m_CurrDressItemIds, null);
            // Cleared, so ShowMainDressEffect does nothing until a new suit is generated.
            this.m_CurrDressItemIds = null;
            if (this.m_LastHairData != null) {
                this.m_CurrHairData = this.m_LastHairData;
                HairPaintTool.SetHair(this.m_Role, this.m_CurrHairData.First, this.m_CurrHairData.Second);
            }
            else {
                this.m_CurrHairData = null;
                HairSalonRoleControl.LoadHair(this.m_Role);
            }
        }

        public void ShowMainDressEffect() {
            if (this.m_CurrDressItemIds == null || this.m_CurrDressItemIds.Count <= 0) {
                return;
            }
            // Index 0 is the main item the suit was built around.
            var holder = this.m_Role.Dress.GetDressItem(this.m_CurrDressItemIds[0]);
            holder.ItemRenderers.ForEach(renderer => {
                var smre = TallenorSkinnedMeshEffect.Create(renderer);
                // Moves each effect and its children to layer 9. The click sound plays once per
                // renderer.
                smre.transform.SetSelfAndChildLayer(9);
                TallenorAudio.PlaySound(TallenorAudioID.Button_Click_07, false);
            });
        }

        [Inject]
        public TallenorUIButtonClickSignal uIButtonClickSignal {
            get;
            set;
        }

        void OnButtonClick(TallenorUINormalButton button) {
            switch (button.ButtonID) {
                case TallenorUIButtonID.Personal_DressLever:
                    this.Owner.Flurry_ClientPreparation("Lever_Pooled");
                    this.Owner.ShowButtonCompleteEffect(TallenorUIButtonID.Common_Next);
                    // Each pull draws a fresh random selection of the same size as a delivery (20
                    // holders) and sends it with the flag set to true.
                    var dressItemHolders = this.GetRandomDressItemHolders(this.m_ShowDressTargetOffsets.Length * this.m_ShowDressTimes);
                    this.initDressPanelSignal.Dispatch(dressItemHolders, true);
                break;
                case TallenorUIButtonID.Personal_SceneMask:
                    // Taps count only while a shown group is waiting to be flown.
                    if (!this.m_IsDeliveryItemNeedTouchForFly) {
                        return;
                    }
                    this.m_IsDeliveryItemNeedTouchForFly = false;
                    // After the first tap, later groups fly on their own.
                    this.m_ShouldFlyToPanelAutomatically = true;
                    this.StartCoroutine(this.DressItemsFlyToPanel());
                break;
            }
        }

        [Inject]
        public GameSceneIdleSetPosDataSignal sceneIdleSetPosDataSignal {
            get;
            set;
        }

        [Inject]
        public GameSceneIdleRemovePosDataSignal sceneIdleRemovePosDataSignal {
            get;
            set;
        }

        void SendIdlePosData(float startInterval) {
            var idlePos = new TallenorInCameraPos(this.m_DeliveryBox.transform.position);
            var posArr = new IGameSceneIdlePos[] {
                new GameSceneIdleTapPos(idlePos)
            };
            // Registers a tap prompt at the delivery box's position under the delivery key, with
            // startInterval passed along. OpenDelivery removes it through CancelIdlePosData.
            this.sceneIdleSetPosDataSignal.Dispatch(new GameSceneIdlePosData( GamePersonalConfigData.IDLE_KEY_DELIVERY, 5f, posArr ), startInterval, false);
        }

        void CancelIdlePosData() {
            this.sceneIdleRemovePosDataSignal.Dispatch(GamePersonalConfigData.IDLE_KEY_DELIVERY);
        }

        public void ShowDeliveryIdlePrompt(float startInterval) {
            this.SendIdlePosData(startInterval);
        }
    }
}
