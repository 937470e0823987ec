/*
 * Adapts one admitted dedicated-server peer to the room's input gate and publication sender, and
 * adds helpers that turn native world state, bindings and baselines into checked wire forms. The
 * I/O thread calls Receive, NextPacket and Sent. Receive sorts packets into an input queue and a
 * control queue. The simulation thread empties those queues through DrainOnSimulationThread.
 * Outbound traffic always starts with the welcome frame, then carries publication frames, or a
 * fatal protocol error once RejectCurrentPacket060 has run. NativeWorldProjection060 encodes
 * snapshots as strict JSON with packed cells, and OwnedGroupDigest060 hashes a connection's
 * bindings in a fixed binary layout.
 */
using System.Diagnostics;
using Syvotix.Contracts060;
using Syvotix.Online;
using Syvotix.World;
using UnityEngine;

namespace Syvotix.Online060
{
    /// <summary>Native-owned transport adapter for one admitted dedicated-server peer.</summary>
    public sealed class DedicatedPeerTransport060
    {
        /// <summary>
        /// Raised from DrainOnSimulationThread after a Recovery frame, and after an AppliedAck
        /// whose Applied flag is false; the reason then is "ApplyFailed".
        /// </summary>
        public event System.Action<RecoveryRequest060> RecoveryRequired;
        public event System.Action<AppliedAck060> Applied;
        /// <summary>
        /// Arguments are the local slot, the input sequence and a reason, either
        /// "ReplayOrTickWindow" or "RateLimited".
        /// </summary>
        public event System.Action<int, uint, string> InputRejected;
        /// <summary>
        /// Guards the flags, the fatal frame and the sender across the I/O thread and the
        /// simulation thread.
        /// </summary>
        readonly object sync=new object();
        /// <summary>
        /// Supplies every time passed to the sender, so the monotonicNow arguments of NextPacket
        /// and Sent do not reach it.
        /// </summary>
        readonly Stopwatch transferClock=Stopwatch.StartNew();
        readonly RoomInputGate gate;
        /// <summary>
        /// Exactly-70-byte packets go to inputs and all other frames go to controls; a full queue
        /// makes Receive throw body_limit_exceeded.
        /// </summary>
        readonly BoundedPacketQueue inputs=new BoundedPacketQueue(128,8192,70),controls=new BoundedPacketQueue(4,16384,4193);
        /// <summary>
        /// Indexed by local slot and only checked for slots below bindings.Length. They hold the
        /// last accepted intent sequence and client tick, and controlNext holds the earliest time
        /// the slot may issue another intent.
        /// </summary>
        readonly uint[] controlSequence=new uint[4],controlTick=new uint[4];
        readonly double[] controlNext=new double[4];
        readonly long nativeConnectionId;
        readonly Welcome060 welcome;
        readonly OwnedBinding060[] bindings;
        readonly PublicationSender060 sender;
        public readonly System.Func<long,OwnedIntent060,bool> RequiredNativeIntent;
        /// <summary>
        /// welcomeSent turns true only once Sent sees bytes equal to welcomePacket. fatalError,
        /// once set, replaces all further publication output.
        /// </summary>
        readonly byte[] welcomePacket;bool welcomeSent,closed;byte[] fatalError;bool fatalErrorSent;

