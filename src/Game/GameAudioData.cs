/*
 * Holds the Resources paths of voice clips as static string fields, each under voice/ and named
 * after the speaker and the moment, as in player@pose_01. Callers read a field and load the clip
 * by that path. The fields are not readonly, so any code may reassign a path at run time.
 */
namespace Game
{
    // The voices played with the role's animations, by their path under Resources.
    public static class GameAudioData
    {
        /// <summary>
        /// Numbered variants of one moment share a prefix and differ only in the trailing number,
        /// here 01 to 03.
        /// </summary>
        public static string player_photo_01 = "voice/player@photo_01";
        public static string player_photo_02 = "voice/player@photo_02";
        public static string player_photo_03 = "voice/player@photo_03";
        public static string player_dress_clothes = "voice/player@dress_clothes";
        public static string player_dress_shoes = "voice/player@dress_shoes";
        public static string player_pose_01 = "voice/player@pose_01";
        public static string player_pose_02 = "voice/player@pose_02";
        public static string player_pose_03 = "voice/player@pose_03";
        public static string player_vote_select = "voice/player@vote_select";
        public static string player_vote_win = "voice/player@vote_win";
        public static string player_lose01 = "voice/player@lose01";
        public static string player_lose02 = "voice/player@lose02";
        public static string player_congratulate01 = "voice/player@congratulate01";
        public static string player_congratulate02 = "voice/player@congratulate02";
        public static string player_trying01 = "voice/player@trying01";
        public static string player_trying02 = "voice/player@trying02";
        public static string player_dress_nolike = "voice/player@dress_nolike";
        /// <summary>
        /// The only path under the player02 prefix rather than player, and it has no number.
        /// </summary>
        public static string player02_pose = "voice/player02@pose";
        /// <summary>
        /// Five variants, 01 to 05, of the same personal-prop moment.
        /// </summary>
        public static string player_personal_prop_01 = "voice/player@personal_prop_01";
        public static string player_personal_prop_02 = "voice/player@personal_prop_02";
        public static string player_personal_prop_03 = "voice/player@personal_prop_03";
        public static string player_personal_prop_04 = "voice/player@personal_prop_04";
        public static string player_personal_prop_05 = "voice/player@personal_prop_05";
    }
}
