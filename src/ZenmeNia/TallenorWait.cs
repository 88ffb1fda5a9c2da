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
    }
}
