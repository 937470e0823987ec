/*
 * Holds the serializable state of one progression run: the hero ids split into alive and lost
 * lists, the hero held by each of up to four player slots, which maps are done and the current
 * level, plus per-level rescue drops, rifts, story and NPC resource records. Create builds a run
 * and fills every slot; AddPlayer, AssignPlayer, MarkPlayerDead, Recruit and ResolveRescue then
 * change the roster while the run is neither completed nor failed. CompleteLevel and SelectLevel
 * move across the MapCount maps and drop the stored mission snapshot when the level changes.
 * IsValid checks the whole state, but first runs MigrateLegacyCampaign and prunes stale hero
 * selections, so it also rewrites fields. In Iron mode a death is permanent and can fail the run;
 * in Campaign mode it only empties the slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace Syvotix.Progression
{
    [Serializable]
    public sealed class MvpRunState
    {
        /// <summary>
        /// Bounds levelIndex and every completed map index; the run counts as completed exactly
        /// when completedMaps holds MapCount distinct entries.
        /// </summary>
        public const int MapCount = 69;
        /// <summary>
        /// ResolveRescue draws from this array in this order, and its length caps alive.Count +
        /// lost.Count in IsValid.
        /// </summary>
        static readonly string[] Supported = { "H01", "H02", "H09", "H13", "H20", "H22", "H03", "H04", "H05", "H06", "H07", "H08", "H10", "H11", "H12", "H14", "H15", "H16", "H17", "H18", "H19", "H21", "H23", "H24", "H25", "H26" };
        /// <summary>
        /// In Iron mode slot i starts with IronStart[i]: Create takes the first playerCount entries
        /// and AddPlayer indexes by the current playerCount, which stays below 4, so four entries
        /// cover every slot.
        /// </summary>
        static readonly string[] IronStart = { "H09", "H01", "H02", "H13" };
        [SerializeField] private string campaignRunId;
        [SerializeField] private MvpResourceState resources = new();
        [SerializeField] private MvpMissionSnapshot missionSnapshot;
        /// <summary>
        /// This flag, not a null check, decides whether missionSnapshot counts; every path that
        /// clears one clears the other.
        /// </summary>
        [SerializeField] private bool hasMissionSnapshot;
        /// <summary>
        /// Create writes 3; MigrateLegacyCampaign lifts 0 to 2 and 2 to 3, and IsValid rejects any
        /// other value.
        /// </summary>
        [SerializeField] private int campaignRevision;
        [SerializeField] private string mapGeometryVersion;
        /// <summary>
        /// Bit n set means slot n is detached; IsValid allows only the low playerCount bits, e.g.
        /// with 2 players the mask is at most 3.
        /// </summary>
        [SerializeField] private int detachedMask;
        [SerializeField] private MvpDifficulty difficulty;
        [SerializeField] private MvpLifeMode mode;
        [SerializeField] private int playerCount;
        [SerializeField] private int levelIndex;
        [SerializeField] private List<int> completedMaps = new();
        [SerializeField] private List<int> companionSlots = new();
        [SerializeField] private int encounterSeed;
        [SerializeField] private bool completed;
        [SerializeField] private bool failed;
        /// <summary>
        /// alive and lost never share an id once IsValid passes, and in Campaign mode lost must
        /// stay empty.
        /// </summary>
        [SerializeField] private List<string> alive = new();
        [SerializeField] private List<string> lost = new();
        [SerializeField] private List<RescueDrop> rescueDrops = new();
        [SerializeField] private List<MvpRiftState> rifts = new();
        [SerializeField] private List<MvpStoryState> stories = new();
        [SerializeField] private List<MvpNpcResourceState> npcResources = new();
        public MvpRunState() { }
        [SerializeField] private string[] players;
        [SerializeField] private string[] selectedCampaignHeroIds;
        /// <summary>
        /// A snapshot is accepted only if it is valid for the current levelIndex and run id;
        /// CompleteLevel, and SelectLevel to a different level, discard it.
        /// </summary>
        public MvpMissionSnapshot MissionSnapshot => hasMissionSnapshot ? missionSnapshot : null; public void StoreMissionSnapshot(MvpMissionSnapshot snapshot) { if (snapshot == null || !snapshot.Valid(levelIndex, CampaignRunId)) throw new ArgumentException("Invalid hero mission snapshot."); missionSnapshot = snapshot; hasMissionSnapshot = true; }
        /// <summary>
        /// A stored id that is not a 32-hex-digit "N" guid is replaced on first read, and the new
        /// id is kept for every later read.
        /// </summary>
        public string CampaignRunId { get { if (!Guid.TryParseExact(campaignRunId, "N", out _)) campaignRunId = Guid.NewGuid().ToString("N"); return campaignRunId; } }
        public MvpResourceState Resources => resources ?? (resources = new MvpResourceState());
        /// <summary>
        /// An empty version reads as the fixed legacy tag, while Create always writes its own tag.
        /// </summary>
        public string MapGeometryVersion => string.IsNullOrEmpty(mapGeometryVersion) ? "legacy034" : mapGeometryVersion;
        public MvpDifficulty Difficulty => difficulty;
        public MvpLifeMode Mode => mode;
        public int PlayerCount => playerCount;
        public bool IsCompanion(int slot) => companionSlots != null && companionSlots.Contains(slot);
        /// <summary>
        /// Bits for slots outside 0..playerCount-1 never count, so a leftover bit cannot detach a
        /// missing slot; slot 2 tests mask bit 4.
        /// </summary>
        public bool IsPlayerDetached(int slot) => slot >= 0 && slot < playerCount && (detachedMask & (1 << slot)) != 0;
        /// <summary>
        /// Detaching also drops the companion flag, keeping the IsValid rule that no companion slot
        /// is detached; it returns false if the slot is already detached and, unlike
        /// ReattachPlayer, works on an ended run.
        /// </summary>
        public bool DetachPlayer(int slot) { CheckSlot(slot); if (IsPlayerDetached(slot)) return false; detachedMask |= 1 << slot; companionSlots?.Remove(slot); return true; }
        public bool ReattachPlayer(int slot) { CheckSlot(slot); if (completed || failed || !IsPlayerDetached(slot)) return false; detachedMask &= ~(1 << slot); return true; }
        /// <summary>
        /// Remove before Add keeps each slot in companionSlots at most once.
        /// </summary>
        public void SetCompanion(int slot, bool enabled) { CheckSlot(slot); if (enabled && IsPlayerDetached(slot)) throw new ArgumentException("Reattach a player slot before assigning an AI companion."); companionSlots ??= new(); companionSlots.Remove(slot); if (enabled) companionSlots.Add(slot); }
        /// <summary>
        /// In Iron mode the new slot's IronStart hero joins alive unless it is already alive or
        /// lost, and the call fails if every alive hero is already in a slot. Example: one Iron
        /// player on IronStart[0]; adding a second puts IronStart[1] into alive, which no slot
        /// holds, so slot 1 is created and assigned it.
        /// </summary>
        public bool AddPlayer(bool companion = false)
        {
            if (completed || failed || playerCount >= 4) return false;
            if (mode == MvpLifeMode.Iron)
            {
                string start = IronStart[playerCount];
                if (!lost.Contains(start) && !alive.Contains(start)) alive.Add(start);
                if (!alive.Any(id => !players.Contains(id))) return false;
            }
            // players grows before playerCount is incremented, and the count rises before
            // SetCompanion and AssignPlayer run, so CheckSlot accepts the new slot.
            Array.Resize(ref players, playerCount + 1);
            int slot = playerCount++;
            if (selectedCampaignHeroIds != null) Array.Resize(ref selectedCampaignHeroIds, playerCount);
            // The new slot always starts attached, whatever bit was left in the mask.
            detachedMask &= ~(1 << slot);
            SetCompanion(slot, companion);
            AssignPlayer(slot);
            return true;
        }
        public int LevelIndex => levelIndex;
        public bool Completed => completed;
        public bool Failed => failed;
        public IEnumerable<int> CompletedMapIndices => completedMaps.ToArray();
        public bool HasCompletedMap(int index) => completedMaps.Contains(index);
        /// <summary>
        /// Zero is swapped for the same fixed nonzero seed that Create uses, so a seed of 0 is
        /// never reported.
        /// </summary>
        public int EncounterSeed => encounterSeed != 0 ? encounterSeed : 4346447;
        /// <summary>
        /// A copy is returned, so callers cannot change slot assignments through it.
        /// </summary>
        public string[] PlayerHeroIds => (string[])players.Clone();
        public string SelectedCampaignHeroId(int slot)
        {
            CheckSlot(slot);
            string id = selectedCampaignHeroIds != null && slot < selectedCampaignHeroIds.Length ? selectedCampaignHeroIds[slot] : null;
            // A stored selection reads as null once the hero is unsupported or no longer alive,
            // e.g. after being lost.
            return SupportedHero(id) && alive != null && alive.Contains(id) ? id : null;
        }
        public bool SetSelectedCampaignHero(int slot, string id)
        {
            CheckSlot(slot);
            // A null or empty id clears the slot's selection; any other id must be supported and
            // alive.
            if (!string.IsNullOrEmpty(id) && (!SupportedHero(id) || !alive.Contains(id))) return false;
            // The array is created or resized to playerCount before writing, since AddPlayer only
            // resizes an array that exists.
            if (selectedCampaignHeroIds == null) selectedCampaignHeroIds = new string[playerCount];
            else if (selectedCampaignHeroIds.Length != playerCount) Array.Resize(ref selectedCampaignHeroIds, playerCount);
            selectedCampaignHeroIds[slot] = string.IsNullOrEmpty(id) ? null : id;
            return true;
        }
        public IEnumerable<string> AvailableHeroIds => alive.ToArray();
        public IEnumerable<string> LostHeroIds => lost.ToArray();
        public static IEnumerable<string> ImplementedHeroIds => Supported.ToArray();
        /// <summary>
        /// These rescue queries look only at the current levelIndex, except AwardedHeroIds, which
        /// spans all levels.
        /// </summary>
        public IEnumerable<int> RescuedPointIds => (rescueDrops ?? new()).Where(d => d.level == levelIndex).Select(d => d.point).ToArray();
        public IEnumerable<string> AwardedHeroIds => (rescueDrops ?? new()).Where(d => !string.IsNullOrEmpty(d.hero)).Select(d => d.hero).Distinct().ToArray();
        public string RescueHeroAt(int point) => (rescueDrops ?? new()).FirstOrDefault(d => d.level == levelIndex && d.point == point)?.hero;
        /// <summary>
        /// Clones are returned, so stored records change only through the Store methods.
        /// </summary>
        public MvpRiftState RiftAt(int point) => (rifts ?? new()).FirstOrDefault(r => r.Level == levelIndex && r.Point == point)?.Clone();
        public MvpStoryState StoryAt(int level) => (stories ?? new()).FirstOrDefault(s => s.Level == level)?.Clone();
        public MvpNpcResourceState NpcResourcesAt(int level, string userId) => (npcResources ?? new()).FirstOrDefault(s => s.Level == level && s.UserId == userId)?.Clone();
        /// <summary>
        /// Each Store method first removes any record with the same key (level and user here, level
        /// for stories, level and point for rifts), so each key is held once as IsValid demands,
        /// and stores a clone so later edits to the argument do not leak in.
        /// </summary>
        public void StoreNpcResources(MvpNpcResourceState state) { if (state == null || !state.Valid()) throw new ArgumentException("Invalid NPC resources"); npcResources ??= new(); npcResources.RemoveAll(s => s.Level == state.Level && s.UserId == state.UserId); npcResources.Add(state.Clone()); }
        public void StoreStory(MvpStoryState state) { if (state == null || !state.Valid()) throw new ArgumentException("Invalid story state"); stories ??= new(); stories.RemoveAll(s => s.Level == state.Level); stories.Add(state.Clone()); }
        public void StoreRift(MvpRiftState state)
        {
            // A rift is accepted only for a level below MapCount, a point in 0–31 and at most six
            // enemies, each non-null and valid.
            if (state == null || state.Level < 0 || state.Level >= MapCount || state.Point < 0 || state.Point >= 32 || state.Enemies == null || state.Enemies.Count > 6 || state.Enemies.Any(e => e == null || !e.IsValid())) throw new ArgumentException("Invalid rift state");
            rifts ??= new List<MvpRiftState>(); rifts.RemoveAll(r => r.Level == state.Level && r.Point == state.Point); rifts.Add(state.Clone());
        }
        /// <summary>
        /// Each level and point resolves once: a repeat call returns the earlier hero with
        /// firstAward false, even after the run ends. Otherwise an active run picks a random id
        /// from Supported minus lost and passes it to Recruit, which changes nothing if the hero is
        /// already alive. Example: 26 supported ids with 2 lost give a pool of 24, so
        /// randomIndex(24) must return 0–23. A drop is recorded even for an empty pool, with a null
        /// hero.
        /// </summary>
        public string ResolveRescue(int point, out bool firstAward, Func<int, int> randomIndex = null)
        {
            if (point < 0 || point >= 32) throw new ArgumentOutOfRangeException(nameof(point));
            firstAward = false; rescueDrops ??= new List<RescueDrop>();
            RescueDrop existing = rescueDrops.FirstOrDefault(d => d.level == levelIndex && d.point == point); if (existing != null) return existing.hero;
            if (completed || failed) return null;
            string[] pool = Supported.Where(id => !lost.Contains(id)).ToArray();
            string hero = null;
            if (pool.Length > 0)
            {
                // The int overload of Random.Range excludes its upper bound, giving 0 to
                // pool.Length - 1.
                int index = randomIndex == null ? UnityEngine.Random.Range(0, pool.Length) : randomIndex(pool.Length);
                if (index < 0 || index >= pool.Length) throw new ArgumentOutOfRangeException(nameof(randomIndex));
                hero = pool[index]; Recruit(hero);
            }
            rescueDrops.Add(new RescueDrop { level = levelIndex, point = point, hero = hero }); firstAward = true;
            return hero;
        }

        /// <summary>
        /// Exact, case-sensitive match against Supported; null is never found.
        /// </summary>
        public static bool SupportedHero(string id) => Array.IndexOf(Supported, id) >= 0;

        /// <summary>
        /// Iron runs start with the first playerCount IronStart heroes; Campaign runs start with
        /// H09 plus each supported unlocked id, skipping duplicates.
        /// </summary>
        public static MvpRunState Create(MvpDifficulty difficulty, MvpLifeMode mode, int playerCount,
            IEnumerable<string> profileUnlocked, int? encounterSeed = null)
        {
            if (!Enum.IsDefined(typeof(MvpDifficulty), difficulty)) throw new ArgumentOutOfRangeException(nameof(difficulty));
            if (!Enum.IsDefined(typeof(MvpLifeMode), mode)) throw new ArgumentOutOfRangeException(nameof(mode));
            if (playerCount < 1 || playerCount > 4) throw new ArgumentOutOfRangeException(nameof(playerCount));
            // Without a given seed, the first four bytes of a new Guid form it; a zero seed is
            // replaced below.
            int seed = encounterSeed ?? BitConverter.ToInt32(Guid.NewGuid().ToByteArray(), 0);
            var state = new MvpRunState
            {
                difficulty = difficulty,
                mode = mode,
                playerCount = playerCount,
                players = new string[playerCount],
                encounterSeed = seed == 0 ? 4346447 : seed,
                campaignRevision = 3,
                mapGeometryVersion = "alpha-geography-1",
                campaignRunId = Guid.NewGuid().ToString("N")
            };
            if (mode == MvpLifeMode.Iron)
                state.alive.AddRange(IronStart.Take(playerCount));
            else
            {
                state.alive.Add("H09");
                foreach (string id in profileUnlocked ?? Array.Empty<string>())
                    if (SupportedHero(id) && !state.alive.Contains(id)) state.alive.Add(id);
            }
            // In Iron mode each slot takes the first alive hero no slot holds, so slot i gets
            // IronStart[i]; in Campaign mode every slot gets alive[0], which is H09.
            for (int i = 0; i < playerCount; i++) state.AssignPlayer(i);
            return state;
        }

        public bool IsAvailable(string id) => id != null && alive.Contains(id);

        /// <summary>
        /// A hero in lost is refused, so a lost hero can never return to alive.
        /// </summary>
        public bool Recruit(string heroId)
        {
            if (completed || failed || !SupportedHero(heroId) || alive.Contains(heroId) || lost.Contains(heroId)) return false;
            alive.Add(heroId);
            return true;
        }

        /// <summary>
        /// A preferred id must be alive; Iron mode refuses one held by another slot, while Campaign
        /// mode lets slots share it. With no preference an existing assignment is kept, else the
        /// first eligible alive hero is taken; null means an ended run, a detached slot or no
        /// eligible hero.
        /// </summary>
        public string AssignPlayer(int slot, string preferredId = null)
        {
            CheckSlot(slot);
            if (completed || failed || IsPlayerDetached(slot)) return null;
            if (preferredId != null)
            {
                if (!alive.Contains(preferredId)) return null;
                int usedSlot = Array.FindIndex(players, id => id == preferredId);
                if (mode == MvpLifeMode.Iron && usedSlot >= 0 && usedSlot != slot) return null;
                players[slot] = preferredId;
                return preferredId;
            }
            if (!string.IsNullOrEmpty(players[slot])) return players[slot];
            foreach (string id in alive)
                if (mode == MvpLifeMode.Campaign || !players.Contains(id))
                {
                    players[slot] = id;
                    return id;
                }
            return null;
        }

        /// <summary>
        /// Both modes empty the slot, but only Iron moves the hero to lost. Example: Iron with
        /// alive {H09}; when it dies alive is empty and failed becomes true.
        /// </summary>
        public void MarkPlayerDead(int slot)
        {
            CheckSlot(slot);
            if (completed || failed || IsPlayerDetached(slot) || string.IsNullOrEmpty(players[slot])) return;
            string id = players[slot];
            players[slot] = null;
            if (mode != MvpLifeMode.Iron) return;
            alive.Remove(id);
            if (!lost.Contains(id)) lost.Add(id);
            failed = alive.Count == 0;
        }


        /// <summary>
        /// Merges another copy of the same Iron run (same run id and seed): lost becomes the union
        /// of both, alive is current's alive minus that union, and a slot keeps current's hero only
        /// if still available. Example: this lost {H01}, current alive {H01, H09} → alive {H09},
        /// lost {H01}, and a slot holding H01 is emptied. Both must pass IsValid first, which can
        /// migrate them, and the merged result is checked again.
        /// </summary>
        public bool CarryPermanentIronLossesFrom(MvpRunState current)
        {
            if (current == null || mode != MvpLifeMode.Iron || current.mode != MvpLifeMode.Iron ||
                !IsValid() || !current.IsValid() || CampaignRunId != current.CampaignRunId ||
                encounterSeed != current.encounterSeed) return false;
            List<string> permanent = lost.Concat(current.lost).Distinct().ToList();
            List<string> available = current.alive.Where(id => !permanent.Contains(id)).ToList();
            string[] assigned = current.players.Select(id => available.Contains(id) ? id : null).ToArray();
            playerCount = current.playerCount;
            players = assigned;
            alive = available;
            lost = permanent;
            detachedMask = current.detachedMask;
            // Lists and arrays are copied so the two states share no mutable collections.
            companionSlots = current.companionSlots == null ? new List<int>() : new List<int>(current.companionSlots);
            selectedCampaignHeroIds = current.selectedCampaignHeroIds == null ? null : (string[])current.selectedCampaignHeroIds.Clone();
            failed = alive.Count == 0;
            return IsValid();
        }

        /// <summary>
        /// Clears only the slot, not alive or lost; a detached slot keeps its entry.
        /// </summary>
        public void ReleasePlayer(int slot)
        {
            CheckSlot(slot);
            if (!IsPlayerDetached(slot)) players[slot] = null;
        }

        /// <summary>
        /// Records the current level, ends the run once all MapCount maps are done, otherwise moves
        /// to the next unfinished index after the current one, wrapping. Example: levelIndex 68,
        /// map 0 done, map 1 not: step 1 gives 0 (done), step 2 gives 1.
        /// </summary>
        public void CompleteLevel()
        {
            if (completed || failed) return;
            missionSnapshot = null; hasMissionSnapshot = false;
            if (!completedMaps.Contains(levelIndex)) completedMaps.Add(levelIndex);
            completed = completedMaps.Count == MapCount;
            if (completed) return;
            // MapCount steps visit every index once, and since the run is not completed an
            // unfinished map exists.
            for (int step = 1; step <= MapCount; step++)
            {
                int next = (levelIndex + step) % MapCount;
                if (!completedMaps.Contains(next)) { levelIndex = next; break; }
            }
        }
        public bool SelectLevel(int index)
        {
            if (index < 0 || index >= MapCount || completed || failed) return false;
            // The snapshot is cleared only when the level really changes; reselecting the current
            // level keeps it.
            if (levelIndex != index) { missionSnapshot = null; hasMissionSnapshot = false; } levelIndex = index; return true;
        }

        public bool RequiresExplicitSuccessorMigration060 { get; private set; }

        /// <summary>
        /// Only sets the flag; no run data is changed here.
        /// </summary>
        internal void MarkLoadedLegacy060() => RequiresExplicitSuccessorMigration060 = true;
        /// <summary>
        /// Revision 0 data spans levels 0–2: completedMaps becomes the levels before levelIndex
        /// (all three if completed), a completed run reopens at level 3, Normal becomes Hard, and
        /// the revision becomes 2. Revision 2 data with a consistent six-map history then becomes
        /// 3, a completed one reopening at level 6. Example: revision 0, levelIndex 1 →
        /// completedMaps {0}, revision 2, then 3. Inconsistent data keeps its revision, so IsValid
        /// rejects it.
        /// </summary>
        internal void MigrateLegacyCampaign()
        {
            if (campaignRevision == 0)
            {
                if (levelIndex < 0 || levelIndex > 2 || (completed && levelIndex != 2)) return;
                completedMaps = Enumerable.Range(0, completed ? 3 : levelIndex).ToList();
                if (completed) { completed = false; levelIndex = 3; }
                if (difficulty == MvpDifficulty.Normal) difficulty = MvpDifficulty.Hard;
                campaignRevision = 2;
            }
            if (campaignRevision != 2 || levelIndex < 0 || levelIndex >= 6 || completedMaps == null ||
                completedMaps.Any(i => i < 0 || i >= 6) || completedMaps.Distinct().Count() != completedMaps.Count ||
                completed != (completedMaps.Count == 6)) return;
            if (completed) { completed = false; levelIndex = 6; }
            campaignRevision = 3;
        }

        private void CheckSlot(int slot)
        {
            if (slot < 0 || slot >= playerCount) throw new ArgumentOutOfRangeException(nameof(slot));
        }

        internal bool IsValid()
        {
            if (!Resources.Valid()) return false;
            if (hasMissionSnapshot && (missionSnapshot == null || !missionSnapshot.Valid(levelIndex, CampaignRunId))) return false;
            if (completed && failed) return false;
            MigrateLegacyCampaign();
            if (!Enum.IsDefined(typeof(MvpDifficulty), difficulty) || !Enum.IsDefined(typeof(MvpLifeMode), mode) ||
                playerCount < 1 || playerCount > 4 || levelIndex < 0 || levelIndex >= MapCount || players == null ||
                players.Length != playerCount || alive == null || lost == null ||
                alive.Count + lost.Count > Supported.Length || (completed && failed) ||
                campaignRevision != 3 || completedMaps == null ||
                completedMaps.Any(i => i < 0 || i >= MapCount) || completedMaps.Distinct().Count() != completedMaps.Count ||
                completed != (completedMaps.Count == MapCount)) return false;
            // For 3 players (1 << 3) - 1 is 7, so any bit from 8 upward fails, as does a negative
            // mask.
            if (detachedMask < 0 || (detachedMask & ~((1 << playerCount) - 1)) != 0) return false;
            if (companionSlots != null && (companionSlots.Any(i => i < 0 || i >= playerCount) || companionSlots.Distinct().Count() != companionSlots.Count)) return false;
            if (companionSlots != null && companionSlots.Any(IsPlayerDetached)) return false;
            if (stories != null && (stories.Count > MapCount || stories.Any(s => s == null || !s.Valid()) || stories.Select(s => s.Level).Distinct().Count() != stories.Count)) return false;
            // At most 3 * 1150 NPC resource records, each valid and unique per level and user id.
            if (npcResources != null && (npcResources.Count > 3 * 1150 || npcResources.Any(s => s == null || !s.Valid()) || npcResources.Select(s => s.Level + ":" + s.UserId).Distinct().Count() != npcResources.Count)) return false;
            if (alive.Any(id => !SupportedHero(id)) || lost.Any(id => !SupportedHero(id)) || alive.Distinct().Count() != alive.Count || lost.Distinct().Count() != lost.Count || alive.Intersect(lost).Any()) return false;
            // At most MapCount * 32 drops, one per level and point; a set hero must be supported
            // and still in alive or lost.
            if (rescueDrops != null && (rescueDrops.Count > MapCount * 32 || rescueDrops.Any(d => d == null || d.level < 0 || d.level >= MapCount || d.point < 0 || d.point >= 32 || (!string.IsNullOrEmpty(d.hero) && (!SupportedHero(d.hero) || (!alive.Contains(d.hero) && !lost.Contains(d.hero))))) || rescueDrops.Select(d => d.level + ":" + d.point).Distinct().Count() != rescueDrops.Count)) return false;
            if (players.Any(id => !string.IsNullOrEmpty(id) && !alive.Contains(id))) return false;
            // Selections are repaired rather than rejected: resized to playerCount, with
            // unsupported or non-alive entries set to null.
            if (selectedCampaignHeroIds != null)
            {
                if (selectedCampaignHeroIds.Length != playerCount) Array.Resize(ref selectedCampaignHeroIds, playerCount);
                for (int i = 0; i < playerCount; i++)
                    if (!SupportedHero(selectedCampaignHeroIds[i]) || !alive.Contains(selectedCampaignHeroIds[i]))
                        selectedCampaignHeroIds[i] = null;
            }
            // Rifts need finite health 0–72, finite delay 0–20, non-negative counters, at most six
            // valid enemies and one record per level and point.
            if (rifts != null && (rifts.Count > MapCount * 32 || rifts.Any(r => r == null || r.Level < 0 || r.Level >= MapCount || r.Point < 0 || r.Point >= 32 || !float.IsFinite(r.Health) || r.Health < 0 || r.Health > 3 * 24f || !float.IsFinite(r.Delay) || r.Delay < 0 || r.Delay > 20 || r.WaveIndex < 0 || r.SpawnedTotal < 0 || r.Enemies == null || r.Enemies.Count > 3 * 2 || r.Enemies.Any(e => e == null || !e.IsValid())) || rifts.Select(r => r.Level + ":" + r.Point).Distinct().Count() != rifts.Count)) return false;
            // Campaign runs pass only with no losses, not failed and H09 alive; the Iron checks
            // below are skipped.
            if (mode == MvpLifeMode.Campaign)
                return !failed && lost.Count == 0 && alive.Contains("H09");
            // Iron runs need no hero in two slots, every starting IronStart hero for the party
            // size alive or lost, and failed true exactly when nobody is alive.
            if (players.Where(id => !string.IsNullOrEmpty(id)).Distinct().Count() != players.Count(id => !string.IsNullOrEmpty(id))) return false;
            if (IronStart.Take(playerCount).Any(id => !alive.Contains(id) && !lost.Contains(id))) return false;
            return failed == (alive.Count == 0);
        }

        /// <summary>
        /// One resolved rescue point; a null or empty hero means it was resolved when no hero was
        /// left to award.
        /// </summary>
        [Serializable]
        private sealed class RescueDrop
        {
            public int level;
            public int point;
            public string hero;
        }
    }
}
