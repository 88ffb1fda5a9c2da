/*
 * Hands out ids without repeats within a round: a list of the ids not yet drawn is refilled when
 * it runs empty, and a read of RandomId takes one out at random.
 */
using System.Collections.Generic;

namespace ZenmeNia
{
    // Draws the ids 0..Count-1 in a random order, each once, then starts a new round.
    public class TallenorRandomIdGenerator
    {
        private readonly List<int> m_Left = new List<int>();

        public TallenorRandomIdGenerator(int count)
        {
            Count = count;
        }

        public int Count { get; private set; }

        public int RandomId
        {
            get
            {
                // The list is refilled only after every id of the round has been drawn, so with
                // Count 3, three reads give 0, 1 and 2 in some order, and the next read may repeat
                // the last one.
                if (m_Left.Count == 0)
                {
                    for (int i = 0; i < Count; i++)
                    {
                        m_Left.Add(i);
                    }
                }
                // Unity's integer Range excludes its upper bound, so the index stays within the
                // list.
                int index = UnityEngine.Random.Range(0, m_Left.Count);
                int id = m_Left[index];
                m_Left.RemoveAt(index);
                return id;
            }
        }
    }
}
