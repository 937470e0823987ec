using System;
using static Syvotix.NativePrivate060.NativeJson060;

namespace Syvotix.NativePrivate060
{
    /// <summary>
    /// The economy command a collection was originally submitted as: the operation, the wallet
    /// revision it expected and the collect action. Equality follows the other records.
    /// </summary>
    internal sealed class EconomyCommand { public Guid OperationId { get; } public long ExpectedWalletRevision { get; } public CampaignCollect Collect { get; } public EconomyCommand(Guid OperationId, long ExpectedWalletRevision, CampaignCollect Collect) { this.OperationId = OperationId; this.ExpectedWalletRevision = ExpectedWalletRevision; this.Collect = Collect; }
        public override bool Equals(object other) { var value = other as EconomyCommand; return (object)value != null && Equal(this, value); } public override int GetHashCode() { return 0; } public static bool operator ==(EconomyCommand a, EconomyCommand b) { return ReferenceEquals(a, b) || (object)a != null && (object)b != null && a.Equals(b); } public static bool operator !=(EconomyCommand a, EconomyCommand b) { return !(a == b); }
    }

    /// <summary>The command tuple is its canonical record bytes, as every other digest in PrivateCodec is.</summary>
    internal static class EconomyPolicy
    {
        public static byte[] TupleBytes(EconomyCommand command) { if ((object)command == null) throw new ArgumentNullException("command"); return Write(command); }
    }
}
