/*
 * Picks one random nail item to suggest to the player and shows it as a bubble button through the
 * advice control, then scrolls to and clicks the matching item in the item list when that bubble
 * is used. Suggestions come first from CurCategoryList, the categories that may still have
 * unpurchased items. A category with none left moves to FreeCategoryList, from which items not yet
 * in UIControl.UsedHistory are offered once the first list is empty. CreateThinkItem drives each
 * draw and hands itself and RemoveCategoryList to the advice control as callbacks, so later
 * suggestions and category removals are requested from there.
 */
using ZenmeNia;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using UnityEngine;

namespace Game
{
    public class NailRandomButtons : GameView
    {
        public NailUIControl UIControl;
        public TallenorScrollControl m_ItemScroll;
        /// <summary>
        /// Buttons built by AddItemButton, kept in creation order; nothing in this class removes
        /// them.
        /// </summary>
        List<GameObject> GOs = new List<GameObject>();
        /// <summary>
        /// The item picked by the last draw; null once both pools are exhausted, which stops
        /// CreateThinkItem.
        /// </summary>
        NailItemData ShowItemData;
        /// <summary>
        /// UseFree is set by RandomChargeItem when no locked category is left and is cleared at the
        /// start of RandomFreeItem. PlayFree holds the free-effect flag of the bubble that DoBubble
        /// is handling.
        /// </summary>
        bool UseFree, PlayFree;

        /// <summary>
        /// Categories that may still hold unpurchased items. It starts with all seven and loses a
        /// category when all its items are purchased or when RemoveCategoryList drops it.
        /// </summary>
        List<NailCategory> CurCategoryList = new List<NailCategory> {
            NailCategory.Shape, NailCategory.Polish, NailCategory.Sticker, NailCategory.Pattern, NailCategory.Rhinestone, NailCategory.Ring, NailCategory.Bracelets
        };

        /// <summary>
        /// Categories whose items are all purchased; empty at first and filled by RandomChargeItem.
        /// </summary>
        List<NailCategory> FreeCategoryList = new List<NailCategory> {
        };

        /// <summary>
        /// Set by the injection framework; this class uses it only to ask whether an item key is
        /// purchased.
        /// </summary>
        [Inject]
        public NailStateModel nailStateModel { get; set; }

        /// <summary>
        /// Makes the first suggestion; later ones come from the advice control calling
        /// CreateThinkItem.
        /// </summary>
        public void Init()
        {
            CreateThinkItem();
        }

        /// <summary>
        /// Callback for the advice control: drops the item's category from both pools so it is not
        /// suggested again. List.Remove does nothing for a category that is not in a list.
        /// </summary>
        void RemoveCategoryList(GameObject ItemGO)
        {
            CurCategoryList.Remove(ItemGO.transform.GetComponent<NailItemButton>().Data.category);
            FreeCategoryList.Remove(ItemGO.transform.GetComponent<NailItemButton>().Data.category);
        }

        /// <summary>
        /// Draws a random unpurchased item from a random locked category into ShowItemData. If the
        /// chosen category has none left, it moves to FreeCategoryList and the draw repeats. Each
        /// repeat removes one category, so after at most seven moves the list is empty and UseFree
        /// is set instead, leaving ShowItemData as it was.
        /// </summary>
        void RandomChargeItem()
        {

            if (CurCategoryList.Count == 0)
            {
                UseFree = true;
                return;
            }
            List< NailItemData> list = new List<NailItemData>();
            NailCategory category = CurCategoryList[Random.Range(0, CurCategoryList.Count)];
            // A category with a sort array lists its texture keys in display order, and an item's
            // sort index is its position plus one.
            int[] keys = category.GetSortArray();
            if (keys != null)
            {
                for (int i = 0, iMax = keys.Length; i < iMax; i++)
                {
                    NailItemData data = new NailItemData(category, keys[i], i + 1);
                    if (!nailStateModel.IsItemPurchased(data.key))
                    {
                        list.Add(data);
                    }
                }
            }
            else
            {
                // Without a sort array, texture indexes run from the start index up to GetCount
                // inclusive. For example, start 1 and count 3 give textures 1, 2, 3 with sort
                // indexes 1, 2, 3.
                int iMax = category.GetCount();
                int textureIndex = category.GetStartIndex();
                int indexer = 0;

                while (textureIndex <= iMax)
                {
                    NailItemData data = new NailItemData(category, textureIndex, indexer + 1);
                    if (!nailStateModel.IsItemPurchased(data.key))
                    {
                        list.Add(data);
                    }
                    textureIndex += 1;
                    indexer += 1;
                }
            }

            if (list.Count > 0)
            {
                ShowItemData = list[Random.Range(0, list.Count)];
            }
            else
            {
                CurCategoryList.Remove(category);
                FreeCategoryList.Add(category);
                RandomChargeItem();
            }
        }

