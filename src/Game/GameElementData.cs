namespace Game
{
    public enum GameElementType
    {
        State
    }

    // An element of the game that a request is about, such as the reward a rewarded video is for.
    public class GameElementData
    {
        public GameElementData(GameElementType type, string key, int value)
        {
            this.type = type;
            this.key = key;
            this.value = value;
        }

        public GameElementType type;
        public string key;
        public int value;
    }
}