        /// <summary>
        /// Admits one peer. It checks that the initial full transfer matches the welcome's required
        /// baseline and that the gate belongs to the same room, generation and level. It then binds
        /// each owned seat to this connection, queues the initial full publication and prebuilds
        /// the welcome frame.
        /// </summary>
        public DedicatedPeerTransport060(long connectionId,RoomInputGate inputGate,Welcome060 initialWelcome,PublicationTransfer060 initialFull,System.Func<long,OwnedIntent060,bool> nativeIntent)
        {
            if(connectionId<=0||inputGate==null||initialWelcome==null||initialFull==null||!initialFull.Descriptor.Same(initialWelcome.RequiredBaseline)||nativeIntent==null) throw new System.ArgumentException("Complete admitted native peer required");
            nativeConnectionId=connectionId;gate=inputGate;welcome=initialWelcome;bindings=welcome.OwnedBindings;RequiredNativeIntent=nativeIntent;
            if(gate.Room!=welcome.Context.RoomId||gate.Generation!=welcome.Context.Generation||gate.Level!=welcome.Context.LevelEpoch) throw new ContractException060("context_conflict");
            // Every owned seat is bound with this connection's epoch, the mapping epoch and its
            // wire index before any traffic flows.
            foreach(var b in bindings)gate.BindTransport060((ushort)b.GlobalSeat,connectionId,welcome.Context.ConnectionEpoch,welcome.MappingEpoch,b.WireIndex);
            sender=new PublicationSender060(welcome.Context,welcome.MappingEpoch);sender.Publish(initialFull);
            welcomePacket=FrameFactory060.Control(welcome.Context,FrameKind060.Welcome,initialFull.Descriptor.TransferId,welcome.Encode(),TransportDirection060.DedicatedToClient);
        }
        public ReceiverContext060 Context{get{return welcome.Context;}}
        /// <summary>
        /// False after Close, even if the client already acknowledged the initial full. Intents and
        /// inputs are refused until this is true.
        /// </summary>
        public bool InitialFullApplied{get{lock(sync)return !closed&&sender.InitialFullApplied;}}
        public double RemainingWriteSeconds{get{lock(sync)return sender.RemainingWriteSeconds(transferClock.Elapsed.TotalSeconds);}}

        /// <summary>Inbound boundary: classify by size before Main Thread work, while the connection is admitted.</summary>
        public void Receive(byte[] packet)
        {
            lock(sync){
                // Null packets and packets after Close throw rather than being dropped, so the
                // caller sees the failure.
                if(closed||packet==null) throw new ContractException060("context_conflict");
                // Once a fatal error is pending, inbound traffic is silently discarded.
                if(fatalError!=null) return;
                // Size alone marks raw input. Decode runs only to validate the bytes and throw on
                // malformed input, and the original packet is queued.
                if(packet.Length==70){
                    RawInput70Codec060.Decode(packet);
                    if(!inputs.TryEnqueue(packet)) throw new ContractException060("body_limit_exceeded");
                    return;
                }
                // Control frames are header-checked against this connection's context here, so
                // mismatched frames fail on the I/O thread before they are queued.
                var header=FrameHeader060.Decode(packet,TransportDirection060.ClientToDedicated);
                PublicationReceiver060.HeaderContext(header,Context);
                if(!controls.TryEnqueue(packet)) throw new ContractException060("body_limit_exceeded");
            }
        }
        public void Publish(PublicationTransfer060 publication){lock(sync){if(closed) throw new ContractException060("context_conflict");sender.Publish(publication);}}
        /// <summary>Install a newly captured native life for an owned slot, keeping its seat and wire index.</summary>
        public void UpdateOwnedLife060(int localSlot,string authoritativeActorId,uint actualNativeLife)
        {
            lock(sync){
                // A slot outside the bindings array is rejected as a context conflict.
                if(closed||localSlot<0||localSlot>=bindings.Length) throw new ContractException060("context_conflict");
                var old=bindings[localSlot];
                // The new life must be strictly newer than the stored one and must equal the life
                // the gate already reports for that seat. For example, old life 3 with gate life 4
                // accepts 4, but rejects 3 or 5.
                if(actualNativeLife<=old.Life||gate.Life((ushort)old.GlobalSeat)!=actualNativeLife) throw new ContractException060("context_conflict");
                bindings[localSlot]=new OwnedBinding060(localSlot,old.GlobalSeat,old.WireIndex,authoritativeActorId,actualNativeLife);
                // Clearing the slot's throttle state lets the new life's first intent pass with
                // any sequence above zero, whatever the old life had reached.
                controlSequence[localSlot]=0;controlTick[localSlot]=0;controlNext[localSlot]=0;
                // Pending publication output for the old life is cancelled, so the sender must be
                // brought to a new baseline afterwards.
                sender.CancelForRecovery();
            }
        }
        public bool FatalErrorSent {get{lock(sync)return fatalErrorSent;}}

