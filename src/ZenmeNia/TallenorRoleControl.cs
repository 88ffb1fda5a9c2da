using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace ZenmeNia
{
    // The game's roles; CurRole is the player's character, kept over scene loads.
    public class TallenorRoleControl
    {
        private TallenorRoleEntity m_CurRole;

        public TallenorRoleEntity CurRole
        {
            get
            {
                if (m_CurRole == null)
                {
                    GameObject role = new GameObject("MainRole");
                    role.SetActive(false);
                    Object.DontDestroyOnLoad(role);
                    m_CurRole = role.AddComponent<TallenorRoleEntity>();
                    m_CurRole.Dress = new TallenorRoleDress(TallenorRoleDressHolder.Load("Config/RoleDress"));
                }
                return m_CurRole;
            }
        }
    }

    public class TallenorRoleEntity : MonoBehaviour
    {
        public TallenorRoleDress Dress { get; set; }
    }

    public class TallenorRoleDress
    {
        public TallenorRoleDress(TallenorRoleDressHolder dressHolder)
        {
            DressHolder = dressHolder;
        }

        public TallenorRoleDressHolder DressHolder { get; private set; }
    }

    // The dress catalogue of a role: its scene groups, each with item ids by category.
    public class TallenorRoleDressHolder
    {
        public string id;
        public List<TallenorRoleDressSceneHolder> sceneHolders = new List<TallenorRoleDressSceneHolder>();

        public static TallenorRoleDressHolder Load(string path)
        {
            return JsonMapper.ToObject<TallenorRoleDressHolder>(Resources.Load<TextAsset>(path).text);
        }

        public List<TallenorRoleDressSceneHolder> GetSceneHoldersContainItem(string itemId)
        {
            return sceneHolders.FindAll(sceneHolder => sceneHolder.ContainsItem(itemId));
        }
    }

    public class TallenorRoleDressSceneHolder
    {
        public string id;
        public Dictionary<string, List<string>> items = new Dictionary<string, List<string>>();

        public bool ContainsItem(string itemId)
        {
            foreach (List<string> categoryItems in items.Values)
            {
                if (categoryItems.Contains(itemId))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
