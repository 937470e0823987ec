/*
 * Keeps per-owner material, part and coin counts together with lists of destroyed sources, pending
 * drops, built blocks, source states and optional campaign falls, all as public fields for
 * serialization. Inventory finds an owner's entry or creates it, and Spend and Add both go through
 * it, so a first call for a new owner adds an inventory even when the change is then refused.
 * Valid checks the whole state against count caps, value ranges and uniqueness rules, returning
 * false at the first broken rule instead of throwing.
 */
namespace Syvotix.Progression;

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public sealed class MvpResourceState
{
    public List<MvpResourceInventory> Inventories = [];
    public List<string> DestroyedSources = [];
    public List<MvpResourceDrop> PendingDrops = [];
    public List<MvpBuiltBlock> BuiltBlocks = [];
    public List<MvpResourceSourceState> SourceStates = [];
    /// <summary>
    /// Unlike the other lists this has no initializer and may be null, which Valid accepts.
    /// </summary>
    public List<MvpCampaignFallState> CampaignFalls;
    /// <summary>
    /// Add and Valid both enforce these ceilings, while MaxCoins is checked only by Valid.
    /// </summary>
    public const int MaxMaterials = 250;
    public const int MaxParts = 50;
    public const int MaxCoins = 999;

    /// <summary>
    /// Throws ArgumentException for a null, blank or over-128-character owner, and looks up
    /// existing entries by a linear scan with ordinal string equality.
    /// </summary>
    public MvpResourceInventory Inventory(string owner)
    {
        if (string.IsNullOrWhiteSpace(owner) || owner.Length > 128)
            throw new ArgumentException("Invalid resource owner");
        var existing = this.Inventories.FirstOrDefault(i => i.OwnerId == owner);
        if (existing is not null) return existing;
        // The same 512 limit appears in Valid, so creating an entry here cannot make the inventory
        // count invalid.
        if (this.Inventories.Count >= 512)
            throw new InvalidOperationException("Resource owner budget exceeded");
        existing = new MvpResourceInventory { OwnerId = owner };
        this.Inventories.Add(existing);
        return existing;
    }

    /// <summary>
    /// All-or-nothing: asking for 10 materials and 3 parts from 12 materials and 2 parts returns
    /// false and deducts nothing.
    /// </summary>
    public bool Spend(string owner, int materials, int parts)
    {
        // The amounts are checked before Inventory runs, so bad amounts return false without
        // creating an entry or throwing for a bad owner.
        if (materials < 0 || parts < 0 || materials+parts==0) return false;
        var inventory = this.Inventory(owner);
        if (inventory.Materials < materials || inventory.Parts < parts) return false;
        inventory.Materials -= materials; inventory.Parts -= parts;
        return true;
    }

    /// <summary>
    /// Refuses the whole addition if either ceiling would be passed, e.g. 245 materials plus 10
    /// gives 255 &gt; 250, so false and nothing changes.
    /// </summary>
    public bool Add(string owner, int materials, int parts)
    {
        if (materials < 0 || parts < 0 || materials + parts == 0) return false;
        var inventory = this.Inventory(owner);
        if (inventory.Materials + materials > MaxMaterials || inventory.Parts + parts > MaxParts)
            return false;
        inventory.Materials += materials;
        inventory.Parts += parts;
        return true;
    }

    public bool Valid()
    {
        if (this.Inventories is null || this.Inventories.Count > 512)
            return false;
        if (!this.Inventories.All(i => i is not null && !string.IsNullOrWhiteSpace(i.OwnerId) &&
            i.OwnerId.Length <= 128 && i.Materials is >= 0 and <= MaxMaterials &&
            i.Parts is >= 0 and <= MaxParts && i.Coins is >= 0 and <= MaxCoins &&
            i.DeathSequence is >= 0 and <= 1000000))
            return false;
        // Every OwnerId must be unique under default string equality.
        if (this.Inventories.Select(i => i.OwnerId).Distinct().Count() != this.Inventories.Count)
            return false;
        if (this.DestroyedSources is null || this.DestroyedSources.Count > 17664)
            return false;
        if (!this.DestroyedSources.All(s => !string.IsNullOrWhiteSpace(s) && s.Length <= 128) ||
            this.DestroyedSources.Distinct(StringComparer.Ordinal).Count() != this.DestroyedSources.Count)
            return false;
        if (this.PendingDrops is null || this.PendingDrops.Count > 1360)
            return false;
        // Drops are budgeted by id prefix: at most 1104 carry "upgrade-v1-", and at most 256
        // others, where null drops or ids count toward the second budget.
        if (this.PendingDrops.Count(d=>d is not null && d.Id is not null && d.Id.StartsWith("upgrade-v1-", StringComparison.Ordinal))>1104)
            return false;
        if (this.PendingDrops.Count(d=>d is null || d.Id is null || !d.Id.StartsWith("upgrade-v1-", StringComparison.Ordinal))>256)
            return false;
        // Weapon-state fields are checked only when HasWeaponState is set, and then Kind must be
        // Weapon.
        if (!this.PendingDrops.All(d => d is not null && !string.IsNullOrWhiteSpace(d.Id) &&
            d.Id.Length <= 128 && !string.IsNullOrWhiteSpace(d.MapKey) &&
            Enum.IsDefined(typeof(MvpResourceKind), d.Kind) && d.Amount is > 0 and <= MaxMaterials &&
            d.WeaponKind is >= 0 and <= 5 &&
            float.IsFinite(d.Position.x) && float.IsFinite(d.Position.y) &&
            float.IsFinite(d.Velocity.x) && float.IsFinite(d.Velocity.y) &&
            (!d.HasWeaponState || d.Kind==MvpResourceKind.Weapon && d.Magazine is >= 0 and <= 18 && d.Reserve is >= 0 and <= 54 &&
              (d.OwnerId==null || !string.IsNullOrWhiteSpace(d.OwnerId) && d.OwnerId.Length <= 128) &&
              float.IsFinite(d.ReloadRemaining) && d.ReloadRemaining is >= 0f and <= 2f &&
              float.IsFinite(d.ShotRemaining) && d.ShotRemaining>=0f && d.ShotRemaining<=1f)))
            return false;
        if (this.PendingDrops.Select(d => d.Id).Distinct().Count() != this.PendingDrops.Count)
            return false;
        if (this.BuiltBlocks is null || this.BuiltBlocks.Count > 17664)
            return false;
        // Cost must match Material exactly (Wood 4, Stone 8, Metal 12), an Id must be null or 32
        // hex digits in the "N" Guid format, and a destroyed block must have zero health.
        if (!this.BuiltBlocks.All(b => b is not null && !string.IsNullOrWhiteSpace(b.MapKey) &&
            b.X >= 0 && b.Y >= 0 && new[]{"Wood","Stone","Metal"}.Contains(b.Material) &&
            b.Cost > 0 && b.Cost <= 20 &&
            b.Cost == (b.Material == "Wood" ? 4 : b.Material == "Stone" ? 8 : 12) &&
            (b.Id==null || Guid.TryParseExact(b.Id,"N",out _)) &&
            float.IsFinite(b.Health) &&
            b.Health is >= 0f and <= 10000f &&
            (!b.Destroyed || b.Health==0f)))
            return false;
        // At most one block per cell per map, keyed as MapKey:X:Y.
        if (this.BuiltBlocks.Select(b=>b.MapKey+":"+b.X+":"+b.Y).Distinct().Count() != this.BuiltBlocks.Count)
            return false;
        if (this.SourceStates is null || this.SourceStates.Count > 17664)
            return false;
        if (!this.SourceStates.All(s=>s is not null && !string.IsNullOrWhiteSpace(s.Id) && s.Id.Length <= 128 &&
            !string.IsNullOrWhiteSpace(s.MapKey) && s.MapKey.Length <= 128 && float.IsFinite(s.Health)&&s.Health>=0f&&s.Health<=10000f&&
            float.IsFinite(s.Position.x)&&float.IsFinite(s.Position.y)) || this.SourceStates.Select(s=>s.Id).Distinct().Count()!=this.SourceStates.Count)
            return false;
        // A null CampaignFalls list passes; otherwise at most 69 entries, each passing its own
        // Valid, with distinct MapKey values.
        return this.CampaignFalls is null || this.CampaignFalls.Count <= 69 && this.CampaignFalls.All(f=>f!=null&&f.Valid()) && this.CampaignFalls.Select(f=>f.MapKey).Distinct().Count()==this.CampaignFalls.Count;
    }
}
