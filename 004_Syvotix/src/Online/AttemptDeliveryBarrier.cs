/*
 * Keeps the highest completed full level and allows dynamic delivery only for that exact nonzero
 * level, until Reset puts it back to zero.
 */
namespace Syvotix.Online {
    public sealed class AttemptDeliveryBarrier {
        public uint FullLevel { get; private set; }
        public void CompletedFull(uint level) { if (level > FullLevel) FullLevel = level; }
        public bool AllowsDynamic(uint level) { return level != 0 && FullLevel == level; }
        public void Reset() { FullLevel = 0; }
    }
}
