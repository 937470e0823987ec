/*
 * Deals random hero ids from a shuffle bag holding the full catalog in sorted order, so each hero
 * is dealt once per pass before any repeats, and a given seed reproduces the sequence. NextHeroes
 * deals one to four distinct heroes per call and refills the bag whenever it runs out, even
 * part-way through a party.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syvotix.Progression;

namespace Syvotix
{
    public sealed class TestHeroSelection
    {
        public const bool EnabledByDefault = true;
        readonly Random random; readonly string[] heroes;
        string[] bag;
        int cursor;
        public int Seed { get; }
        public long DrawnCount { get; private set; }
        public int RemainingInBag => bag != null ? bag.Length - cursor : heroes.Length;
        public string[] EligibleHeroIds => (string[])heroes.Clone();
        public static string ModeLabel(bool russian)
        {
            return russian ? "ТЕСТОВЫЙ РЕЖИМ · СЛУЧАЙНЫЕ ГЕРОИ" : "TEST MODE · RANDOM HEROES";
        }

        public TestHeroSelection(int? seed = null)
        {
            // Without a seed, one is taken from the first four bytes of a new GUID.
            Seed = seed ?? BitConverter.ToInt32(Guid.NewGuid().ToByteArray(), 0);
            random = new Random(Seed);
            heroes = MvpRunState.ImplementedHeroIds.OrderBy(id => id, StringComparer.Ordinal).ToArray();
            // The implemented ids must match the catalog count with no duplicates, or construction
            // fails.
            if (heroes.Length != HeroCatalog.Count || heroes.Distinct(StringComparer.Ordinal).Count() != heroes.Length)
                throw new InvalidOperationException("Test hero selection requires the complete 26-hero catalog.");
        }

        public string[] NextHeroes(int count)
        {
            if (count < 1 || count > 4) throw new ArgumentOutOfRangeException(nameof(count));
            // This guards DrawnCount against overflowing.
            if (DrawnCount > long.MaxValue - count) throw new InvalidOperationException("Test hero selection count capacity reached.");
            var result = new string[count];
            var selected = new HashSet<string>(StringComparer.Ordinal);
            for (int index = 0; index < count; index++)
            {
                if (bag == null || cursor == bag.Length) Shuffle();
                // After a refill part-way through a party, the next bag entry may already be in
                // this party. In that case the first unused entry after it is swapped to the
                // cursor: if the party holds A and the refilled bag starts A, B, then B is dealt
                // and A stays in the bag.
                int exact = cursor;
                while (exact < bag.Length && selected.Contains(bag[exact])) exact++;
                if (exact == bag.Length) throw new InvalidOperationException("Test hero party exhausted eligible catalog.");
                var exactId = bag[cursor]; bag[cursor] = bag[exact]; bag[exact] = exactId;
                result[index] = bag[cursor++];
                selected.Add(result[index]);
            }
            DrawnCount += count;
            return result;
        }

        void Shuffle()
        {
            bag = (string[])heroes.Clone(); cursor = 0;
            // Fisher–Yates shuffle over a fresh copy of the sorted catalog.
            for (int index = bag.Length - 1; index > 0; index--)
            {
                int exact = random.Next(index + 1);
                string id = bag[index]; bag[index] = bag[exact]; bag[exact] = id;
            }
        }
    }
}