        /// <summary>
        /// The same draw over FreeCategoryList, except that an item qualifies when its key is not
        /// in UIControl.UsedHistory rather than when it is unpurchased.
        /// </summary>
        void RandomFreeItem()
        {
            UseFree = false;
            // An empty free pool leaves nothing to suggest: ShowItemData is cleared, and
            // CreateThinkItem makes no suggestion.
            if (FreeCategoryList.Count == 0)
            {
                ShowItemData = null;
                return;
            }
            NailCategory category = FreeCategoryList[Random.Range(0, FreeCategoryList.Count)];
            List<NailItemData> list = new List<NailItemData>();
            int[] keys = category.GetSortArray();
            if (keys != null)
            {
                for (int i = 0, iMax = keys.Length; i < iMax; i++)
                {
                    NailItemData data = new NailItemData(category, keys[i], i + 1);
                    bool isUsed = false;
                    // Scans the whole history; a key found anywhere in it excludes the item.
                    foreach (var item in UIControl.UsedHistory)
                    {
                        if (data.key == item)
                        {
                            isUsed = true;
                        }
                    }
                    if (!isUsed)
                    {
                        list.Add(data);
                    }
                }
            }
            else
            {
                int iMax = category.GetCount();
                int textureIndex = category.GetStartIndex();
                int indexer = 0;

                while (textureIndex <= iMax)
                {
                    NailItemData data = new NailItemData(category, textureIndex, indexer + 1);
                    bool isUsed = false;
                    foreach (var item in UIControl.UsedHistory)
                    {
                        if (data.key == item)
                        {
                            isUsed = true;
                        }
                    }
                    if (!isUsed)
                    {
                        list.Add(data);
                    }
                    textureIndex += 1;
                    indexer += 1;
                }
            }
            if (list.Count > 0)
            {
                ShowItemData = list[Random.Range(0, list.Count)];
            }
            else
            {
                // A category whose items are all in UsedHistory leaves the free pool. Then the
                // draw is retried, so each call either sets ShowItemData or clears it once the
                // pool is empty.
                FreeCategoryList.Remove(category);
                RandomFreeItem();
            }
        }

        /// <summary>
        /// Fills ShowItemData from the locked pool, falls back to the free pool, and then builds a
        /// bubble button for the result.
        /// </summary>
        void CreateThinkItem()
        {
            RandomChargeItem();
            if (UseFree)
            {
                RandomFreeItem();
            }
            if (ShowItemData == null)
            {
                return;
            }

            List<GameObject> list = new List<GameObject>();
            NailItemButton pButton = NailItemButton.Create(ShowItemData, null, true);
            pButton.EnableMove = false;
            pButton.BubbleAction = OnBubbleAction;
            // Sets the bubble's placement and gives a 0.9 scale to Polish and Sticker items,
            // chosen by whether the key contains those words.
            pButton.transform.localPosition = new Vector3(-10, 18, 0);
            pButton.name = ShowItemData.key;
            if ((pButton.name.Contains("Polish") || pButton.name.Contains("Sticker")))
            {
                pButton.transform.localScale = Vector3.one * 0.9f;
            }
            // Retries while the drawn item is already the player's (no label), but only while locked
            // categories remain to draw from. Once CurCategoryList is empty, an owned item is kept
            // as the suggestion.
            if (CurCategoryList.Count > 0 && pButton.GetComponentInChildren<GameButtonStateControl>().m_LabelState == TallenorLockableStateControl.LabelState.None)
            {
                // Destroying the button before retrying keeps only one bubble alive; each retry
                // makes a fresh draw from the pools as they now stand.
                Destroy(pButton.gameObject);
                CreateThinkItem();
                return;
            }
            list.Add(pButton.gameObject);
            // Hands the single bubble to the advice control and registers callbacks, so the advice
            // control can ask for the next suggestion and report a category to drop.
            AdviceContorl.BeginAdvice(list);
            AdviceContorl.m_AdviceControl.RequestItem = CreateThinkItem;
            AdviceContorl.m_AdviceControl.UpdateCategoryList = RemoveCategoryList;
        }