        /// <summary>Bind a post-handshake protector rejection to the exact offered packet (the callback cannot name it).</summary>
        public void RejectCurrentPacket060(System.Exception failure)
        {
            lock(sync){
                if(closed||fatalError!=null) return;
                // Contract codes map one-to-one onto error codes. Any other code, and any
                // exception that is not a ContractException060, becomes InvalidMetadata.
                var code=(failure as ContractException060)?.Code switch{"invalid_request"=>ErrorCode060.InvalidRequest,"invalid_json"=>ErrorCode060.InvalidJson,"duplicate_member"=>ErrorCode060.DuplicateMember,"unknown_member"=>ErrorCode060.UnknownMember,"context_conflict"=>ErrorCode060.ContextConflict,"body_limit_exceeded"=>ErrorCode060.BodyLimitExceeded,"unsupported_encoding"=>ErrorCode060.UnsupportedEncoding,_=>ErrorCode060.InvalidMetadata};
                var error=ProtocolError060.Create(Context,code,Context.ConnectionEpoch,Context);
                // Built by concatenation: the severity is Fatal, the scope covers only the
                // rejected packet, the error is non-retryable, outcomeKnowledge is NoMutation, and
                // closeAfterSend asks the peer to close.
                var payload=ControlJson060.Bytes("{\"context\":"+ControlJson060.Context(Context)+",\"severity\":\"Fatal\",\"scope\":\"RejectedCurrentPacketOnly\",\"closeAfterSend\":true,\"error\":{\"code\":"+ControlJson060.Q(CommonError060.CodeName(error.Error.Code))+",\"retryable\":false,\"retryAfterSeconds\":null,\"operationId\":null,\"outcomeKnowledge\":\"NoMutation\"}}");
                // The frame is tagged with the transfer id of the welcome's required baseline, not
                // with the current publication.
                fatalError=FrameFactory060.Control(Context,FrameKind060.ProtocolError,welcome.RequiredBaseline.TransferId,payload,TransportDirection060.DedicatedToClient);
                // Queued work is thrown away so that nothing received before the rejection is
                // applied afterwards.
                inputs.Clear();controls.Clear();sender.CancelForRecovery();
            }
        }
        /// <summary>Native I/O thread only.</summary>
        public byte[] NextPacket(double monotonicNow)
        {
            lock(sync){
                if(closed) return null;
                // Until the welcome is confirmed, every call returns a fresh copy of the welcome.
                // After that, the fatal frame, if any, is returned again on each call in place of
                // the sender's output. Copies keep callers from altering the stored bytes.
                return welcomeSent?(fatalError!=null?(byte[])fatalError.Clone():sender.NextPacket(transferClock.Elapsed.TotalSeconds)):(byte[])welcomePacket.Clone();
            }
        }
        /// <summary>Call only after the actual protector/transport accepts exactly these bytes.</summary>
        public void Sent(byte[] actualPacket,double monotonicNow)
        {
            lock(sync){
                if(closed) throw new ContractException060("context_conflict");
                // The first confirmed send must be byte-identical to the welcome. Anything else
                // throws invalid_metadata and leaves welcomeSent false.
                if(!welcomeSent){if(!ExactHash060.EqualBytes(actualPacket,welcomePacket))throw new ContractException060("invalid_metadata");welcomeSent=true;return;}
                // A send that matches the fatal frame only records that the error went out and is
                // not passed to the sender.
                if(fatalError!=null&&ExactHash060.EqualBytes(actualPacket,fatalError)){fatalErrorSent=true;return;}
                // All other bytes go to the sender, which checks them against what it handed out.
                sender.Sent(actualPacket,transferClock.Elapsed.TotalSeconds);
            }
        }
        /// <summary>Main-thread native transition. Up to four controls go first, then up to 32 inputs.</summary>
        public void DrainOnSimulationThread(double monotonicNow,uint actualServerTick)
        {
            // Only this check takes the lock for the whole drain. Later steps lock just around
            // sender calls, so events and native callbacks run outside the lock.
            lock(sync){ if(closed||fatalError!=null) return; }
            for(int n=0;n<4&&controls.TryDequeue(out var packet);n++)
            {
                var header=FrameHeader060.Decode(packet,TransportDirection060.ClientToDedicated);var payload=PublicationSender060.Payload(packet);
                // An acknowledgement's edge receipts must name an existing slot and its current
                // life before the gate's edge window is advanced for that seat. Applied fires for
                // every acknowledgement, and a failed apply also requests recovery from the
                // sender's applied baseline.
                if(header.Kind==FrameKind060.AppliedAck){AppliedAck060 ack;lock(sync)ack=sender.Acknowledge(packet,transferClock.Elapsed.TotalSeconds);foreach(var edge in ack.EdgeReceipts){if(edge.LocalSlot>=bindings.Length||bindings[edge.LocalSlot].Life!=edge.Life) throw new ContractException060("context_conflict");gate.AcknowledgeEdgeWindow060((ushort)bindings[edge.LocalSlot].GlobalSeat,edge.ConnectionEpoch,edge.MappingEpoch,edge.Life,edge.Ordinal);} Applied?.Invoke(ack);if(!ack.Applied)RecoveryRequired?.Invoke(new RecoveryRequest060(Context,welcome.MappingEpoch,sender.AppliedBaseline,ack.WorldRevision,"ApplyFailed"));continue;}
                if(header.Kind==FrameKind060.Recovery){RecoveryRequest060 request;lock(sync)request=sender.Recover(packet);RecoveryRequired?.Invoke(request);continue;}
                // Intents arriving before the initial full is applied are a context conflict that
                // stops the drain with an exception.
                if(!InitialFullApplied) throw new ContractException060("context_conflict");
                var intent=OwnedIntent060.Read(payload,header.Kind,Context);int local=intent.Binding.LocalSlot;
                // The intent's binding must match the stored binding for its slot, carry this
                // connection's mapping epoch, and name the life the gate currently holds for that
                // seat.
                if(local>=bindings.Length||!intent.Binding.Same(bindings[local])||intent.MappingEpoch!=welcome.MappingEpoch||intent.Binding.Life!=gate.Life((ushort)intent.Binding.GlobalSeat)) throw new ContractException060("context_conflict");
                // Out-of-window intents are skipped without error. With server tick 1000, client
                // tick 995 gives delta 5 and passes, 1010 gives -10 and is dropped, and 870 gives
                // 130 and is dropped. Repeated or older sequences, and intents sooner than
                // controlNext, are dropped the same way.
                long delta=actualServerTick-(long)intent.ClientTick;if(delta<-6||delta>120||intent.Sequence<=controlSequence[local]||monotonicNow<controlNext[local]) continue;
                // Each slot may then act at most once every 0.1 seconds of the caller's monotonic
                // time.
                controlSequence[local]=intent.Sequence;controlTick[local]=intent.ClientTick;controlNext[local]=monotonicNow+.1;
                RequiredNativeIntent(nativeConnectionId,intent);
            }
            for(int n=0;n<32&&inputs.TryDequeue(out var inputPacket);n++)
            {
                if(!InitialFullApplied) throw new ContractException060("context_conflict");
                // An input is matched to a slot by comparing its seat with each binding's wire
                // index. Unknown seats throw.
                var input=OnlineInputCodec.Decode(inputPacket);int local=-1;foreach(var b in bindings)if(b.WireIndex==input.Seat){local=b.LocalSlot;break;}
                if(local<0) throw new ContractException060("context_conflict");
                // A false result from the gate only reports a rejection. Rate limiting is reported
                // under its own reason, and any other exception ends the drain.
                try{if(!gate.Accept(nativeConnectionId,input,actualServerTick,monotonicNow))InputRejected?.Invoke(local,input.Sequence,"ReplayOrTickWindow");}
                catch(ContractException060 invalid)when(invalid.Code=="rate_limited")
                {
                    // Count the refusal locally; do not disconnect.
                    InputRejected?.Invoke(local,input.Sequence,"RateLimited");
                }
            }
        }
        /// <summary>
        /// After Close, NextPacket returns null, so even a pending fatal frame is no longer
        /// offered.
        /// </summary>
        public void Close(){lock(sync){closed=true;inputs.Clear();controls.Clear();sender.CancelForRecovery();}}
    }

