/*
 * Tracks a normalised map view with zoom from 1 to 4 and a clamped centre. Drives an
 * IExactCampaignMigrationBackend060 to replace whitelisted save files exactly. Under an exclusive
 * lease, a migration first checks the current bytes against the observed original and runs both
 * validators. It then archives each original under its SHA-256 digest and reads the archive back.
 * Only then does it compare-and-replace the source and confirm the new bytes, returning one
 * receipt per key.
 */
using System;
using UnityEngine;

namespace Syvotix.Progression
{
    public sealed class EarthViewportState
    {
        public const float MinimumZoom = 1f;
        public const float MaximumZoom = 4f;
        public float Zoom { get; private set; } = 1f;
        public Vector2 Center { get; private set; } = new Vector2(.5f,.5f);
        public void Overview() { Zoom = MinimumZoom; Center = new Vector2(.5f,.5f); }
        public void Focus(Vector2 anchor) { Validate(anchor); Zoom = MaximumZoom; Center = Bound(anchor); }
        public void ZoomAt(float multiplier, Vector2 anchor) {
            Validate(anchor); if (float.IsNaN(multiplier)||float.IsInfinity(multiplier)||multiplier<=0f) throw new ArgumentOutOfRangeException(nameof(multiplier));
            // Keeps the anchor fixed on screen: new centre = anchor + (centre − anchor) × old/new
            // zoom. Example: zooming from 1 to 2 at anchor (0.7, 0.5) with centre (0.5, 0.5) gives
            // (0.7 − 0.2 × 0.5, 0.5) = (0.6, 0.5). At the zoom limit the ratio is 1, so the centre
            // is only re-clamped.
            var old=Zoom; Zoom=(float)Math.Max(MinimumZoom,Math.Min(MaximumZoom, Zoom*multiplier)); Center=Bound(anchor+(Center-anchor)*(old/Zoom));
            // At minimum zoom the view always returns to the map centre.
            if (Zoom == MinimumZoom) { Center=new Vector2(.5f,.5f); } }
        /// <summary>
        /// Panning is ignored at zoom 1.
        /// </summary>
        public void Pan(Vector2 delta) { Validate(delta); if (Zoom > 1f) Center = Bound(Center + delta); }
        /// <summary>
        /// Limits the centre to x 0.04–0.96 and y 0.25–0.75.
        /// </summary>
        static Vector2 Bound(Vector2 p) => new Vector2((float)Math.Max(.04,Math.Min(.96,p.x)),(float)Math.Max(.25,Math.Min(.75,p.y)));
        static void Validate(Vector2 p) { if (float.IsNaN(p.x)||float.IsInfinity(p.x)||float.IsNaN(p.y)||float.IsInfinity(p.y)) throw new ArgumentOutOfRangeException("view coordinate"); }
    }

