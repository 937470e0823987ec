using System;
using Syvotix.Contracts060;

namespace Syvotix.Save060
{
    /// <summary>
    /// Limits for decoding saves: Json bounds each parse, and Allocation bounds what all live decoded
    /// views hold together. A reservation past the total fails as body_limit_exceeded and is given
    /// back when the view that owns it is disposed.
    /// </summary>
    public sealed class SaveDecodeBudget060
    {
        public SaveDecodeBudget060(JsonLimits060 json, long maximumLiveBytes, long maximumLiveNodes)
        {
            Json = json ?? throw new ArgumentNullException("json");
            Allocation = new Ledger(maximumLiveBytes, maximumLiveNodes);
        }

        public JsonLimits060 Json { get; }
        public Ledger Allocation { get; }

        public sealed class Ledger
        {
            readonly long maximumBytes, maximumNodes;
            long bytes, nodes;
            readonly object gate = new object();

            internal Ledger(long maximumBytes, long maximumNodes) { this.maximumBytes = maximumBytes; this.maximumNodes = maximumNodes; }

            public IDisposable Reserve(long byteCount, int nodeCount, int depth)
            {
                if (byteCount < 0 || nodeCount < 0 || depth < 0) throw new ArgumentOutOfRangeException();
                lock (gate)
                {
                    if (bytes + byteCount > maximumBytes || nodes + nodeCount > maximumNodes) throw JsonValue060.Bad("body_limit_exceeded");
                    bytes += byteCount; nodes += nodeCount;
                }
                return new Reservation(this, byteCount, nodeCount);
            }

            sealed class Reservation : IDisposable
            {
                Ledger owner; readonly long byteCount; readonly int nodeCount;
                public Reservation(Ledger owner, long byteCount, int nodeCount) { this.owner = owner; this.byteCount = byteCount; this.nodeCount = nodeCount; }
                public void Dispose() { Ledger ledger = owner; owner = null; if (ledger == null) return; lock (ledger.gate) { ledger.bytes -= byteCount; ledger.nodes -= nodeCount; } }
            }
        }
    }

    /// <summary>What a native save part codec is handed while it prepares a part; the codecs carry no members of it yet.</summary>
    public sealed class SavePreparationContext060 { }
}

// 25 Save060 files name this namespace; the runtime they mean (Syvotix.Runtime.cs) is in Syvotix, already in scope.
namespace Syvotix.Runtime { }