    /// <summary>Canonical JSON projection of the native world snapshot.</summary>
    public static class NativeWorldProjection060
    {
        static string Q(string value){return Syvotix.Client060.JsonWrite060.Quote(value);}
        static string I(int value){return value.ToString(System.Globalization.CultureInfo.InvariantCulture);}
        // Only finite floating values are encoded.
        static string F(float value){ContractDomains060.FiniteSingle(value,float.MinValue,float.MaxValue);return value.ToString("R",System.Globalization.CultureInfo.InvariantCulture);}
        static string B(bool value){return value?"true":"false";}
        static string Point(Vector2 p){return "{\"x\":"+F(p.x)+",\"y\":"+F(p.y)+"}";}
        static string Tint(Color c){return "{\"r\":"+F(c.r)+",\"g\":"+F(c.g)+",\"b\":"+F(c.b)+",\"a\":"+F(c.a)+"}";}
        /// <summary>Missing arrays are rejected, never replaced by empty ones.</summary>
        static string Array<T>(T[] values,System.Func<T,string> encode)
        {
            if(values==null) throw new ContractException060("invalid_metadata");
            var text=new System.Text.StringBuilder("[");
            for(int n=0;n<values.Length;n++){if(n!=0)text.Append(',');text.Append(encode(values[n]));}
            return text.Append(']').ToString();
        }
        /// <summary>
        /// Always writes IEEE single precision in little-endian order, flipping the bytes on
        /// big-endian hosts.
        /// </summary>
        static void Float(byte[] bytes,int at,float value){ContractDomains060.FiniteSingle(value,float.MinValue,float.MaxValue);var v=System.BitConverter.GetBytes(value);if(!System.BitConverter.IsLittleEndian)System.Array.Reverse(v);System.Buffer.BlockCopy(v,0,bytes,at,4);}
        /// <summary>Encode a world snapshot as schema-validated JSON with 26-byte packed cells.</summary>
        public static byte[] Encode(WorldSnapshot world)
        {
            // Both the dimension caps and the 98,304-cell cap apply. For example, 1024×96 = 98,304
            // cells passes, while 1024×97 is rejected even though both sides are in range.
            if(world==null||world.width<1||world.height<1||world.width>1024||world.height>512||world.cells==null||world.cells.Length!=(long)world.width*world.height||world.cells.Length>98304) throw new ContractException060("invalid_metadata");
            // At 26 bytes per cell, the largest world packs to 2,555,904 bytes. Its Base64 text is
            // 3,407,872 characters.
            byte[] raw=new byte[checked(world.cells.Length*26)];
            for(int n=0;n<world.cells.Length;n++){
                var c=world.cells[n]; if(!BlockMaterials.IsKnown(c.material)) throw new ContractException060("invalid_metadata");
                // Cell n starts at byte n×26, so cell 3 starts at 78. Byte 0 holds the material,
                // and byte 1 sets bit 0 for requiresSupport and bit 1 for hasAuthoredTint.
                int at=n*26; raw[at]=checked((byte)c.material); raw[at+1]=(byte)((c.requiresSupport?1:0)|(c.hasAuthoredTint?2:0));
                ContractDomains060.FiniteSingle(c.health,0,100000);ContractDomains060.FiniteSingle(c.authoredMaxHealth,0,100000);
                ContractDomains060.FiniteSingle(c.authoredTint.r,-16,16);ContractDomains060.FiniteSingle(c.authoredTint.g,-16,16);ContractDomains060.FiniteSingle(c.authoredTint.b,-16,16);ContractDomains060.FiniteSingle(c.authoredTint.a,0,1);
                // Health, max health and the r, g, b and a tint values follow at offsets 2 to 22,
                // four bytes each. Each was range-checked on the lines above before Float checks
                // finiteness again.
                Float(raw,at+2,c.health);Float(raw,at+6,c.authoredMaxHealth);Float(raw,at+10,c.authoredTint.r);Float(raw,at+14,c.authoredTint.g);Float(raw,at+18,c.authoredTint.b);Float(raw,at+22,c.authoredTint.a);
            }
            string foundations=Array(world.foundations,I);
            string collapses=Array(world.pendingCollapses,c=>"{\"seeds\":"+Array(c.seeds,I)+",\"remaining\":"+F(c.remaining)+",\"impulse\":"+F(c.impulse)+",\"center\":"+Point(c.center)+"}");
            string debris=Array(world.debris,Debris);
            string barrels=Array(world.barrels,Barrel);
            string liquid=Liquid(world.liquid);
            // Members are written in this fixed order, with packedCells as a Base64 string and
            // cellPacking naming the layout.
            string text="{\"width\":"+I(world.width)+",\"height\":"+I(world.height)+",\"nextEntityId\":"+I(world.nextEntityId)+",\"foundations\":"+foundations+",\"pendingCollapses\":"+collapses+",\"debris\":"+debris+",\"barrels\":"+barrels+",\"liquid\":"+liquid+",\"cellPacking\":\"Native26\",\"packedCells\":"+Q(System.Convert.ToBase64String(raw))+"}";
            // The encoder throws on invalid UTF-16. The finished bytes are then parsed strictly
            // under size and depth limits and checked against the frozen packedWorld schema, so a
            // malformed projection throws instead of being returned.
            byte[] bytes=new System.Text.UTF8Encoding(false,true).GetBytes(text);Syvotix.Client060.FrozenSchema060.Validate(StrictJson060.Parse(bytes,new JsonLimits060(4194304,24,1048576,3407872,98304,32)),"release060-transport-whole-addressed-root6--transport.schema.proposal.json#/$defs/packedWorld");
            return bytes;
        }
        static string Debris(DebrisState d)
        {
            // Unlike the other arrays here, a null or empty tints array is written as JSON null. A
            // null offsets or materials array still throws.
            return "{\"id\":"+I(d.id)+",\"aggregate\":"+B(d.aggregate)+",\"position\":"+Point(d.position)+",\"velocity\":"+Point(d.velocity)+",\"rotation\":"+F(d.rotation)+",\"angularVelocity\":"+F(d.angularVelocity)+",\"health\":"+F(d.health)+",\"offsets\":"+Array(d.offsets,Point)+",\"materials\":"+Array(d.materials,m=>I((int)m))+",\"tints\":"+(d.tints==null||d.tints.Length==0?"null":Array(d.tints,Tint))+"}";
        }
        static string Barrel(BarrelState b)
        {
            return "{\"id\":"+I(b.id)+",\"position\":"+Point(b.position)+",\"velocity\":"+Point(b.velocity)+",\"rotation\":"+F(b.rotation)+",\"angularVelocity\":"+F(b.angularVelocity)+",\"health\":"+F(b.health)+",\"radius\":"+F(b.radius)+",\"actorRadius\":"+F(b.actorRadius)+",\"damage\":"+F(b.damage)+",\"impulse\":"+F(b.impulse)+",\"fuse\":"+F(b.fuse)+",\"remainingFuse\":"+F(b.remainingFuse)+",\"armed\":"+B(b.armed)+"}";
        }