    /// <summary>
    /// ArchiveSha256 takes the original digest because archives are named by the digest of their
    /// original bytes.
    /// </summary>
    public sealed class CampaignMigrationReceipt060 { public string Key { get; } public string OriginalSha256 { get; } public string NewSha256 { get; } public string ArchiveSha256 { get; } internal CampaignMigrationReceipt060(string key, string original, string next){Key=key;OriginalSha256=original;ArchiveSha256=original;NewSha256=next;} }
    public static class ExactCampaignMigration060
    {
        public static CampaignMigrationReceipt060[] MigratePrimaryAndBackup(IExactCampaignMigrationBackend060 backend, Replacement primary, Replacement backup, Func<string,byte[],bool> validateOriginal, Func<string,byte[],bool> validateReplacement)
        { if(backend==null||primary==null||backup==null||backup.Key!=primary.Key+".bak"||primary.Key.EndsWith(".bak",StringComparison.Ordinal)||validateOriginal==null||validateReplacement==null)throw new ArgumentException("Primary/backup owned scope required");
            var group=new[]{primary,backup}; var observed=new[]{primary.Original,backup.Original}; var replacements=new[]{primary.Next,backup.Next};
            using(var lease=backend.AcquireExclusiveOwnedLease()){ if(lease==null)throw new InvalidOperationException("No exclusive owned migration lease");
                // Both files are read and validated before anything is written. The validators
                // receive copies, so they cannot alter the bytes that are held.
                for(int i=0;i<2;i++)if(!Equal(backend.ReadRaw(group[i].Key),observed[i])||!validateOriginal(group[i].Key,(byte[])observed[i].Clone())||!validateReplacement(group[i].Key,(byte[])replacements[i].Clone()))throw new System.IO.InvalidDataException("Group current bytes/authority/typed state mismatch");
                string[] shas={PortalSaveCatalog060.Hash(observed[0]),PortalSaveCatalog060.Hash(observed[1])};
                for(int i=0;i<2;i++)backend.CreateImmutableArchive(group[i].Key,shas[i],(byte[])observed[i].Clone());
                for(int i=0;i<2;i++)if(!Equal(backend.ReadArchive(group[i].Key,shas[i]),observed[i]))throw new System.IO.IOException("Group archive readback failed before replacement");
                // Sources are re-read after archiving, so a change made during archiving aborts
                // the run before either file is replaced.
                for(int i=0;i<2;i++)if(!Equal(backend.ReadRaw(group[i].Key),observed[i]))throw new System.IO.IOException("Group source changed before replacement");
                var receipts=new CampaignMigrationReceipt060[2];
                // The primary is replaced first. If the backup then fails, the primary already
                // holds its new bytes and both archives remain.
                for(int i=0;i<2;i++){ if(!backend.CompareAndReplaceRaw(group[i].Key,(byte[])observed[i].Clone(),(byte[])replacements[i].Clone())||!Equal(backend.ReadRaw(group[i].Key),replacements[i]))throw new System.IO.IOException("Partial migration closed; both original archives retained");
                    receipts[i]=new CampaignMigrationReceipt060(group[i].Key,shas[i],PortalSaveCatalog060.Hash(replacements[i]));}
                return receipts; } }
        static bool Equal(byte[] a,byte[] b){if(a==null||b==null)return a==b;if(a.Length!=b.Length)return false;for(int i=0;i<a.Length;i++)if(a[i]!=b[i])return false;return true;}
        public static CampaignMigrationReceipt060 Migrate(IExactCampaignMigrationBackend060 backend, string key, byte[] observedOriginal, byte[] replacement, Func<byte[],bool> validateOriginal, Func<byte[],bool> validateReplacement)
        {
            // The 64 MiB bound matches the desktop backend's limit.
            if (backend == null || !Key(key) || observedOriginal == null || replacement == null || observedOriginal.Length > 64*1024*1024 || replacement.Length > 64*1024*1024 || validateOriginal == null || validateReplacement == null) throw new ArgumentException("Unsupported exact migration scope");
            var original=(byte[])observedOriginal.Clone(); var next=(byte[])replacement.Clone();
            using (var lease = backend.AcquireExclusiveOwnedLease()) { if (lease == null) throw new InvalidOperationException("No exclusive owned migration lease");
                if(!Equal(backend.ReadRaw(key),original)||!validateOriginal((byte[])original.Clone())||!validateReplacement((byte[])next.Clone())) throw new System.IO.InvalidDataException("Migration current bytes/authority/typed state validation failed");
                var sha=PortalSaveCatalog060.Hash(original); backend.CreateImmutableArchive(key,sha,(byte[])original.Clone()); if(!Equal(backend.ReadArchive(key,sha),original))throw new System.IO.IOException("Original exact archive readback failed; source not replaced");
                // The source is re-read and then compare-and-replaced, so a change made after
                // archiving is caught.
                if(!Equal(backend.ReadRaw(key),original)||!backend.CompareAndReplaceRaw(key,(byte[])original.Clone(),(byte[])next.Clone()))throw new System.IO.IOException("Migration source CAS changed; archive preserved");
                if(!Equal(backend.ReadRaw(key),next))throw new System.IO.IOException("Migration replacement readback failed; original archive retained");
                return new CampaignMigrationReceipt060(key,sha,PortalSaveCatalog060.Hash(next)); }
        }
        /// <summary>
        /// Keeps private copies of both arrays, and each accessor returns a new copy.
        /// </summary>
        public sealed class Replacement { public string Key { get; } readonly byte[] original, next; public Replacement(string key,byte[] observedOriginal,byte[] replacement){ if(!ExactCampaignMigration060.Key(key)||observedOriginal==null||replacement==null||observedOriginal.Length>64*1024*1024||replacement.Length>64*1024*1024)throw new ArgumentException("Invalid replacement"); Key=key;original=(byte[])observedOriginal.Clone();next=(byte[])replacement.Clone();} internal byte[] Original=>(byte[])original.Clone(); internal byte[] Next=>(byte[])next.Clone(); }
        /// <summary>
        /// Accepts 12 keys: "run.json", "run-slot-2.json", "run-slot-3.json" and
        /// "conquest-run-slot-1.v1.json" through "conquest-run-slot-3.v1.json", each with or
        /// without ".bak".
        /// </summary>
        public static bool Key(string key) { for (int i = 0; i < 3; i++) { var commander = i == 0 ? "run.json" : "run-slot-" + (i + 1) + ".json"; var conquest = "conquest-run-slot-" + (i + 1) + ".v1.json"; if (key == commander || key == commander + ".bak" || key == conquest || key == conquest + ".bak") return true; } return false; }
    }
}
