/*
 * Keeps a local history of up to 64 match results and per-profile Elo-style ratings in one JSON
 * document, read and written through the save backend. The constructor loads the stored document
 * and checks it. If any check fails, the instance keeps an empty state, records Error and refuses
 * all later writes. Record validates a result and ignores match ids it has already seen. It then
 * builds an updated copy of the whole document and writes it, so in-memory state changes only
 * after the backend write returns. Writes are refused when the stored text differs from what this
 * instance last read or wrote.
 */
using System;using System.Collections.Generic;using System.Linq;
using Syvotix.Campaign;
using Syvotix.Progression;
using UnityEngine;

namespace Syvotix
{
[Serializable] public sealed class LocalMatchResult
{
    public string MatchId,MapKey,CustomMapId,MapHash,DateUtc;
    public long MapRevision;
    public LocalMatchMode Mode;
    public MvpDifficulty Difficulty;
    public bool FriendlyFire,Training,Standard;
    public float Seconds;
    public LocalSupplyDrops SupplyDrops;
    public LocalResultSeat[] Seats;
    /// <summary>
    /// Picks one of four separate rating tables. Mode chooses ffa or team, and Training chooses
    /// training or human. HeroesVersusAi uses the team tables.
    /// </summary>
    public string RatingTable=>Mode==LocalMatchMode.FreeForAll?(Training?"training-ffa":"human-ffa"):(Training?"training-team":"human-team");
    /// <summary>
    /// Rejects anything that could corrupt history or ratings: 2–4 seats with unique 32-hex profile
    /// ids, counts capped at one million, team 0–3 and power 0–8. A Standard result must have no
    /// friendly fire, custom map or supply drops, and bots are accepted only in Training results.
    /// </summary>
    public bool Valid()=>Guid.TryParseExact(MatchId,"N",out _)&&CampaignCatalog.PlayableLevelIds.Contains(MapKey)&&
        Mode is LocalMatchMode.HeroesVersusAi or LocalMatchMode.FreeForAll&&
        Enum.IsDefined(typeof(MvpDifficulty),Difficulty)&&MapRevision>=0&&MapHash != null&&MapHash.Length==64&&
        MapHash.All(c=>c is >= '0' and <= '9' or >= 'a' and <= 'f')&&(SupplyDrops&~(LocalSupplyDrops.Weapons|LocalSupplyDrops.Equipment|LocalSupplyDrops.Transport))==0&&
        (!Standard||(!FriendlyFire&&string.IsNullOrEmpty(CustomMapId)&&SupplyDrops==0))&&
        Seconds>=0&&float.IsFinite(Seconds)&&Seats!=null&&Seats.Length is >=2 and <=4&&Seats.All(s=>s!=null&&
        !string.IsNullOrEmpty(s.ProfileId)&&Guid.TryParseExact(s.ProfileId,"N",out _)&&!string.IsNullOrEmpty(s.Name)&&s.Name==LocalPartySeat.SanitizeName(s.Name)&&
        (MvpRunState.SupportedHero(s.CharacterId)||LocalCharacterUnlocks.Supported(s.CharacterId))&&
        s.Kills is >=0 and <=1000000&&s.Deaths is >=0 and <=1000000&&Math.Abs((long)s.Points)<=1000000&&
        s.Team is >=0 and <4&&float.IsFinite(s.Power)&&s.Power>=0&&s.Power<=8)&&
        (!Seats.Any(s=>s.Bot)||Training)&&
        Seats.Select(s=>s.ProfileId).Distinct().Count()==Seats.Length;
    /// <summary>
    /// Returns this seat's score in 0..1. In free-for-all each other seat is a pairwise game worth
    /// 1, 0.5 or 0. With points 5,3,3,1 the seat with 3 scores 0+0.5+1 over 3 opponents = 0.5.
    /// Valid guarantees at least two seats, so the divisor is never zero.
    /// </summary>
    public float Outcome(LocalResultSeat seat)
    {
        if(Mode==LocalMatchMode.FreeForAll)
        {float score=0;foreach(var other in Seats)if(other!=seat)score+=seat.Points>other.Points?1:seat.Points==other.Points?.5f:0;return score/(Seats.Length-1);}
        // Team score compares this team's point total with all other teams combined, so three
        // teams are treated as own versus everyone else.
        int own=Seats.Where(s=>s.Team==seat.Team).Sum(s=>s.Points),enemy=Seats.Where(s=>s.Team!=seat.Team).Sum(s=>s.Points);
        return own>enemy?1:own==enemy?.5f:0;
    }
}
[Serializable] public sealed class LocalRating
{
    /// <summary>
    /// A profile starts at 1000 in each table. The loader rejects rows below 100, the floor Record
    /// applies.
    /// </summary>
    public string ProfileId,Name,Table;public int Rating=1000,Games,Wins;
}
public sealed class LocalMatchResults
{
    public const string Key="local-match-results.v1.json";
    /// <summary>
    /// Receipts remember every recorded match id, including those trimmed from Results, so
    /// resubmitting an old match is still ignored.
    /// </summary>
    [Serializable] private sealed class File{public int schemaVersion=1;public string kind="local-match-results";public List<LocalMatchResult> Results=new();public List<LocalRating> Ratings=new();public List<string> Receipts=new();}
    /// <summary>
    /// Exact text last read or written, compared with the backend before each write to detect
    /// changes made by another client.
    /// </summary>
    private readonly IMvpSaveBackend backend;private string committed;
    public string Error{get;private set;}
    private File file=new();
    private bool writable=true;
    public LocalMatchResults(IMvpSaveBackend backend)
    {
        this.backend=backend??throw new ArgumentNullException(nameof(backend));
        committed=backend.Read(Key);
        if(string.IsNullOrEmpty(committed))return;
        try
        {
            var loaded=JsonUtility.FromJson<File>(committed);
            // Besides shape limits, every listed result must be valid, unique and have a receipt.
            // Every rating row needs a known table and consistent counts (wins ≤ games, rating ≥
            // 100).
            if(loaded==null||loaded.schemaVersion!=1||loaded.kind!="local-match-results"||loaded.Results==null||loaded.Ratings==null
               ||loaded.Results.Count>64||loaded.Results.Any(r=>r==null||!r.Valid())||loaded.Results.Select(r=>r.MatchId).Distinct().Count()!=loaded.Results.Count||loaded.Ratings.Count>256
               ||loaded.Receipts==null||loaded.Receipts.Count>4096
               ||loaded.Receipts.Any(id=>!Guid.TryParseExact(id,"N",out _))||loaded.Receipts.Distinct().Count()!=loaded.Receipts.Count
               ||loaded.Results.Any(r=>!loaded.Receipts.Contains(r.MatchId))
               ||loaded.Ratings.Any(r=>r==null||string.IsNullOrEmpty(r.ProfileId)||
                     !(new[]{"human-team","human-ffa","training-team","training-ffa"}).Contains(r.Table)||r.Games<0||r.Wins<0||r.Wins>r.Games||r.Rating<100))throw new ArgumentException("Unsupported or damaged local results");
            file=loaded;
        }catch(Exception error){writable=false;Error=error.Message;}
    }
    /// <summary>
    /// The JSON round trip hands callers copies, so editing a returned result cannot alter stored
    /// history.
    /// </summary>
    public LocalMatchResult[] Recent=>file.Results.Select(r=>JsonUtility.FromJson<LocalMatchResult>(JsonUtility.ToJson(r))).ToArray();
    public LocalRating[] Ratings=>file.Ratings.Select(r=>new LocalRating
    {
        ProfileId=r.ProfileId,Name=r.Name,Table=r.Table,Rating=r.Rating,Games=r.Games,Wins=r.Wins
    }).ToArray();
    public bool Record(LocalMatchResult result)
    {
        if (!writable || result == null || !result.Valid()) return false;
        // A repeated match id reports success without writing, so resubmission is idempotent.
        if(file.Receipts.Contains(result.MatchId))return true;
        try
        {
            if(backend.Read(Key)!=committed){Error="Local results changed in another client";return false;}
            if(file.Receipts.Count >= 4096){Error="Local result receipt limit reached";return false;}
            // All changes go into a deep copy; any early return or exception below leaves the
            // current state untouched, including the receipt.
            var updated=JsonUtility.FromJson<File>(JsonUtility.ToJson(file));
            updated.Receipts.Add(result.MatchId);
            updated.Results.Insert(0,JsonUtility.FromJson<LocalMatchResult>(JsonUtility.ToJson(result)));
            // Results are newest first; the oldest is dropped once the list passes 64.
            if(updated.Results.Count>64)updated.Results.RemoveAt(updated.Results.Count-1);
            if(result.Standard)
            {
                // Pre-match ratings are captured first so seats updated earlier in the loop do not
                // shift the expected scores of later seats; a missing row counts as 1000.
                var old=result.Seats.ToDictionary(s=>s.ProfileId,s=>updated.Ratings.FirstOrDefault(r=>r.ProfileId==s.ProfileId&&r.Table==result.RatingTable)?.Rating??1000);
                foreach(var seat in result.Seats)
                {
                    var row=updated.Ratings.FirstOrDefault(r=>r.ProfileId==seat.ProfileId&&r.Table==result.RatingTable);
                    if(row==null){row=new(){ProfileId=seat.ProfileId,Name=seat.Name,Table=result.RatingTable};updated.Ratings.Add(row);}
                    float expected=0;int opponents=0;
                    foreach(var other in result.Seats)if(other!=seat&&(result.Mode==LocalMatchMode.FreeForAll||other.Team!=seat.Team))
                    {
                        // Each power point adds 30 rating points. The expected score is logistic
                        // in base 10 over 400: equal ratings give 0.5, and 1200 against 1000 gives
                        // about 0.76.
                        float own=old[seat.ProfileId]+seat.Power*30,rival=old[other.ProfileId]+other.Power*30;
                        expected += 1/(1+Mathf.Pow(10,(rival-own)/400));opponents++;
                    }
                    if(opponents>0)
                    {
                        // Change is 24 × (outcome − mean expected), floored at 100. A win against
                        // one equal opponent gives +12. A seat with no opponents (all seats on one
                        // team) gets no update.
                        row.Rating=Mathf.Max(100,row.Rating+Mathf.RoundToInt(24*(result.Outcome(seat)-expected/opponents)));
                        // Only outcomes above 0.5 count as wins; draws add a game but no win.
                        row.Games++;if(result.Outcome(seat)>.5f)row.Wins++;row.Name=seat.Name;
                    }
                }
            }
            // Checked after new rows are added; failing here discards the whole copy, so the match
            // is not recorded.
            if(updated.Ratings.Count>256){Error="Local rating profile limit reached";return false;}
            string text=JsonUtility.ToJson(updated,true);
            backend.Write(Key,text);committed=text;file=updated;return true;
        }catch(Exception error){Error=error.Message;return false;}
    }
}
}