        /// <summary>Encode a read-only observation of the live world, rejecting it if the native context changed meanwhile.</summary>
        public static byte[] CaptureReadonly(BlockWorld world,System.Func<bool> currentNativeContext)
        {
            // The Unity object check rejects a destroyed world as well as null. The observation
            // itself is given the context callback.
            if(!world||currentNativeContext==null||!world.TryObserveReadonlyWorld060(currentNativeContext,out var captured))throw new ContractException060("context_conflict");
            // The captured snapshot is copied before encoding.
            byte[] first=Encode(captured.CopyForEncoding());
            // The native context must still hold after encoding.
            if(!currentNativeContext())throw new ContractException060("context_conflict");
            // The bytes returned were encoded from a snapshot taken while the context held, and
            // the context is checked again after encoding.
            return first;
        }
        /// <summary>Null means the actual native projection is absent. Never substitute an empty bank or pad values.</summary>
        public static string Liquid(LiquidSnapshot l)
        {
            // A missing liquid projection is written as an explicit Absent marker, never as an
            // empty Present value.
            if(l==null)return "{\"presence\":\"Absent\"}";
            if(l.Budget==null)throw new ContractException060("invalid_metadata");
            var b=l.Budget;
            // The three unit totals are written as quoted invariant-culture decimal strings, while
            // the other numbers stay JSON numbers. Every source is tagged as Water.
            return "{\"presence\":\"Present\",\"value\":{\"width\":"+I(l.Width)+",\"height\":"+I(l.Height)+",\"cursor\":"+I(l.Cursor)+",\"step\":"+I(l.Step)+",\"initialUnits\":"+Q(l.InitialUnits.ToString(System.Globalization.CultureInfo.InvariantCulture))+",\"injectedUnits\":"+Q(l.InjectedUnits.ToString(System.Globalization.CultureInfo.InvariantCulture))+",\"drainedUnits\":"+Q(l.DrainedUnits.ToString(System.Globalization.CultureInfo.InvariantCulture))+",\"budget\":{\"maxTotalUnits\":"+I(b.MaxTotalUnits)+",\"maxActiveCells\":"+I(b.MaxActiveCells)+",\"maxReservoirs\":"+I(b.MaxReservoirs)+",\"maxSources\":"+I(b.MaxSources)+",\"maxDrains\":"+I(b.MaxDrains)+",\"maxWorkPerStep\":"+I(b.MaxWorkPerStep)+"},\"cells\":"+Array(l.Cells,c=>"{\"index\":"+I(c.Index)+",\"units\":"+I(c.Units)+",\"flowX\":"+I(c.FlowX)+",\"flowY\":"+I(c.FlowY)+"}")+",\"sources\":"+Array(l.Sources,s=>"{\"id\":"+Q(s.Id)+",\"x\":"+I(s.X)+",\"y\":"+I(s.Y)+",\"unitsPerStep\":"+I(s.UnitsPerStep)+",\"reserveUnits\":"+I(s.ReserveUnits)+",\"liquid\":\"Water\"}")+",\"drains\":"+Array(l.Drains,d=>"{\"id\":"+Q(d.Id)+",\"x\":"+I(d.X)+",\"y\":"+I(d.Y)+",\"unitsPerStep\":"+I(d.UnitsPerStep)+"}")+"}}";
        }
    }

