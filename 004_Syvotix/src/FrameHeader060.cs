/*
 * Builds and parses a 97-byte transport frame header followed by its payload. Decode and Encode
 * use the same layout: a kind byte, a little-endian version field that must be 3, a 32-byte hash,
 * two UUIDs, and little-endian counters ending with the payload length at offset 95. Both call
 * RequireValid, so a header that breaks the direction, context or size rules is neither encoded
 * nor decoded.
 */
using System; using Syvotix.Contracts060; namespace Syvotix { public sealed class FrameHeader060 { public const int Bytes=97; public FrameKind060 Kind; public byte[] ContractHash; public Guid RoomId; public Guid WorldId; public uint Generation; public uint LevelEpoch; public uint TotalBytes; public uint Offset; public ulong TransferId; public ushort PayloadBytes;
/// <summary>
/// Both helpers use little-endian order over n bytes: Write(b,87,4,0x01020304) stores 04 03 02 01.
/// Write keeps only the low n bytes of v.
/// </summary>
static ulong Read(byte[] b,int p,int n){ulong v=0;for(int i=0;i<n;i++)v|=(ulong)b[p+i]<<(8*i);return v;} static void Write(byte[] b,int p,int n,ulong v){for(int i=0;i<n;i++)b[p+i]=(byte)(v>>(8*i));}
/// <summary>
/// UUIDs are stored in big-endian field order. Reversing the first three groups converts to and
/// from Guid.ToByteArray's mixed-endian layout, so these two methods must stay mirror images.
/// </summary>
static Guid ReadUuid(byte[] b,int p){var tmp=new byte[16];Buffer.BlockCopy(b,p,tmp,0,16);Array.Reverse(tmp,0,4);Array.Reverse(tmp,4,2);Array.Reverse(tmp,6,2);return new Guid(tmp);} static void WriteUuid(byte[] b,int p,Guid id){var raw=id.ToByteArray();Array.Reverse(raw,0,4);Array.Reverse(raw,4,2);Array.Reverse(raw,6,2);Buffer.BlockCopy(raw,0,b,p,16);}
/// <summary>
/// Offset&gt;TotalBytes is checked before TotalBytes-Offset, so the unsigned subtraction cannot
/// wrap. For a Fast frame with TotalBytes 100000 and Offset 98304, 1696 bytes remain, so any
/// PayloadBytes above 1696 fails. Only Full and Fast frames may be split.
/// </summary>
public void RequireValid(TransportDirection060 direction){ProtocolEnums060.RequireDirection(Kind,direction);if(ContractHash==null||ContractHash.Length!=32||RoomId==Guid.Empty||WorldId==Guid.Empty||Generation==0||Generation>2147483646||LevelEpoch==0||TransferId==0)throw new FormatException("Invalid frame context");bool fragmented=Kind==FrameKind060.Full||Kind==FrameKind060.Fast;uint totalLimit=Kind==FrameKind060.Full?4194304u:Kind==FrameKind060.Fast?262144u:4096u;if(TotalBytes==0||TotalBytes>totalLimit||PayloadBytes==0||PayloadBytes>(fragmented?32768:4096)||Offset>TotalBytes||PayloadBytes>TotalBytes-Offset)throw new FormatException("Invalid frame bounds");if(!fragmented&&(Offset!=0||TotalBytes!=PayloadBytes))throw new FormatException("Fragmented control frame");}
/// <summary>
/// The 98-byte minimum requires at least one payload byte. The checked cast makes Generation values
/// above uint range throw OverflowException. The exact length check comes after RequireValid, and
/// the payload stays in packet from offset 97.
/// </summary>
public static FrameHeader060 Decode(byte[] packet,TransportDirection060 direction){if(packet==null||packet.Length<98||Read(packet,1,2)!=3)throw new FormatException("Invalid frame version or size");var h=new FrameHeader060{Kind=(FrameKind060)packet[0],ContractHash=new byte[32],RoomId=ReadUuid(packet,35),Generation=checked((uint)Read(packet,51,8)),LevelEpoch=(uint)Read(packet,59,4),WorldId=ReadUuid(packet,63),TransferId=Read(packet,79,8),TotalBytes=(uint)Read(packet,87,4),Offset=(uint)Read(packet,91,4),PayloadBytes=(ushort)Read(packet,95,2)};Buffer.BlockCopy(packet,3,h.ContractHash,0,32);h.RequireValid(direction);if(packet.Length!=Bytes+h.PayloadBytes)throw new FormatException("Frame length mismatch");return h;}
/// <summary>
/// The result is exactly 97+PayloadBytes bytes long, which is the length Decode requires.
/// </summary>
public byte[] Encode(byte[] payload,TransportDirection060 direction){RequireValid(direction);if(payload==null||payload.Length!=PayloadBytes)throw new FormatException("Payload length mismatch");var b=new byte[Bytes+PayloadBytes];b[0]=(byte)Kind;Write(b,1,2,3);Buffer.BlockCopy(ContractHash,0,b,3,32);WriteUuid(b,35,RoomId);Write(b,51,8,Generation);Write(b,59,4,LevelEpoch);WriteUuid(b,63,WorldId);Write(b,79,8,TransferId);Write(b,87,4,TotalBytes);Write(b,91,4,Offset);Write(b,95,2,PayloadBytes);Buffer.BlockCopy(payload,0,b,Bytes,payload.Length);return b;} } }
