/*
 * Picks one authored enemy id per encounter slot for a level, drawing from a random stream seeded
 * by run seed, level and difficulty so equal inputs yield the same roster. Each slot filters the
 * fixed roster by its flags and by running counts of turrets, jumpers, armored, heavy and
 * explosive picks. It then prefers an unused world, then one differing from the previous slot.
 * Counters and the world set live only for one Select call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Syvotix.Progression
{
    public readonly struct MvpEncounterSlot
    {
        public readonly bool Shooter, StablePlatform, JumpRoom, HeavyRoom;
        public MvpEncounterSlot(bool shooter,bool stablePlatform,bool jumpRoom,bool heavyRoom=false)
        { Shooter=shooter; StablePlatform=stablePlatform; JumpRoom=jumpRoom; HeavyRoom=heavyRoom; }
    }

    // Full roster of hand-authored combat definitions available to portal waves.
    public static class MvpEncounterSelector
    {
        public sealed class Entry
        {
            public readonly string Id, World;
            public readonly bool Shooter, Stationary, Jumper, Explosive;
            internal Entry(string id,string world,bool shooter=false,bool stationary=false,bool jumper=false,bool explosive=false)
            { Id=id; World=world; Shooter=shooter; Stationary=stationary; Jumper=jumper; Explosive=explosive; }
        }
        private static readonly Entry[] entries=new[]{
            new Entry("GuardBrawler","Syvotix"),new Entry("GuardShooter","Syvotix",true),
            new Entry("MushroomTrooper","Mario"),new Entry("ArmoredTurtle","Mario"),
            new Entry("HeadPest","HalfLife",false,false,true),new Entry("EmberImp","Doom",true),
            new Entry("Creeperish","Minecraft",false,false,false,true),
            new Entry("CardboardCommando","MetalGear",true),
            new Entry("AshNinja","MortalKombat",false,false,true),
            new Entry("NervousTurret","Portal",true,true),
            new Entry("Fanghound","ResidentEvil",false,false,true),
            new Entry("Bruiser","Doom",true)};
        /// <summary>
        /// Returns a copy of the array so callers cannot reorder or replace roster elements.
        /// </summary>
        public static IEnumerable<Entry> Implemented { get { return entries.ToArray(); } }
        /// <summary>
        /// First throws InvalidOperationException when no entry has the given id.
        /// </summary>
        public static Entry Definition(string id) { return entries.First(e=>e.Id==id); }
        public static string[] Select(int runSeed,int levelIndex,MvpDifficulty difficulty,
            IReadOnlyList<MvpEncounterSlot> slots)
        {
            if (slots==null) throw new ArgumentNullException("slots");
            // Valid levels are 0 to 68, matching the 69 maps accepted by snapshot headers.
            if (levelIndex<0 || levelIndex>=69)
                throw new ArgumentOutOfRangeException("levelIndex");
            MvpDifficultyProfile profile=MvpDifficultyProfile.For(difficulty);
            // unchecked lets the multiplications wrap instead of throwing under checked
            // arithmetic.
            var random=new Random(unchecked(runSeed*397 ^ (levelIndex+1)*104729 ^ (int)difficulty*7919));
            string[] selected=new string[slots.Count];
            var worlds=new HashSet<string>(); string previousWorld=null;
            int explosives=0,turrets=0,jumpers=0,armored=0; int lastExplosive=-10; int bruisers=0;
            for (int i=0;i<slots.Count;++i) {
                MvpEncounterSlot slot=slots[i];
                // Unflagged entries such as GuardBrawler and GuardShooter pass every filter, so
                // each slot has a candidate. Jumper cap example: 8 slots allow max(1, 8/4) = 2
                // jumpers, 3 slots allow 1. Explosives need a jump room, five slots since the last
                // one and a count under the profile cap of one; lastExplosive starts at -10 so
                // slot 0 qualifies.
                Entry[] candidates=entries.Where(e=>e.Shooter==slot.Shooter &&
                    (!e.Stationary || slot.StablePlatform && turrets<2) &&
                    (!e.Jumper || slot.JumpRoom && jumpers<Math.Max(1,slots.Count/4)) &&
                    (e.Id!="ArmoredTurtle" || armored<profile.ArmoredCap) &&
                    (e.Id!="Bruiser" || slot.HeavyRoom && bruisers<1) &&
                    (!e.Explosive || slot.JumpRoom && i-lastExplosive>=5 && explosives<profile.ExplosiveCap)).ToArray();
                // Fallback order: a world not yet used in this level, else any world other than
                // the previous slot's, else the whole candidate list.
                Entry[] uniqueWorld=candidates.Where(e=>!worlds.Contains(e.World)).ToArray();
                if (uniqueWorld.Length==0) uniqueWorld=candidates.Where(e=>e.World!=previousWorld).ToArray();
                if (uniqueWorld.Length==0) uniqueWorld=candidates;
                Entry chosen=uniqueWorld[random.Next(uniqueWorld.Length)];
                selected[i]=chosen.Id; worlds.Add(chosen.World); previousWorld=chosen.World;
                if (chosen.Explosive) { ++explosives; lastExplosive=i; }
                if (chosen.Stationary) ++turrets;
                if (chosen.Jumper) ++jumpers;
                if (chosen.Id=="ArmoredTurtle") ++armored;
                if (chosen.Id=="Bruiser") ++bruisers;
            }
            return selected;
        }
    }
}