    /// <summary>Unity-free digest of a connection's owned bindings.</summary>
    public static class OwnedGroupDigest060
    {
        /// <summary>
        /// Rearranges Guid.ToByteArray, whose first three fields are little-endian, into the
        /// big-endian UUID byte order of RFC 4122 by reversing the first 4, next 2 and next 2
        /// bytes.
        /// </summary>
        static byte[] NetworkUuid(System.Guid id)
        {
            if(id==System.Guid.Empty) throw new ContractException060("invalid_metadata");
            byte[] b=id.ToByteArray();System.Array.Reverse(b,0,4);System.Array.Reverse(b,4,2);System.Array.Reverse(b,6,2);return b;
        }
        public static string Compute(ReceiverContext060 context,ulong mappingEpoch,OwnedBinding060[] localSortedBindings)
        {
            // One to four bindings are allowed, and a zero mapping epoch is rejected.
            if(context==null||mappingEpoch==0||localSortedBindings==null||localSortedBindings.Length<1||localSortedBindings.Length>4) throw new ContractException060("invalid_metadata");
            using(var m=new System.IO.MemoryStream()){using(var w=new System.IO.BinaryWriter(m)){
                w.Write(System.Text.Encoding.ASCII.GetBytes("SYVOTIX-OWNED-GROUP"));w.Write((byte)0);
                // ContractSha256 is read as 64 hex characters into 32 raw bytes. A shorter or
                // non-hex string throws.
                byte[] h=new byte[32];for(int n=0;n<32;n++)h[n]=byte.Parse(context.ContractSha256.Substring(n*2,2),System.Globalization.NumberStyles.HexNumber,System.Globalization.CultureInfo.InvariantCulture);w.Write(h);
                // BinaryWriter writes these integers little-endian, after the ASCII label and its
                // zero terminator.
                w.Write(NetworkUuid(context.RoomId));w.Write((ulong)ContractDomains060.RoomGeneration(context.Generation));w.Write(context.LevelEpoch);w.Write(NetworkUuid(context.WorldInstanceId));w.Write(mappingEpoch);w.Write((byte)localSortedBindings.Length);
                var sides=new System.Collections.Generic.HashSet<int>();var indices=new System.Collections.Generic.HashSet<ushort>();var actors=new System.Collections.Generic.HashSet<string>(System.StringComparer.Ordinal);
                // Bindings must be in slot order with LocalSlot equal to their position, and their
                // seats, wire indices and actor ids must all be distinct. Each actor id is
                // length-prefixed with a ushort.
                for(int slot=0;slot<localSortedBindings.Length;slot++){var b=localSortedBindings[slot];if(b==null||b.LocalSlot!=slot||!sides.Add(b.GlobalSeat)||!indices.Add(b.WireIndex)||!actors.Add(b.ActorId))throw new ContractException060("invalid_metadata");w.Write((byte)b.LocalSlot);w.Write((ushort)b.GlobalSeat);w.Write(b.WireIndex);w.Write(b.Life);byte[] actor=System.Text.Encoding.ASCII.GetBytes(ContractDomains060.ActorId(b.ActorId));w.Write((ushort)actor.Length);w.Write(actor);}
                // The digest is SHA-256 over the whole buffer, so changing any field, or the order
                // of bindings, changes it.
                return ExactHash060.Sha256(m.ToArray());
            }}
        }
    }

