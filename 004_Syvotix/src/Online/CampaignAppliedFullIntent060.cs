/*
 * Holds the applied-full intent and codes it as exactly 76 bytes: kind 8, schema 1, room,
 * generation, level epoch, roster epoch, full sequence, 32 raw hash bytes and 6 ASCII level-id
 * bytes. Encode and Decode both run Validate, so a packet is rejected in either direction if any
 * counter is zero, the room is empty, or the level id or hash fails its contract check.
 */
using System;
using System.IO;
using System.Text;

namespace Syvotix.Online {
    public sealed class CampaignAppliedFullIntent060 {
        public Guid Room;
        public uint Generation, LevelEpoch, FullSequence;
        public ulong RosterEpoch;
        public string LevelId, FullSha256;
    }
    public static class CampaignAppliedFullCodec060 {
        public const byte Kind=8,Schema=1;
        /// <summary>
        /// 76 = 1+1+16+4+4+8+4+32+6.
        /// </summary>
        public const int Bytes=76;
        static void Validate(CampaignAppliedFullIntent060 intent){
            if(intent==null||intent.Room==Guid.Empty||intent.Generation==0||intent.LevelEpoch==0||intent.RosterEpoch==0||intent.FullSequence==0||!Syvotix.Online.Client.OnlineClientContract.IsLevel(intent.LevelId)||!RuntimeReadyProbeContract060.Hash(intent.FullSha256))throw new InvalidDataException("Applied FULL intent context");
        }
        public static byte[] Encode(CampaignAppliedFullIntent060 intent){
            Validate(intent);using(MemoryStream m=new MemoryStream(Bytes))using(BinaryWriter w=new BinaryWriter(m,Encoding.UTF8,true)){
                w.Write(Kind);w.Write(Schema);w.Write(intent.Room.ToByteArray());w.Write(intent.Generation);w.Write(intent.LevelEpoch);w.Write(intent.RosterEpoch);w.Write(intent.FullSequence);
                // Converts each two-character pair of the hex hash into one byte, giving 32 raw
                // bytes.
                for(int i=0;i<32;i++)w.Write(Convert.ToByte(intent.FullSha256.Substring(i*2,2),16));
                // The level id is written without a length prefix; Decode reads back exactly six
                // bytes and rejects any packet that is not 76 bytes long.
                w.Write(Encoding.ASCII.GetBytes(intent.LevelId));return m.ToArray();
            }
        }
        public static CampaignAppliedFullIntent060 Decode(byte[] packet){
            if(packet==null||packet.Length!=Bytes)throw new InvalidDataException("Applied FULL intent size");
            using(BinaryReader r=new BinaryReader(new MemoryStream(packet,false),Encoding.UTF8)){
                if(r.ReadByte()!=Kind||r.ReadByte()!=Schema)throw new InvalidDataException("Applied FULL intent kind/schema");
                // Field order must mirror Encode; the hash bytes go back to lowercase hex without
                // dashes, and exactly six bytes are read as the level id.
                CampaignAppliedFullIntent060 i=new CampaignAppliedFullIntent060{Room=new Guid(r.ReadBytes(16)),Generation=r.ReadUInt32(),LevelEpoch=r.ReadUInt32(),RosterEpoch=r.ReadUInt64(),FullSequence=r.ReadUInt32(),FullSha256=BitConverter.ToString(r.ReadBytes(32)).Replace("-","").ToLowerInvariant(),LevelId=Encoding.ASCII.GetString(r.ReadBytes(6))};
                Validate(i);return i;
            }
        }
    }
}
