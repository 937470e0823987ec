/*
 * Checks that saved progress survives a round trip to disk and that damaged, foreign, stale or
 * oversized files are refused. Each test gets a fresh folder under the temp path. The constructor
 * points the static MvpSaveStore.Backend at that folder, and Dispose clears the backend and
 * deletes the folder. Other stores are built on their own DesktopFileSaveBackend over the same
 * folder, so several instances can race on one file. The xUnit collection keeps these tests from
 * running in parallel with others in it that share the static backend.
 */
using System;
using System.IO;
using System.Linq;
using Syvotix.Progression;
using UnityEngine;
using Xunit;

namespace Syvotix.Tests
{
    [Collection("MvpSaveStore")]
    public sealed class ProgressionTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps each test's files apart.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "syvotix-progression-" + Guid.NewGuid().ToString("N"));
        public ProgressionTests() { Directory.CreateDirectory(folder); MvpSaveStore.Backend = new DesktopFileSaveBackend(folder); }
        public void Dispose() { MvpSaveStore.Backend = null; Directory.Delete(folder, true); }

        /// <summary>
        /// A two-player iron run with seed 1234 on level 4, with player 1 dead and detached and one
        /// grunt stored in a rift at point 1.
        /// </summary>
        static MvpRunState IronRun()
        {
            var run = MvpRunState.Create(MvpDifficulty.Normal, MvpLifeMode.Iron, 2, null, 1234);
            run.SelectLevel(4); run.MarkPlayerDead(1); run.DetachPlayer(1);
            run.StoreRift(new MvpRiftState { Level = 4, Point = 1, Enemies = { new MvpRiftEnemy { Archetype = "Grunt", CatalogId = "E03-1", Health = 5, Position = new Vector2(3.5f, 7f) } } });
            return run;
        }

        [Fact]
        public void HeroRunSavedToSlotLoadsBack()
        {
            var run = IronRun();
            Assert.True(MvpSaveStore.TrySaveRun(run, 1), MvpSaveStore.LastError);
            // Slot index 1 is written as run-slot-2.json, with a .bak copy beside it.
            Assert.True(File.Exists(Path.Combine(folder, "run-slot-2.json")) && File.Exists(Path.Combine(folder, "run-slot-2.json.bak")));
            var loaded = MvpSaveStore.LoadRun(1);
            Assert.NotNull(loaded);
            Assert.Equal((run.CampaignRunId, run.LevelIndex, run.Mode, run.Difficulty, run.EncounterSeed, run.MissionSnapshot), (loaded.CampaignRunId, loaded.LevelIndex, loaded.Mode, loaded.Difficulty, loaded.EncounterSeed, loaded.MissionSnapshot));
            // JsonUtility writes a null string as "", so the freed seat comes back empty.
            Assert.Equal(new[] { "H09", "" }, loaded.PlayerHeroIds);
            Assert.Equal(new[] { "H01" }, loaded.LostHeroIds);
            Assert.True(loaded.IsPlayerDetached(1));
            // The absent portal action of a rift enemy is dropped from the file and reads back as none.
            Assert.DoesNotContain("PortalAction", File.ReadAllText(Path.Combine(folder, "run-slot-2.json")));
            var enemy = loaded.RiftAt(1).Enemies.Single();
            Assert.Equal(("E03-1", 5f, new Vector2(3.5f, 7f), null), (enemy.CatalogId, enemy.Health, enemy.Position, enemy.PortalAction));
            // Slot 0 was never written, so it loads as null.
            Assert.Null(MvpSaveStore.LoadRun(0));
        }

        [Fact]
        public void ConquestSlotRoundTripsAndRefusesAStaleWriter()
        {
            var backend = new DesktopFileSaveBackend(folder);
            var state = new ConquestRunState
            {
                Campaign = MvpRunState.Create(MvpDifficulty.Hard, MvpLifeMode.Campaign, 2, null, 99),
                NativeCharacters = new[] { "E03-1", "E17-2" }, CapturedMaps = { 0, 1 }, MapContentVersion = "alpha", Revision = 3,
                Portal = new ConquestPortalState { MapIndex = 2, Stage = ConquestPortalStage.Defending, Position = new Vector2(12.25f, -3f), Health = 80.5f, LiveDefenderIds = new[] { "hero-1" } }
            };
            var store = new ConquestSaveStore(backend);
            Assert.True(store.Save(1, state, null), store.Error);
            // A fresh store reads the slot, so nothing comes from the saving store's memory.
            var loaded = new ConquestSaveStore(backend).Load(1, out _);
            Assert.NotNull(loaded);
            Assert.Equal((state.Campaign.CampaignRunId, MvpDifficulty.Hard, "alpha", 3, 2), (loaded.Campaign.CampaignRunId, loaded.Campaign.Difficulty, loaded.MapContentVersion, loaded.Revision, loaded.Portal.MapIndex));
            Assert.Equal("E03-1,E17-2|0,1|hero-1", string.Join(",", loaded.NativeCharacters) + "|" + string.Join(",", loaded.CapturedMaps) + "|" + string.Join(",", loaded.Portal.LiveDefenderIds));
            Assert.Equal((new Vector2(12.25f, -3f), 80.5f, ConquestPortalStage.Defending), (loaded.Portal.Position, loaded.Portal.Health, loaded.Portal.Stage));
            // A second client saves first; the first client's write is refused and the newer file kept.
            var other = new ConquestSaveStore(backend); other.Load(1, out _); loaded.Revision = 4;
            Assert.True(other.Save(1, loaded));
            state.Revision = 5;
            Assert.False(store.Save(1, state));
            Assert.Equal(4, new ConquestSaveStore(backend).Load(1, out _).Revision);
            // A damaged backup beside a good primary neither hides the slot nor blocks its next save.
            File.WriteAllText(Path.Combine(folder, ConquestSaveStore.Key(1) + ".bak"), "{");
            var reader = new ConquestSaveStore(backend);
            Assert.Equal(4, reader.Load(1, out _)?.Revision);
            Assert.True(reader.Save(1, state), reader.Error);
        }

