namespace Game
{
    // The voices played with the role's animations, by their path under Resources.
    public static class GameAudioData
    {
        public static string player_photo_01 = "voice/player@photo_01";
        public static string player_photo_02 = "voice/player@photo_02";
        public static string player_photo_03 = "voice/player@photo_03";
        public static string player_dress_clothes = "voice/player@dress_clothes";
        public static string player_dress_shoes = "voice/player@dress_shoes";
    }
}