    /// <summary>Identity view for an initial-full baseline frame.</summary>
    public sealed class BaselineIdentity060
    {
        public readonly ulong TransferId,FullSequence,WorldBaseRevision;
        /// <summary>
        /// All three parts must be nonzero. Same compares all three parts.
        /// </summary>
        public BaselineIdentity060(ulong transfer,ulong sequence,ulong revision){if(transfer==0||sequence==0||revision==0)throw new ContractException060("invalid_metadata");TransferId=transfer;FullSequence=sequence;WorldBaseRevision=revision;}
        public bool Same(BaselineIdentity060 b){return b!=null&&TransferId==b.TransferId&&FullSequence==b.FullSequence&&WorldBaseRevision==b.WorldBaseRevision;}
        /// <summary>
        /// Each member is read as a decimal unsigned 64-bit value in the range 1 to ulong.MaxValue,
        /// and Complete is called on the reader once the three values are read.
        /// </summary>
        public static BaselineIdentity060 Read(JsonValue060 value){var r=new JsonObjectReader060(value);var result=new BaselineIdentity060(r.Required("transferId").AsUInt64Decimal(1,ulong.MaxValue),r.Required("fullSequence").AsUInt64Decimal(1,ulong.MaxValue),r.Required("worldBaseRevision").AsUInt64Decimal(1,ulong.MaxValue));r.Complete();return result;}
    }

    /// <summary>Record of an accepted input body and its replay attempts.</summary>
    public sealed class InputReplayRecord060
    {
        public readonly byte[] Body;
        public readonly double FirstAcceptedAt;
        public int Attempts=1;
        /// <summary>
        /// The body is copied, so later changes to the caller's array do not alter the record.
        /// Attempts starts at 1 for the first acceptance.
        /// </summary>
        public InputReplayRecord060(byte[] body,double firstAcceptedAt){Body=(byte[])body.Clone();FirstAcceptedAt=firstAcceptedAt;}
    }
}