        [Fact]
        public void CorruptForeignOrTooLongRunIsRefused()
        {
            Assert.True(MvpSaveStore.TrySaveRun(IronRun()));
            // Saving with no slot writes run.json, and its good text is kept to put back later.
            string primary = Path.Combine(folder, "run.json"), good = File.ReadAllText(primary);
            // A corrupt primary falls back to the backup for reading but is never overwritten.
            File.WriteAllText(primary, "{\"schemaVersion\":5,\"kind\":\"run\",\"run\":{");
            // Loading falls back to the backup and still returns a run, while LastError records
            // the invalid save.
            Assert.NotNull(MvpSaveStore.LoadRun());
            Assert.Contains("invalid save", MvpSaveStore.LastError);
            Assert.False(MvpSaveStore.TrySaveRun(IronRun()));
            Assert.StartsWith("{\"schemaVersion\":5,\"kind\":\"run\",\"run\":{", File.ReadAllText(primary));
            // A conquest save in a hero slot, and a run padded past the 64 MiB bound, are refused.
            var conquest = new ConquestSaveStore(new DesktopFileSaveBackend(folder));
            Assert.True(conquest.Save(0, new ConquestRunState { Campaign = MvpRunState.Create(MvpDifficulty.Easy, MvpLifeMode.Campaign, 1, null), NativeCharacters = new[] { "E05-2" }, MapContentVersion = "alpha" }), conquest.Error);
            // The backup is deleted so nothing can fall back past the foreign or oversized
            // primary.
            File.Delete(primary + ".bak");
            // 64 << 20 is 67,108,864 spaces, which fill 64 MiB on their own, so the padded file is
            // over the bound.
            foreach (var foreign in new[] { File.ReadAllText(Path.Combine(folder, ConquestSaveStore.Key(0))), good + new string(' ', 64 << 20) })
            {
                File.WriteAllText(primary, foreign);
                Assert.Null(MvpSaveStore.LoadRun());
                // A refused primary also blocks writing, so it is never replaced.
                Assert.False(MvpSaveStore.CanWriteRun());
            }
            File.WriteAllText(primary, good);
            Assert.NotNull(MvpSaveStore.LoadRun());
            // A save folder whose paths pass the 259-character bound is refused as well.
            MvpSaveStore.Backend = new DesktopFileSaveBackend(Path.Combine(folder, new string('d', 250)));
            Assert.False(MvpSaveStore.TrySaveRun(IronRun()));
            Assert.Contains("bound", MvpSaveStore.LastError);
        }

