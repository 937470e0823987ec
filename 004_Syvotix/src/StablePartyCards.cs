/*
 * Maps up to four runtime slots to distinct card numbers 0–3, where the list index is the runtime
 * slot and the value is its card. Inserting or removing a slot shifts the slots after it but keeps
 * each remaining slot's card.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Syvotix
{
    public sealed class StablePartyCards
    {
        readonly List<int> cards = new List<int>(4);
        public int Count => cards.Count;
        public int CardForRuntime(int slot) => slot < 0 || slot >= cards.Count ? -1 : cards[slot];
        public int RuntimeForCard(int card) => card < 0 || card >= 4 ? -1 : cards.IndexOf(card);
        /// <summary>
        /// With all four cards taken this yields 0, which is in use; EnsureCount and Insert reach
        /// it only while fewer than four are held.
        /// </summary>
        public int FirstFree => Enumerable.Range(0, 4).FirstOrDefault(c => !cards.Contains(c));
        public void Reset() => cards.Clear();
        /// <summary>
        /// Shrinking drops slots from the end, and growing fills them with the lowest unused cards.
        /// </summary>
        public void EnsureCount(int count)
        {
            if (count < 0 || count > 4) throw new ArgumentOutOfRangeException(nameof(count));
            while (cards.Count > count) cards.RemoveAt(cards.Count - 1);
            while (cards.Count < count) cards.Add(FirstFree);
        }
        public bool Insert(int slot, int requestedCard = -1)
        {
            if (cards.Count >= 4 || slot < 0 || slot > cards.Count) return false;
            int card = requestedCard >= 0 ? requestedCard : FirstFree;
            // A requested card above 3 or already held is refused. For example, with cards [0,2],
            // Insert(1) picks free card 1 and gives [0,1,2].
            if (card > 3 || cards.Contains(card)) return false;
            cards.Insert(slot, card);
            return true;
        }
        public bool Remove(int slot)
        { if (slot < 0 || slot >= cards.Count) return false; cards.RemoveAt(slot); return true; }
        public int[] Snapshot() => cards.ToArray();
    }
}
