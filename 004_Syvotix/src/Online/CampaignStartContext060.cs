/*
 * Immutable value types for a campaign start decision: the shared decision context, each seat's
 * frozen fact, and a grant. The grant binds an authorization, a barrier epoch, a roster hash and
 * an expiry to its own copy of the roster. The context can be compared with full evidence through
 * Matches or with another context through Same; both check the same seven fields.
 */
using System;
namespace Syvotix.Online
{
    public sealed class CampaignDecisionContext060
    {
        public readonly Guid Room;
        public readonly uint Generation, LevelEpoch;
        public readonly ulong RosterEpoch;
        public readonly string ConfigurationHash, ContentVersion, LevelId;
        internal CampaignDecisionContext060(Guid room,uint gen,string config,string content,string id,uint level,ulong roster){Room=room;Generation=gen;ConfigurationHash=config;ContentVersion=content;LevelId=id;LevelEpoch=level;RosterEpoch=roster;}
        /// <summary>
        /// Strings are compared with ==, which is ordinal and case-sensitive.
        /// </summary>
        public bool Matches(CampaignFullEvidence060 e){return e!=null&&Room==e.Room&&Generation==e.Generation&&ConfigurationHash==e.ConfigurationHash&&ContentVersion==e.ContentVersion&&LevelId==e.LevelId&&LevelEpoch==e.LevelEpoch&&RosterEpoch==e.RosterEpoch;}
        public bool Same(CampaignDecisionContext060 c){return c!=null&&Room==c.Room&&Generation==c.Generation&&ConfigurationHash==c.ConfigurationHash&&ContentVersion==c.ContentVersion&&LevelId==c.LevelId&&LevelEpoch==c.LevelEpoch&&RosterEpoch==c.RosterEpoch;}
    }
    public sealed class CampaignFrozenFact060
    {
        public readonly Guid Operation,Owner,Lease,Receipt;
        public readonly CampaignDecisionContext060 Context;
        public readonly int Seat,LocalSlot;
        public readonly ulong AuthorityEpoch;
        public readonly uint ActualLife,FullSequence;
        public readonly long Connection;
        public readonly string Role,FullSha256,AppliedIdentity;
        public readonly DateTimeOffset AppliedObservedAt,AppliedExpiresAt,ReadyExpiresAt;
        /// <summary>
        /// Arguments are stored exactly as passed, with no validation.
        /// </summary>
        internal CampaignFrozenFact060(Guid operation,CampaignDecisionContext060 context,int seat,string role,Guid owner,Guid lease,Guid receipt,int local,ulong authority,uint life,long connection,uint sequence,string hash,string identity,DateTimeOffset observed,DateTimeOffset appliedExpiry,DateTimeOffset readyExpiry){Operation=operation;Context=context;Seat=seat;Role=role;Owner=owner;Lease=lease;Receipt=receipt;LocalSlot=local;AuthorityEpoch=authority;ActualLife=life;Connection=connection;FullSequence=sequence;FullSha256=hash;AppliedIdentity=identity;AppliedObservedAt=observed;AppliedExpiresAt=appliedExpiry;ReadyExpiresAt=readyExpiry;}
    }
    public sealed class CampaignStartGrant060
    {
        public readonly Guid Authorization;
        public readonly CampaignDecisionContext060 Context;
        public readonly long BarrierEpoch;
        public readonly string RosterHash;
        public readonly DateTimeOffset ExpiresAt;
        private readonly CampaignFrozenFact060[] facts;
        /// <summary>
        /// Each read returns a new shallow copy, so callers cannot replace or reorder the grant's
        /// roster, though they share the fact objects.
        /// </summary>
        public CampaignFrozenFact060[] FrozenRoster { get { return (CampaignFrozenFact060[])facts.Clone(); } }
        /// <summary>
        /// The roster is copied at construction, so later changes to the caller's array do not
        /// reach the grant; a null roster throws here.
        /// </summary>
        internal CampaignStartGrant060(Guid id,CampaignDecisionContext060 context,long epoch,string hash,CampaignFrozenFact060[] roster,DateTimeOffset expiry){Authorization=id;Context=context;BarrierEpoch=epoch;RosterHash=hash;facts=(CampaignFrozenFact060[])roster.Clone();ExpiresAt=expiry;}
    }
}