        [Fact]
        public void CastleWalletPaysOnceAndUpgradesPersist()
        {
            var backend = new DesktopFileSaveBackend(folder);
            var castle = CastleProgression.Load(backend);
            // The wallet starts empty, so the first purchase fails.
            Assert.False(castle.TryPurchase("H09", CastleUpgradeKind.Damage));
            Assert.True(castle.TryAddCoins(100) && castle.TryPurchase("H09", CastleUpgradeKind.Damage));
            // The first damage level costs 20, since 100 - 20 leaves 80; the next level costs 40,
            // and level 1 multiplies damage by 1.2.
            Assert.Equal((80L, 1, 40L, 1.2f), (castle.WalletCoins, castle.GetDamageLevel("H09"), castle.GetUpgradeCost("H09", CastleUpgradeKind.Damage), castle.GetDamageMultiplier("H09")));
            // A hero id with no upgrades costs nothing.
            Assert.Equal(0L, castle.GetUpgradeCost("H99", CastleUpgradeKind.Armor));
            // Kills pay once per spawn id; retired ids never pay again, and a new run clears the ledger.
            Assert.True(castle.BeginRun("run-a") && castle.TryRewardKill("run-a", 7, 5));
            Assert.False(castle.TryRewardKill("run-a", 7, 5));
            Assert.False(castle.TryRewardKill("run-b", 8, 5));
            // Retiring through 9 closes spawn 8 before it was ever paid.
            Assert.True(castle.RetireSpawnIdsThrough("run-a", 9));
            Assert.False(castle.TryRewardKill("run-a", 8, 5));
            // A campaign receipt key pays 3 only the first time it is seen.
            Assert.True(castle.TryRewardCampaignReceipt("upgrade-coins-v1:R01.01:0", 3));
            Assert.False(castle.TryRewardCampaignReceipt("upgrade-coins-v1:R01.01:0", 3));
            var reloaded = CastleProgression.Load(backend);
            // The reload sees 80 + 5 + 3 = 88 coins, damage level 1 and run-a.
            Assert.Equal((88L, 1, "run-a", 0), (reloaded.WalletCoins, reloaded.GetDamageLevel("H09"), reloaded.RunId, reloaded.RewardReceiptCount));
            // The first instance is now stale: its write is refused and the file is left as is.
            Assert.True(reloaded.TryAddCoins(1000));
            Assert.False(castle.TryAddCoins(1));
            Assert.Contains("changed", castle.LastError);
            // The loop's purchases cost 40, 80, 160 and 320, leaving 1088 - 600 = 488, and a
            // purchase past the maximum level is refused.
            for (int level = 1; level < CastleProgression.MaxDamageLevel; level++) Assert.True(reloaded.TryPurchase("H09", CastleUpgradeKind.Damage));
            Assert.False(reloaded.TryPurchase("H09", CastleUpgradeKind.Damage));
            Assert.Equal(1088L - 40 - 80 - 160 - 320, reloaded.WalletCoins);
            // A newer schema on disk keeps defaults in memory and refuses every write.
            File.WriteAllText(Path.Combine(folder, CastleProgression.SaveKey), "{\"schemaVersion\":9,\"kind\":\"castle-progression\"}");
            var future = CastleProgression.Load(backend);
            Assert.False(future.CanPersist || future.TryAddCoins(1));
        }

        [Fact]
        public void DifficultyAndAssistanceFollowTheirRules()
        {
            var easy = MvpDifficultyProfile.For(MvpDifficulty.Easy);
            // Of the first ten authored enemies, Easy keeps indexes 0 to 4 and 9.
            Assert.Equal(new[] { true, true, true, true, true, false, false, false, false, true }, Enumerable.Range(0, 10).Select(easy.IncludeAuthoredEnemy));
            // Normal keeps three of the first four, and Hard keeps all of the first nine.
            Assert.Equal(3, Enumerable.Range(0, 4).Count(MvpDifficultyProfile.For(MvpDifficulty.Normal).IncludeAuthoredEnemy));
            Assert.True(Enumerable.Range(0, 9).All(MvpDifficultyProfile.For(MvpDifficulty.Hard).IncludeAuthoredEnemy));
            var normal = MvpDifficultyProfile.For(MvpDifficulty.Normal);
            // An assistance of 0.2 lengthens only the attack interval, to 1.08; the portal enemy
            // cap and authored density stay unchanged.
            var helped = normal.WithAssistance(.2f);
            Assert.Equal(1.08f, helped.AttackInterval, 5);
            Assert.Equal((normal.PortalEnemyCap, normal.AuthoredDensity), (helped.PortalEnemyCap, helped.AuthoredDensity));
            // Zero assistance returns the same profile object, while 0.36 and NaN are out of
            // range.
            Assert.Same(normal, normal.WithAssistance(0f));
            Assert.Throws<ArgumentOutOfRangeException>(() => normal.WithAssistance(.36f));
            Assert.Throws<ArgumentOutOfRangeException>(() => normal.WithAssistance(float.NaN));
            var assistance = new MvpAdaptiveAssistance();
            // Each amount is read before its defeat is recorded, so the first entry reflects no
            // defeats.
            var amounts = Enumerable.Range(0, 6).Select(_ => { float amount = assistance.Amount(true, MvpDifficulty.Normal, MvpLifeMode.Campaign); assistance.RecordDefeat(); return amount; }).ToArray();
            // No help for the first two defeats, then a rise of 0.12 per defeat, capped at 0.35,
            // so 0.36 becomes 0.35.
            Assert.Equal(new[] { 0f, 0f, .12f, .24f, .35f, .35f }, amounts);
            // Hard, Iron, or a false first argument each yield no assistance, even after six
            // recorded defeats.
            Assert.Equal(0f, assistance.Amount(true, MvpDifficulty.Hard, MvpLifeMode.Campaign));
            Assert.Equal(0f, assistance.Amount(true, MvpDifficulty.Easy, MvpLifeMode.Iron));
            Assert.Equal(0f, assistance.Amount(false, MvpDifficulty.Easy, MvpLifeMode.Campaign));
            // After Reset the amount reads 0 again.
            assistance.Reset();
            Assert.Equal(0f, assistance.Amount(true, MvpDifficulty.Easy, MvpLifeMode.Campaign));
        }
    }
}
