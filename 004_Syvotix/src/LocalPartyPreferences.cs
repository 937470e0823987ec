/*
 * Stores the local party setup, made of match settings plus four seats, as one JSON document
 * through the save backend, and matches seats to gamepads by a device identity string. Load reads
 * and validates the document and remembers the raw text. Save refuses to write when the stored
 * text differs from the text last read or written. Any load failure yields a default preset,
 * records Error and disables saving for this instance. Load returns a clone and Save serializes a
 * clone, so callers do not share objects with the stored copy.
 */
using System; using System.Linq;
using Syvotix.Progression;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Layouts;

namespace Syvotix
{
[Serializable] public sealed class LocalMatchSettings
{
    public LocalMatchMode Mode;
    public LocalRoundDuration Duration;
    public MvpDifficulty Difficulty=MvpDifficulty.Normal;
    public bool FriendlyFire;
    public LocalSupplyDrops SupplyDrops;
    public string MapKey="R01.01",CustomMapId;
    /// <summary>
    /// Zero means no time limit: EndlessCastle or Infinite. TenMinutes gives 600; any other
    /// duration gives 180.
    /// </summary>
    public float DurationSeconds=>Mode==LocalMatchMode.EndlessCastle||Duration==LocalRoundDuration.Infinite?0:Duration==LocalRoundDuration.TenMinutes?600:180;
    public bool Competitive=>Mode is LocalMatchMode.HeroesVersusAi or LocalMatchMode.FreeForAll;
    public LocalMatchSettings Clone ()=>new(){Mode=Mode,Duration=Duration,Difficulty=Difficulty,FriendlyFire=FriendlyFire,SupplyDrops=SupplyDrops,
        MapKey=MapKey,CustomMapId=CustomMapId};
    /// <summary>
    /// Loaded JSON can carry enum values outside their definitions, so each enum is checked, and
    /// supply drops may only hold the three known flags.
    /// </summary>
    public bool Valid ()=>Enum.IsDefined(typeof(LocalMatchMode),Mode)&&Enum.IsDefined(typeof(LocalRoundDuration),Duration)&&
        Enum.IsDefined(typeof(MvpDifficulty),Difficulty)&&(SupplyDrops&~(LocalSupplyDrops.Weapons|LocalSupplyDrops.Equipment|LocalSupplyDrops.Transport))==0&&
        !string.IsNullOrWhiteSpace(MapKey)&&MapKey.Length<=40&&(CustomMapId==null||CustomMapId.Length<=80);
}
[Serializable] public sealed class LocalPartySeat
{
    /// <summary>
    /// Each new seat gets a fresh 32-hex profile id and a default character.
    /// </summary>
    public string ProfileId=Guid.NewGuid().ToString("N"), Name, CharacterId="H09";
    public string DeviceIdentity;
    public bool RandomCharacter;
    public LocalSeatRole Role;
    public LocalDesiredInput DesiredInput;
    public int Team;
    public LocalPartySeat Clone ()=>new(){ProfileId=ProfileId,Name=Name,CharacterId=CharacterId,DeviceIdentity=DeviceIdentity,
        Role=Role,DesiredInput=DesiredInput,Team=Team,RandomCharacter=RandomCharacter};
    /// <summary>
    /// The name must already be in sanitized form and non-empty. Teams here are only 0 or 1.
    /// </summary>
    public bool Valid ()=>!string.IsNullOrEmpty(ProfileId)&&ProfileId.Length<=64&&Name!=null&&Name==SanitizeName(Name)&&Name.Length>0&&
        Enum.IsDefined(typeof(LocalSeatRole),Role)&&Enum.IsDefined(typeof(LocalDesiredInput),DesiredInput)&&Team is >=0 and <=1&&
        !string.IsNullOrEmpty(CharacterId)&&CharacterId.Length <= 48 && (DeviceIdentity==null||DeviceIdentity.Length <= 512);
    /// <summary>
    /// Drops control, surrogate and angle-bracket characters, keeps the first 24 remaining, then
    /// trims, so the result can be shorter than 24. Sanitizing a sanitized name returns it
    /// unchanged, which Valid relies on.
    /// </summary>
    public static string SanitizeName (string source)=>source==null?"":new string(source.Where(c=>!char.IsControl(c)&&!char.IsSurrogate(c)&&c!='<'&&c!='>').Take(24).ToArray() ).Trim();
}
[Serializable] public sealed class LocalPartyPreset
{
    public LocalMatchSettings Settings=new();
    /// <summary>
    /// Default seats alternate teams 0,1,0,1 and get numbered default names 1–4.
    /// </summary>
    public LocalPartySeat[] Seats=Enumerable.Range(0,4).Select(i=>new LocalPartySeat{Name="Игрок "+(i+1),Team=i%2}).ToArray();
    public LocalPartyPreset Clone () => new () { Settings = Settings.Clone (), Seats = Seats.Select(s=>s.Clone()).ToArray () };
    /// <summary>
    /// Exactly four seats, each valid, with four distinct profile ids.
    /// </summary>
    public bool Valid ()=>Settings!=null&&Settings.Valid ()&&Seats!=null&&Seats.Length==4&&Seats.All(s=>s!=null&&s.Valid ())&&
        Seats.Select(s=>s.ProfileId).Distinct().Count()==4;
}
public sealed class LocalPartyPreferences
{
    public const string Key="local-party-preferences.v1.json"; private readonly IMvpSaveBackend backend; private string committed;
    public string Error{get;private set;} public bool CanWrite=>writable; private bool writable=true;
    public LocalPartyPreferences(IMvpSaveBackend backend){this.backend=backend??throw new ArgumentNullException(nameof(backend));}
    [Serializable] private sealed class File{public int schemaVersion=2;public string kind="local-party-preferences";public LocalPartyPreset Preset;}
    public LocalPartyPreset Load()
    {
        Error=null;
        try
        {
            // Empty storage returns a default preset and leaves writing enabled.
            committed=backend.Read(Key);if(string.IsNullOrEmpty(committed))return new();
            var file=JsonUtility.FromJson<File>(committed);
            // Schema 1 and 2 are both accepted on load; Save always writes 2, the File default.
            if(file==null||file.schemaVersion is <1 or >2||file.kind!="local-party-preferences"||file.Preset==null||!file.Preset.Valid ())throw new ArgumentException("Unsupported or damaged party preferences");
            return file.Preset.Clone();
        }catch(Exception error){writable=false;Error=error.Message;return new();}
    }
    public bool Save(LocalPartyPreset preset)
    {
        Error=null;if(!writable||preset==null||!preset.Valid ())return false;
        try{
            // Another client's write since the last Load or Save blocks this one rather than
            // overwriting it.
            if(backend.Read(Key)!=committed){Error="Party preferences changed in another client";return false;}
            string text=JsonUtility.ToJson(new File{Preset=preset.Clone()},true);backend.Write(Key,text);committed=text;
            return true;
        }catch(Exception error){Error=error.Message;return false;}
    }
    public static string GamepadIdentity(Gamepad pad)
    {
        if(pad==null)return null;var d=pad.description;
        // Null description fields become empty strings, so the identity always has five
        // '|'-separated fields; the serial, when present, tells identical pads apart.
        return string.Join("|",d.interfaceName??"",d.manufacturer??"",d.product??"",d.serial??"",pad.layout??"");
    }
    /// <summary>
    /// Only seats that want a gamepad can match. A null pad yields a null identity, so it matches a
    /// gamepad seat whose DeviceIdentity is null.
    /// </summary>
    public static bool Matches(LocalPartySeat seat,Gamepad pad)=>seat!=null&&seat.DesiredInput==LocalDesiredInput.Gamepad&&
        seat.DeviceIdentity==GamepadIdentity(pad);
}
}
