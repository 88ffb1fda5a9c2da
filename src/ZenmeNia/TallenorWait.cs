using System;
using System.Collections;

namespace ZenmeNia
{
    // Coroutine helpers.
    public static class TallenorWait
    {
        // Runs the routine to its end, then calls back.
        public static IEnumerator WaitForYield(IEnumerator routine, Action onDone)
        {
            yield return routine;
            if (onDone != null)
            {
                onDone();
            }
        }

        // Waits the seconds, then calls back (when there is a callback).
        public static IEnumerator WaitForTime(float seconds, Action onDone)
        {
            yield return new UnityEngine.WaitForSeconds(seconds);
            if (onDone != null)
            {
                onDone();
            }
        }

        // Waits, a frame at a time, while the condition holds.
        public static IEnumerator WaitForFunc(Func<bool> condition)
        {
            while (condition())
            {
                yield return null;
            }
        }

        // Waits the frames, then calls back (when there is a callback).
        public static IEnumerator WaitForFrame(int frames, Action onDone)
        {
            for (int i = 0; i < frames; i++)
            {
                yield return null;
            }
            if (onDone != null)
            {
                onDone();
            }
        }
    }
}
