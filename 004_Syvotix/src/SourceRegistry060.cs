/*
 * Tracks resource sources for one run and map, and guards each read with an epoch and a geometry
 * revision so that callers holding stale values fail. Begin closes the registry and starts
 * building, Register adds bindings while building, and Publish makes it ready. ShiftGeometry
 * clears all bindings and returns to building under the next geometry revision, while Close clears
 * everything and advances the epoch. A rejected registration or an out-of-order call closes the
 * registry. TryRead and the membership snapshot both check afterwards that nothing changed while
 * they ran.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Syvotix
{
    /// <summary>
    /// Holds one binding's fixed fields together with one validated read, stamped with the epoch
    /// and geometry in force when it was taken.
    /// </summary>
    internal sealed class SourceLocalView060
    {
        public long Epoch { get; } public long GeometryRevision { get; }
        public string RunId { get; } public string MapKey { get; } public string SourceId { get; } public string Family { get; } public string NativeEntityKey { get; } public int NativeObjectId { get; }
        public int Kind { get; } public int Material { get; } public int Amount { get; } public int Materials { get; } public int Parts { get; } public int WeaponKind { get; } public bool Terrain { get; }
        public float X { get; } public float Y { get; } public float CurrentHealth { get; } public float ObservedMaximum { get; } public SourceMaximumOrigin060 MaximumOrigin { get; }
        public bool Depleted { get; } public bool ReboundAfterResourceRestore { get; }
        internal SourceLocalView060(long epoch, long geometry, string run, string map, SourceBinding060 b, SourceRead060 v)
        {
            Epoch = epoch; GeometryRevision = geometry; RunId = run; MapKey = map; SourceId = b.Id; Family = b.Family;
            NativeEntityKey = b.Entity; NativeObjectId = b.ObjectId; Kind = b.Kind; Material = b.Material; Amount = b.Amount;
            Materials = b.Materials; Parts = b.Parts; WeaponKind = b.WeaponKind; Terrain = b.Terrain;
            X = v.X; Y = v.Y; CurrentHealth = v.Health; ObservedMaximum = v.Maximum; MaximumOrigin = v.Origin;
            Depleted = v.Depleted; ReboundAfterResourceRestore = v.Rebound;
        }
        /// <summary>
        /// Every field is compared exactly: strings ordinally and floats with Equals, so even a
        /// tiny move of X or Y counts as a different observation.
        /// </summary>
        internal bool SameCurrentObservation(SourceLocalView060 other) =>
            other != null && Epoch == other.Epoch && GeometryRevision == other.GeometryRevision &&
            string.Equals(RunId, other.RunId, StringComparison.Ordinal) && string.Equals(MapKey, other.MapKey, StringComparison.Ordinal) &&
            string.Equals(SourceId, other.SourceId, StringComparison.Ordinal) && string.Equals(Family, other.Family, StringComparison.Ordinal) &&
            string.Equals(NativeEntityKey, other.NativeEntityKey, StringComparison.Ordinal) && NativeObjectId == other.NativeObjectId &&
            Kind == other.Kind && Material == other.Material && Amount == other.Amount && Materials == other.Materials && Parts == other.Parts && WeaponKind == other.WeaponKind &&
            Terrain == other.Terrain && X.Equals(other.X) && Y.Equals(other.Y) && CurrentHealth.Equals(other.CurrentHealth) &&
            ObservedMaximum.Equals(other.ObservedMaximum) && MaximumOrigin == other.MaximumOrigin && Depleted == other.Depleted && ReboundAfterResourceRestore == other.ReboundAfterResourceRestore;
    }

    /// <summary>
    /// This is the mutable result returned by a binding's Read delegate; TryRead checks it before
    /// any view is built.
    /// </summary>
    internal sealed class SourceRead060 { internal float X, Y, Health, Maximum; internal SourceMaximumOrigin060 Origin; internal bool Depleted, Rebound; }
    internal sealed class SourceBinding060
    {
        internal readonly string Id, Family, Entity; internal readonly int ObjectId, Kind, Material, Amount, Materials, Parts, WeaponKind; internal readonly bool DirectCrate, Terrain;
        internal readonly Func<SourceRead060> Read;
        /// <summary>
        /// Materials, Parts and WeaponKind are optional and default to 0.
        /// </summary>
        internal SourceBinding060(string id, string family, string entity, int objectId, int kind, int material, int amount, bool directCrate, bool terrain, Func<SourceRead060> read, int materials = 0, int parts = 0, int weaponKind = 0)
        { Id = id; Family = family; Entity = entity; ObjectId = objectId; Kind = kind; Material = material; Amount = amount; Materials = materials; Parts = parts; WeaponKind = weaponKind; DirectCrate = directCrate; Terrain = terrain; Read = read; }
    }

    internal sealed class SourceRegistry060
    {
        readonly Dictionary<string, SourceBinding060> sources = new Dictionary<string, SourceBinding060>(StringComparer.Ordinal);
        /// <summary>
        /// crates counts DirectCrate bindings and terrain counts Terrain bindings; Register uses
        /// both to enforce its caps.
        /// </summary>
        long epoch, geometry; string run, map; bool ready, building; int crates, terrain;
        internal long Epoch => epoch; internal long GeometryRevision => geometry; internal bool Ready => ready; internal int Count => sources.Count;
        /// <summary>
        /// Clearing comes before the epoch check, so even when the exhausted-epoch exception is
        /// thrown the registry is left closed and empty. The epoch increment makes every earlier
        /// view and facts object stale.
        /// </summary>
        internal void Close() { ready = building = false; sources.Clear(); crates = terrain = 0; if (epoch == long.MaxValue) throw new InvalidOperationException("Registry epoch exhausted"); epoch++; }
        internal void Begin(string runId, string mapKey)
        {
            // Close runs first, so the epoch advances even when the arguments are rejected and the
            // exception is thrown; the geometry restarts at 0.
            Close(); if (string.IsNullOrEmpty(runId) || runId.Length>128 || string.IsNullOrEmpty(mapKey) || mapKey.Length>128) throw new ArgumentException("Actual source lifetime required");
            run = runId; map = mapKey; geometry = 0; building = true;
        }
        internal bool Register(SourceBinding060 binding)
        {
            // Caps allow 4 direct crates, 128 terrain bindings and 160 bindings that are not
            // crates, counted as sources.Count - crates. Any rejection closes the whole registry.
            // For example, a fifth direct crate discards all earlier bindings, advances the epoch,
            // and makes every later Register fail until Begin is called again.
            if (!building || ready || binding == null || string.IsNullOrEmpty(binding.Id) || binding.Id.Length > 256 || binding.Read == null || binding.ObjectId == 0 ||
                string.IsNullOrEmpty(binding.Entity) || binding.Entity.Length > 256 || string.IsNullOrEmpty(binding.Family) || binding.Family.Length > 64 ||
                binding.Amount < 0 || binding.Amount > 100000 || binding.Materials < 0 || binding.Materials > 100000 || binding.Parts < 0 || binding.Parts > 100000 || sources.ContainsKey(binding.Id) ||
                (binding.DirectCrate && crates >= 4) || (binding.Terrain && terrain >= 128) || (!binding.DirectCrate && sources.Count-crates >= 160))
            { Close(); return false; }
            sources.Add(binding.Id, binding); if (binding.DirectCrate) crates++; if (binding.Terrain) terrain++; return true;
        }
        /// <summary>
        /// Publish outside building closes the registry instead of publishing.
        /// </summary>
        internal void Publish() { if (!building) { Close(); return; } building = false; ready = true; }
        /// <summary>
        /// The epoch is kept and the geometry is advanced, so views taken before the shift fail
        /// TryRead. All sources must then be registered again and published.
        /// </summary>
        internal void ShiftGeometry() { if (!ready || geometry == long.MaxValue) { Close(); return; } ready = false; building = true; sources.Clear(); crates = terrain = 0; geometry++; }
        internal bool TryRead(string sourceId, long expectedEpoch, long expectedGeometry, out SourceLocalView060 view)
        {
            // The caller must pass the epoch and geometry it last saw; any mismatch, an unknown
            // id, or a registry that is not ready gives false.
            view = null; SourceBinding060 b; if (!ready || epoch != expectedEpoch || geometry != expectedGeometry || sourceId == null || !sources.TryGetValue(sourceId, out b)) return false;
            // The stamps are captured before the delegate runs because the delegate could change
            // the registry; an exception from it becomes false.
            long e = epoch, g = geometry; SourceRead060 r; try { r = b.Read(); } catch (Exception) { return false; }
            // Health must lie in 0..100000 and Maximum in 0..10000, and Origin's integer value in
            // 0..4. Any origin other than Unknown needs a positive maximum, so Unknown with 0
            // passes while another origin with 0 fails. The last checks reject the read if the
            // registry closed or shifted during the delegate.
            if (r == null || !Finite(r.X) || !Finite(r.Y) || !Finite(r.Health) || r.Health < 0 || r.Health > 100000 || !Finite(r.Maximum) || r.Maximum < 0 || r.Maximum > 10000 ||
                (int)r.Origin < 0 || (int)r.Origin > 4 || (r.Origin != SourceMaximumOrigin060.Unknown && r.Maximum <= 0) || !ready || e != epoch || g != geometry) return false;
            view = new SourceLocalView060(e, g, run, map, b, r); return true;
        }
        static bool Finite(float n) => !float.IsNaN(n) && !float.IsInfinity(n);

        /// <summary>
        /// The context callback is checked both before and after the snapshot, and any exception,
        /// including one from the callback, yields false with facts left null.
        /// </summary>
        internal bool TryObserveRegisteredMembership060(Func<bool> selectedContextCurrent, out RegisteredMembershipFacts060 facts)
        {
            facts = null;
            if (selectedContextCurrent == null) return false;
            try
            {
                if (!selectedContextCurrent() || !ready || building) return false;
                long expectedEpoch = epoch;
                long expectedGeometry = geometry;
                string expectedRun = run;
                string expectedMap = map;
                // Ordinal sorting by Id gives the rows a deterministic order.
                SourceBinding060[] bindings = sources.Values.OrderBy(x => x.Id, StringComparer.Ordinal).ToArray();
                RegisteredSourceDeclaration060[] rows = bindings.Select(x => new RegisteredSourceDeclaration060(x)).ToArray();
                // After the copy, the run, map, epoch, geometry and count must all still match.
                if (!selectedContextCurrent() || !ready || building || epoch != expectedEpoch || geometry != expectedGeometry ||
                    !string.Equals(run, expectedRun, StringComparison.Ordinal) || !string.Equals(map, expectedMap, StringComparison.Ordinal) ||
                    sources.Count != bindings.Length)
                    return false;
                // Each id must still map to the very same binding object, so a binding replaced
                // during the copy causes a failure.
                for (int index = 0; index < bindings.Length; index++)
                {
                    SourceBinding060 binding;
                    if (!sources.TryGetValue(bindings[index].Id, out binding) || !ReferenceEquals(binding, bindings[index]))
                        return false;
                }
                facts = new RegisteredMembershipFacts060(expectedEpoch, expectedGeometry, expectedRun, expectedMap, rows);
                return true;
            }
            catch { return false; }
        }
    }

    /// <summary>
    /// A copy of a binding's declared fields, without the Read delegate.
    /// </summary>
    internal sealed class RegisteredSourceDeclaration060
    {
        internal readonly string SourceId, Family, NativeEntityKey;
        internal readonly int NativeObjectId, Kind, Material, Amount, Materials, Parts, WeaponKind;
        internal readonly bool DirectCrate, Terrain;
        internal RegisteredSourceDeclaration060(SourceBinding060 b)
        {
            SourceId=b.Id; Family=b.Family; NativeEntityKey=b.Entity; NativeObjectId=b.ObjectId; Kind=b.Kind; Material=b.Material;
            Amount=b.Amount; Materials=b.Materials; Parts=b.Parts; WeaponKind=b.WeaponKind; DirectCrate=b.DirectCrate; Terrain=b.Terrain;
        }
    }

    internal sealed class RegisteredMembershipFacts060
    {
        internal readonly long Epoch;
        internal readonly long GeometryRevision;
        internal readonly string RunId;
        internal readonly string MapKey;
        readonly RegisteredSourceDeclaration060[] rows;
        internal int Count => rows.Length;
        internal RegisteredSourceDeclaration060 At(int index) => rows[index];
        internal RegisteredMembershipFacts060(long epoch, long geometry, string run, string map, RegisteredSourceDeclaration060[] rows)
        {
            // The rows are cloned, so later changes to the caller's array do not reach these
            // facts; At throws for an index outside 0..Count-1.
            Epoch=epoch; GeometryRevision=geometry; RunId=run; MapKey=map; this.rows = (RegisteredSourceDeclaration060[])rows.Clone();
        }
    }
}