        /// <summary>
        /// Builds a button for every item of a category, using the same key order and sort indexes
        /// as the draws above, and collects the buttons in GOs.
        /// </summary>
        void LoadItems(NailCategory category)
        {
            int[] keys = category.GetSortArray();
            if (keys != null)
            {
                for (int i = 0, iMax = keys.Length; i < iMax; i++)
                {
                    AddItemButton(category, keys[i], i + 1);
                }
            }
            else
            {
                int iMax = category.GetCount();
                int textureIndex = category.GetStartIndex();
                int indexer = 0;

                while (textureIndex <= iMax)
                {
                    AddItemButton(category, textureIndex, indexer + 1);
                    textureIndex += 1;
                    indexer += 1;
                }
            }
        }

        /// <summary>
        /// Creates one non-movable item button named by its key, with the same bubble handler as
        /// the suggestion.
        /// </summary>
        NailItemButton AddItemButton(NailCategory category, int textureIndex, int sortIndex)
        {
            var data = new NailItemData(category, textureIndex, sortIndex);
            var pButton = NailItemButton.Create(data, null, true);
            pButton.EnableMove = false;
            pButton.BubbleAction = OnBubbleAction;
            pButton.transform.localPosition = new Vector3(0, 23.5f, 0);
            pButton.name = data.key;
            GOs.Add(pButton.gameObject);

            return pButton;
        }

        /// <summary>
        /// When the item belongs to another category, that category's button is clicked first and
        /// DoBubble waits two seconds before acting. If no category button matches, nothing
        /// happens.
        /// </summary>
        void OnBubbleAction(NailItemButton pButton)
        {
            if (pButton.Data.category != UIControl.SelectedCategoryButton.category)
            {
                foreach (var item in UIControl.CategoryButtons)
                {
                    if (pButton.Data.category == item.category)
                    {
                        item.Click();
                        StartCoroutine(DoBubble(pButton, true));
                        break;
                    }
                }
            }
            else
            {
                StartCoroutine(DoBubble(pButton));
            }
        }


        IEnumerator DoBubble(NailItemButton pButton, bool delay = false)
        {
            // Read before the wait and before pButton is swapped for the list button, so the
            // effect follows the bubble's own flag.
            PlayFree = pButton.PlayFreeEffect;
            if (delay)
            {
                yield return new WaitForSeconds(2);
            }
            // Finds the item in the visible list by category and either sort index or texture
            // index; if none matches, the bubble button itself is used.
            foreach (var listButton in UIControl.ItemButtonList)
            {
                if (listButton.Data.category == pButton.Data.category)
                {
                    if (listButton.Data.sort_index == pButton.Data.sort_index || listButton.Data.texture_index == pButton.Data.texture_index)
                    {
                        pButton = listButton;
                        break;
                    }
                }
            }
            // Scrolls only when the item is four or more units away vertically, moving the grid
            // over 0.2 s by the item's offset from the scroll's grandparent.
            if (Mathf.Abs(pButton.transform.position.y - m_ItemScroll.transform.position.y) >= 4)
            {
                LeanTween.moveY(m_ItemScroll.GridGroup.gameObject, m_ItemScroll.GridGroup.transform.position.y - (pButton.transform.position.y - m_ItemScroll.transform.parent.parent.position.y), 0.2f);
            }

            // The 0.3 s wait outlasts the 0.2 s scroll tween, so the click comes after the scroll
            // ends.
            yield return new WaitForSeconds(0.3f);
            pButton.Click();

            if (PlayFree)
            {
                // Spawns the particle under the clicked button and plays a sound, after which
                // PlayFree is reset.
                TallenorLoad.Instantiate("particle_getfree", pButton.transform, TallenorLoad.TransStayOption.Local);
                TallenorAudio.PlaySound(TallenorAudioID.Button_Click_07);
                PlayFree = false;
            }
        }
    }
}
