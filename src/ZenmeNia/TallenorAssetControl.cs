using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace ZenmeNia
{
    // The body parts a dress item covers; two items that cover a part in common can't be worn together.
    [Flags]
    public enum TallenorDressCoverLayer
    {
        None = 0,
        Top = 1,
        Bottom = 2,
        Feet = 4,
        Legs = 8,
        Neck = 16,
        Ears = 32,
        Eyes = 64,
        Wrist = 128,
        Hair = 256,
        Back = 512
    }

    // The game's assets: the dress catalogue, read once from Resources/Config/DressConfig.
    public class TallenorAssetControl
    {
        private TallenorDressConfigHolder m_ConfigHolder;

        public TallenorDressConfigHolder ConfigHolder
        {
            get
            {
                if (m_ConfigHolder == null)
                {
                    m_ConfigHolder = TallenorDressConfigHolder.Load("Config/DressConfig");
                }
                return m_ConfigHolder;
            }
        }
    }

    // The dress catalogue: the categories with their items, and each role's dress: its scene groups, each with the
    // items it offers by category and how they unlock.
    public class TallenorDressConfigHolder
    {
        public List<TallenorDressCategoryHolder> categoryHolders = new List<TallenorDressCategoryHolder>();
        public List<TallenorRoleDressHolder> roleDressHolders = new List<TallenorRoleDressHolder>();

        // Reads the catalogue and links it: each item to its category, each role's item to the catalogue's item, with
        // its order in its scene group's category.
        public static TallenorDressConfigHolder Load(string path)
        {
            JsonMapper.RegisterImporter<string, TallenorLockType>(lockType => (TallenorLockType)Enum.Parse(typeof(TallenorLockType), lockType));
            TallenorDressConfigHolder holder = JsonMapper.ToObject<TallenorDressConfigHolder>(Resources.Load<TextAsset>(path).text);
            holder.categoryHolders.ForEach(category => category.itemHolders.ForEach(item => item.ParentHolder = category));
            holder.roleDressHolders.ForEach(role => role.sceneHolders.ForEach(scene => scene.items.ForEach((categoryId, items) =>
            {
                for (int i = 0; i < items.Count; i++)
                {
                    items[i].order = i;
                    items[i].LinkedDressItemHolder = holder.GetItemHolder(items[i].id);
                }
            })));
            return holder;
        }

        public TallenorDressCategoryHolder GetCategoryHolder(string categoryId)
        {
            return categoryHolders.Find(category => category.id == categoryId);
        }

        public TallenorDressItemHolder GetItemHolder(string itemId)
        {
            foreach (TallenorDressCategoryHolder category in categoryHolders)
            {
                TallenorDressItemHolder item = category.itemHolders.Find(holder => holder.id == itemId);
                if (item != null)
                {
                    return item;
                }
            }
            return null;
        }

        public TallenorRoleDressHolder GetRoleDressHolder(string roleConfigId)
        {
            return roleDressHolders.Find(role => role.id == roleConfigId);
        }
    }

    public class TallenorDressCategoryHolder
    {
        public string id;
        // The parts its items cover, unless an item says its own ("Top, Bottom").
        public string coverLayer;
        public List<TallenorDressItemHolder> itemHolders = new List<TallenorDressItemHolder>();
    }

    public class TallenorDressItemHolder
    {
        public string id;
        public string coverLayer;

        public TallenorDressCategoryHolder ParentHolder { get; internal set; }

        public TallenorDressCoverLayer CoverLayer
        {
            get { return (TallenorDressCoverLayer)Enum.Parse(typeof(TallenorDressCoverLayer), coverLayer ?? ParentHolder.coverLayer ?? "None"); }
        }

        public bool IsCoverLayerConflicted(TallenorDressItemHolder other)
        {
            return IsCoverLayerConflicted(other.CoverLayer);
        }

        public bool IsCoverLayerConflicted(TallenorDressCoverLayer coverLayer)
        {
            return (CoverLayer & coverLayer) != TallenorDressCoverLayer.None;
        }

        // The item's icon, the sprite dress/icon/<id>.
        public void LoadIconImage(Image image, bool nativeSize)
        {
            TallenorSprite.SetSprite(image, "dress/icon/" + id, nativeSize);
        }
    }

    // A role's dress: the items it wears from the start, and its scene groups.
    public class TallenorRoleDressHolder
    {
        public string id;
        public List<string> defaultItems = new List<string>();
        public List<TallenorRoleDressSceneHolder> sceneHolders = new List<TallenorRoleDressSceneHolder>();

        // A random outfit from one of the scene groups: an item of each category in a random order, skipping one whose
        // parts are covered already (a dress or a top and a bottom); accessories only when asked for.
        public List<string> GetRandomSuitItemIds(List<string> sceneIds, bool withAccessories)
        {
            string sceneId = TallenorData.GetRandomItem(sceneIds);
            TallenorRoleDressSceneHolder scene = sceneHolders.Find(holder => holder.id == sceneId);
            List<string> categoryIds = scene.items.Keys.OrderBy(categoryId => UnityEngine.Random.value).ToList();
            List<string> itemIds = new List<string>();
            TallenorDressCoverLayer covered = TallenorDressCoverLayer.None;
            foreach (string categoryId in categoryIds)
            {
                TallenorRoleDressItemHolder item = TallenorData.GetRandomItem(scene.GetItemHolders(categoryId));
                if ((categoryId == "accessories" && !withAccessories) || item == null || item.LinkedDressItemHolder.IsCoverLayerConflicted(covered))
                {
                    continue;
                }
                covered |= item.LinkedDressItemHolder.CoverLayer;
                itemIds.Add(item.id);
            }
            return itemIds;
        }

        public List<TallenorRoleDressSceneHolder> GetSceneHoldersContainItem(string itemId)
        {
            return sceneHolders.FindAll(sceneHolder => sceneHolder.ContainsItem(itemId));
        }

        // The scene groups that offer the item in that category.
        public List<TallenorRoleDressSceneHolder> GetSceneHoldersContainItem(string categoryId, string itemId)
        {
            return sceneHolders.FindAll(sceneHolder => sceneHolder.GetItemHolders(categoryId).Exists(item => item.id == itemId));
        }
    }

    // A scene group of a role's dress (casual, party, ...): the items it offers by category id.
    public class TallenorRoleDressSceneHolder
    {
        public string id;
        public Dictionary<string, List<TallenorRoleDressItemHolder>> items = new Dictionary<string, List<TallenorRoleDressItemHolder>>();

        public List<TallenorRoleDressItemHolder> GetItemHolders(string categoryId)
        {
            return items.GetValue(categoryId) ?? new List<TallenorRoleDressItemHolder>();
        }

        public bool ContainsItem(string itemId)
        {
            foreach (List<TallenorRoleDressItemHolder> categoryItems in items.Values)
            {
                if (categoryItems.Exists(item => item.id == itemId))
                {
                    return true;
                }
            }
            return false;
        }
    }

    // An item as a role's scene group offers it: its price and how it unlocks (a free item is Non at price 0).
    public class TallenorRoleDressItemHolder
    {
        public string id;
        public int price;
        public TallenorLockType lockType;
        // Its place in its category of the scene group, from 0.
        public int order;
        public TallenorDressItemHolder LinkedDressItemHolder;
    }
}
