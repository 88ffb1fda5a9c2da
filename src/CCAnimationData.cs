using Game;
using UnityEngine;

// A role's animation clip by name, with the voice played with it and how it wraps: a looping clip plays on, any other
// reports itself finished after its length.
public class CCAnimationData
{
    public CCAnimationData(string animName)
        : this(animName, string.Empty)
    {
    }

    // A clip with a game sound (Audio/<id>) in place of a voice.
    public CCAnimationData(string animName, TallenorAudioID audioId)
        : this(animName, "Audio/" + audioId)
    {
    }

    public CCAnimationData(string animName, string audioName)
        : this(animName, audioName, WrapMode.Default)
    {
    }

    public CCAnimationData(string animName, string audioName, WrapMode wrapMode)
    {
        AnimName = animName;
        Audio = audioName;
        WrapMode = wrapMode;
    }

    public string AnimName { get; private set; }
    // The sound played with the clip, by its path.
    public string Audio { get; private set; }
    public WrapMode WrapMode { get; private set; }
}

// A scene's animations for a role: the clip to play whenever the role switches animation.
public interface ISceneAnimationData
{
    CCAnimationData GetNextAnimData();
}
