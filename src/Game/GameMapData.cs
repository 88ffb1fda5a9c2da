using System.Collections.Generic;
using ZenmeNia;

namespace Game
{
    // The map's buildings: each one's button id, the scene it enters and the name of its collider in the map scene.
    public class GameMapData
    {
        private static readonly Dictionary<TallenorUIButtonID, TallenorSceneID> s_BtnSceneIds = new Dictionary<TallenorUIButtonID, TallenorSceneID>
        {
            { TallenorUIButtonID.Map_Btn_PersonalStylist, TallenorSceneID.PersonalStylist },
            { TallenorUIButtonID.Map_Btn_DressupCasual, TallenorSceneID.DressupCasual },
            { TallenorUIButtonID.Map_Btn_DressupDesigner, TallenorSceneID.DressupDesigner },
            { TallenorUIButtonID.Map_Btn_DressupDesigner2, TallenorSceneID.DressupDesigner2 },
            { TallenorUIButtonID.Map_Btn_DressupParty, TallenorSceneID.DressupParty },
            { TallenorUIButtonID.Map_Btn_DressupSummer, TallenorSceneID.DressupSummer },
            { TallenorUIButtonID.Map_Btn_DressupUrban, TallenorSceneID.DressupUrban },
            { TallenorUIButtonID.Map_Btn_MakeupEyes, TallenorSceneID.MakeupEyes },
            { TallenorUIButtonID.Map_Btn_MakeupFace, TallenorSceneID.MakeupFace },
            { TallenorUIButtonID.Map_Btn_Hairsalon, TallenorSceneID.Hairsalon },
            { TallenorUIButtonID.Map_Btn_NailSalon, TallenorSceneID.NailSalon },
            { TallenorUIButtonID.Map_Btn_Contest, TallenorSceneID.Contest }
        };

        public GameMapData()
        {
            MapBtnNameIdDict = new Dictionary<string, TallenorUIButtonID>();
            foreach (TallenorUIButtonID btnId in s_BtnSceneIds.Keys)
            {
                MapBtnNameIdDict[btnId.ToString()] = btnId;
            }
        }

        // Collider name -> button id.
        public Dictionary<string, TallenorUIButtonID> MapBtnNameIdDict { get; private set; }

        public TallenorSceneID GetSceneIdByBtnId(TallenorUIButtonID btnId)
        {
            return s_BtnSceneIds.GetValue(btnId);
        }

        // The building's button for a scene; NULL when the map has none.
        public TallenorUIButtonID GetBtnIdBySceneId(TallenorSceneID sceneId)
        {
            foreach (KeyValuePair<TallenorUIButtonID, TallenorSceneID> pair in s_BtnSceneIds)
            {
                if (pair.Value == sceneId)
                {
                    return pair.Key;
                }
            }
            return TallenorUIButtonID.NULL;
        }

        // The collider name of a button; empty when the map has no such button.
        public string GetNameByMapBtnId(TallenorUIButtonID btnId)
        {
            return s_BtnSceneIds.ContainsKey(btnId) ? btnId.ToString() : string.Empty;
        }
    }
}
