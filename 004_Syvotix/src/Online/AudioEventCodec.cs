/*
 * Turns an audio batch into a fixed binary layout and back: a kind byte, a ushort version 2, a
 * 16-byte room, generation, level, a count byte, then 19-byte events. Encode validates before
 * writing. Decode checks the total size bounds, then kind and version, then the count against the
 * exact length, and runs Validate again on the rebuilt batch, so both directions keep the same
 * context and event rules.
 */
using System;
using System.IO;

namespace Syvotix.Online {
    public sealed class OnlineAudioBatch {
        public Guid Room; public uint Generation, Level;
        public OnlineAudioEvent[] Events;
    }
    public static class AudioEventCodec {
        /// <summary>
        /// HeaderBytes is 1+2+16+4+4+1 = 28 and EventBytes is 8+4+1+4+2 = 19, so MaxBytes is 28 +
        /// 32*19 = 636.
        /// </summary>
        public const byte Kind = 6; public const int MaxEvents = 32, HeaderBytes = 28, EventBytes = 19, MaxBytes = HeaderBytes + MaxEvents * EventBytes;
        public static byte[] Encode(OnlineAudioBatch batch){
            Validate(batch);
            using (MemoryStream m=new MemoryStream()) using(BinaryWriter w=new BinaryWriter(m)){
                w.Write(Kind);w.Write((ushort)2);w.Write(batch.Room.ToByteArray());w.Write(batch.Generation);w.Write(batch.Level);
                // The count fits in one byte because Validate has already limited it to 1..32
                // events.
                w.Write((byte)batch.Events.Length);
                foreach(OnlineAudioEvent e in batch.Events){w.Write(e.Id);w.Write(e.Tick);w.Write((byte)e.Kind);w.Write(e.Actor);w.Write(e.Sound);}
                return m.ToArray();
            }
        }
        public static OnlineAudioBatch Decode(byte[] data){
            if(data==null||data.Length<HeaderBytes||data.Length>MaxBytes)throw new InvalidDataException("Audio bounds");
            using(BinaryReader r=new BinaryReader(new MemoryStream(data,false))){
                if(r.ReadByte()!=Kind||r.ReadUInt16()!=2)throw new InvalidDataException("Audio protocol");
                OnlineAudioBatch b=new OnlineAudioBatch{Room=new Guid(r.ReadBytes(16)),Generation=r.ReadUInt32(),Level=r.ReadUInt32()};
                // The length must match the count exactly, with no trailing bytes; for example, c
                // = 3 requires 28 + 3*19 = 85 bytes.
                int c=r.ReadByte();if(c<1||c>MaxEvents||data.Length!=HeaderBytes+c*EventBytes)throw new InvalidDataException("Audio count");
                b.Events=new OnlineAudioEvent[c];for(int i=0;i<c;i++)b.Events[i]=new OnlineAudioEvent{Id=r.ReadUInt64(),Tick=r.ReadUInt32(),Kind=(OnlineAudioKind)r.ReadByte(),Actor=r.ReadUInt32(),Sound=r.ReadUInt16()};
                Validate(b);return b;
            }
        }
        static void Validate(OnlineAudioBatch b){
            if(b==null||b.Room==Guid.Empty||b.Generation==0||b.Level==0||b.Events==null||b.Events.Length<1||b.Events.Length>MaxEvents)throw new InvalidDataException("Audio context");
            // Each event needs a nonzero Id and a kind/sound pair that OnlineAudioBank.Valid
            // accepts.
            foreach(OnlineAudioEvent e in b.Events)if(e.Id==0||!OnlineAudioBank.Valid(e.Kind,e.Sound))throw new InvalidDataException("Audio event");
        }
    }
}
