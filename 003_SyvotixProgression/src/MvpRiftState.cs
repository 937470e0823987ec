/*
 * Holds a rift's level, health, wave and spawn counters, closed flag and enemy list, plus each
 * enemy's position, combat values and nested action states, all serializable. Enemy validity ties
 * the nested action states to the enemy's CatalogId. Both Clone methods give enemies and their
 * nested states separate copies, so editing a cloned enemy leaves the original's enemies
 * untouched.
 */
namespace Syvotix.Progression;

using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public sealed class MvpRiftEnemy
{
    public string Archetype = null!;
    public string? UserId;
    public string CatalogId = null!;
    public Vector2 Position;
    public Vector2 Velocity;
    public float Health;
    public float Armor;
    public MvpEnemyActionState? ActionState;
    public bool HasActionState;
    public PortalMonsterActionState060? PortalAction;
    /// <summary>
    /// Health must be positive, so a zero-health enemy fails; without HasActionState any
    /// ActionState must be null or empty, and with it the state must exist, match CatalogId and
    /// pass its own IsValid.
    /// </summary>
    public bool IsValid()
        => !string.IsNullOrEmpty(this.Archetype) &&
            float.IsFinite(this.Health) && this.Health > 0f &&
            float.IsFinite(this.Position.x) && float.IsFinite(this.Position.y) &&
            float.IsFinite(this.Velocity.x) && float.IsFinite(this.Velocity.y) &&
            float.IsFinite(this.Armor) && this.Armor >= 0f && PortalStateValid060() &&
            (!this.HasActionState ? this.ActionState is null || this.ActionState.IsEmpty()
                : this.ActionState is not null && this.ActionState.CatalogId==this.CatalogId && this.ActionState.IsValid());

    /// <summary>
    /// Enemies with either of the two PM060 catalog ids need a matching PortalAction whose
    /// resources fit their health and armor, and must not carry a regular action state; all other
    /// enemies need no or an absent PortalAction.
    /// </summary>
    private bool PortalStateValid060()
        => this.CatalogId is "PM060_ORCHESTRANT" or "PM060_INTERCOM_HOUND"
            ? this.PortalAction is not null && this.PortalAction.CatalogId==this.CatalogId &&
              this.PortalAction.ValidResources(this.Health,this.Armor) && !this.HasActionState &&
              (this.ActionState is null || this.ActionState.IsEmpty())
            : this.PortalAction is null || this.PortalAction.IsAbsent();
    public MvpRiftEnemy Clone()
    {
        var clone = (MvpRiftEnemy)this.MemberwiseClone();
        // MemberwiseClone shares the nested state objects, so they are re-cloned here; null stays
        // null.
        clone.ActionState=this.ActionState?.Clone();
        clone.PortalAction=this.PortalAction?.Clone();
        return clone;
    }
}

[Serializable]
public sealed class MvpRiftState
{
    public int Level;
    public float Health = 72f;
    public int Point;
    public float Delay = 8f;
    public int WaveIndex;
    public int SpawnedTotal;
    public bool Closed;
    public List<MvpRiftEnemy> Enemies = [];
    public MvpRiftState Clone()
    {
        var clone = (MvpRiftState)this.MemberwiseClone();
        // A fresh list is created so the clone does not share the original's list.
        clone.Enemies = [];
        foreach (var enemy in this.Enemies) clone.Enemies.Add(enemy.Clone());
        return clone;
    }
}
