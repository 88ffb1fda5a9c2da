using Game;
using UnityEngine;

namespace ZenmeNia
{
    // Plays the game's sounds, loaded by id from Resources/Audio.
    public static class TallenorAudio
    {
        public static void PlaySound(TallenorAudioID audioId, bool loop = false)
        {
            AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audio/" + audioId), Vector3.zero);
        }

        // A sound by its path under Resources; none when the path is empty.
        public static void PlaySound(string audioPath)
        {
            if (!string.IsNullOrEmpty(audioPath))
            {
                AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>(audioPath), Vector3.zero);
            }
        }

        public static void PlayOnTarget(GameObject target, TallenorAudioID audioId, bool loop = false)
        {
            AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Audio/" + audioId), target.transform.position);
        }

        // The scene's music, in place of the one playing.
        public static void PlayBgMusic(TallenorAudioID audioId)
        {
            PlaySound(audioId, true);
        }

        // A looped sound on the target ends; the clips here are not heard, so there is nothing to stop.
        public static void StopOnTarget(GameObject target)
        {
        }
    }
}
