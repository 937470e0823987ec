/*
 * Maps ushort sound ids between the wire and local bank/key pairs using fixed in-memory tables.
 * The ranges are 0 for none, 1–11 general, 100–125 hero primary, 200–225 hero super and 300–318
 * equipment. TryHero and TryEquipment map the other way, and Valid checks that an id suits an
 * audio kind. ConstructionCommandCodec reads and writes a fixed 42-byte construction command.
 */
using System;
using System.IO;

namespace Syvotix.Online {
/// <summary>Closed remote-source vocabulary; never loads or names asset files from wire data.</summary>
public static class OnlineAudioBank
{
    /// <summary>
    /// The array index is the sound id. Slot 0 is unused because id 0 returns earlier as no sound.
    /// </summary>
    static readonly string[] general={null,"shoot","hit","death","explosion","rescue","enemy_shoot","primary","shotgun","duck","air_burst","melee"};
    /// <summary>
    /// Entry i is id 300+i. Reordering or inserting entries changes what existing ids mean.
    /// </summary>
    static readonly string[] equipment={"MachineGun","HornShotgun","Plasma","EarthShell","FirePipe","IceVolley","Rocket","Impulse","Fists","Drill","EnergyBlade","MicroRocket","BlockBomb","ground_slam","drill_contact","boarded","exited","hull_hit","repair_committed"};
    /// <summary>
    /// For example, 105 gives HeroPrimary "H06", 203 gives HeroSuper "H04" and 302 gives Equipment
    /// "Plasma". Ids outside every range return false.
    /// </summary>
    public static bool TryLocal(ushort sound,out OnlineLocalBank bank,out string key){bank=OnlineLocalBank.None;key=null;if(sound==0)return true;if(sound>=1&&sound<general.Length){bank=OnlineLocalBank.General;key=general[sound];return true;}if(sound>=100&&sound<=125){bank=OnlineLocalBank.HeroPrimary;key="H"+(sound-99).ToString("D2");return true;}if(sound>=200&&sound<=225){bank=OnlineLocalBank.HeroSuper;key="H"+(sound-199).ToString("D2");return true;}if(sound>=300&&sound<300+equipment.Length){bank=OnlineLocalBank.Equipment;key=equipment[sound-300];return true;}return false;}
    /// <summary>
    /// Inverse of the hero ranges: "H06" with super set gives 205.
    /// </summary>
    public static bool TryHero(string id,bool super,out ushort sound){sound=0;if(id==null||id.Length!=3||id[0]!='H'||!int.TryParse(id.Substring(1),out int n)||n<1||n>26||id!="H"+n.ToString("D2"))return false;sound=(ushort)((super?200:100)+n-1);return true;}
    /// <summary>
    /// Exact, case-sensitive match by position in the equipment table.
    /// </summary>
    public static bool TryEquipment(string action,out ushort sound){sound=0;for(int i=0;i<equipment.Length;i++)if(action==equipment[i]){sound=(ushort)(300+i);return true;}return false;}
    /// <summary>
    /// Shot accepts hero primary ids, 1, or 6 to 10. Extraction and Shield accept only 0, and an
    /// unknown kind is always false. For example, Shot with id 200 fails.
    /// </summary>
    public static bool Valid(OnlineAudioKind kind,ushort sound){return TryLocal(sound,out var bank,out _)&&(kind==OnlineAudioKind.Shot?(bank==OnlineLocalBank.HeroPrimary||sound==1||sound>=6&&sound<=10):kind==OnlineAudioKind.Hit?sound==2:kind==OnlineAudioKind.Death?sound==3:kind==OnlineAudioKind.Explosion?sound==4:kind==OnlineAudioKind.Rescue?sound==5:kind==OnlineAudioKind.Extraction||kind==OnlineAudioKind.Shield?sound==0:kind==OnlineAudioKind.Ability?bank==OnlineLocalBank.HeroSuper:kind==OnlineAudioKind.Equipment?bank==OnlineLocalBank.Equipment:kind==OnlineAudioKind.Melee?sound==11:false);}
}

public static class ConstructionCommandCodec
{
    /// <summary>
    /// The 42 bytes are kind (1) + version (2) + room GUID (16) + five uint32 fields (20) + seat
    /// (2) + material (1).
    /// </summary>
    public const byte Kind=7;public const int Bytes=42;
    /// <summary>
    /// Validates first, so an invalid command throws before anything is written. BinaryWriter
    /// writes little-endian.
    /// </summary>
    public static byte[] Encode(ConstructionCommand command){Validate(command);using(var ms=new MemoryStream(Bytes))using(var w=new BinaryWriter(ms)){w.Write(Kind);w.Write((ushort)2);w.Write(command.Room.ToByteArray());w.Write(command.Generation);w.Write(command.Level);w.Write(command.Life);w.Write(command.Sequence);w.Write(command.Tick);w.Write(command.Seat);w.Write(command.MaterialIndex);return ms.ToArray();}}
    /// <summary>
    /// Checks length, then kind and version 2, then runs Validate again so decoded out-of-range
    /// values also throw.
    /// </summary>
    public static ConstructionCommand Decode(byte[] data){if(data==null||data.Length!=Bytes)throw new InvalidDataException("Construction intent length");using(var r=new BinaryReader(new MemoryStream(data,false))){if(r.ReadByte()!=Kind||r.ReadUInt16()!=2)throw new InvalidDataException("Construction intent protocol");var cmd=new ConstructionCommand{Room=new Guid(r.ReadBytes(16)),Generation=r.ReadUInt32(),Level=r.ReadUInt32(),Life=r.ReadUInt32(),Sequence=r.ReadUInt32(),Tick=r.ReadUInt32(),Seat=r.ReadUInt16(),MaterialIndex=r.ReadByte()};Validate(cmd);return cmd;}}
    /// <summary>
    /// Requires a non-empty room, non-zero generation, level, life and sequence, seat 0–3 and
    /// material 0–2. Tick may be zero.
    /// </summary>
    public static void Validate(ConstructionCommand command){ if(command.Room==Guid.Empty||command.Generation==0||command.Level==0||command.Life==0||command.Sequence==0||command.Seat>3||command.MaterialIndex>2) throw new InvalidDataException("Construction intent values"); }
}
}
