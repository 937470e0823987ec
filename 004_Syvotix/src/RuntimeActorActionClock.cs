using System.Collections.Generic;

namespace Syvotix
{
    /// <summary>
    /// An actor's action time under slows. Each source holds one factor until it expires; the
    /// strongest active slow wins. Step turns real seconds into action seconds and remembers how
    /// much the slow took away.
    /// </summary>
    public sealed class RuntimeActorActionClock
    {
        readonly Dictionary<int, (float Factor, float Until)> effects = new Dictionary<int, (float, float)>();
        float now;

        public float Factor
        {
            get
            {
                float factor = 1f;
                foreach (var effect in effects.Values) if (effect.Until > now && effect.Factor < factor) factor = effect.Factor;
                return factor;
            }
        }
        /// <summary>Action seconds passed since the clock was made or cleared; animations run on it.</summary>
        public float AnimationTime { get; private set; }
        /// <summary>Real seconds that the last Step did not turn into action time.</summary>
        public float LostTime { get; private set; }

        /// <summary>
        /// A factor is clamped to [0, 1]; a later call from the same source replaces its earlier one.
        /// </summary>
        public void Set(int source, float factor, float seconds, float time)
        {
            if (!float.IsFinite(factor) || !float.IsFinite(seconds) || seconds <= 0f || !float.IsFinite(time)) return;
            now = time;
            effects[source] = (factor < 0f ? 0f : factor > 1f ? 1f : factor, time + seconds);
        }

        /// <summary>
        /// Returns the action seconds of this step. A frozen step yields none and its whole length
        /// counts as lost.
        /// </summary>
        public float Step(float time, float rawSeconds, bool frozen = false)
        {
            now = time;
            if (effects.Count > 0)
            {
                var expired = new List<int>();
                foreach (var pair in effects) if (pair.Value.Until <= time) expired.Add(pair.Key);
                foreach (int key in expired) effects.Remove(key);
            }
            if (!float.IsFinite(rawSeconds) || rawSeconds <= 0f) { LostTime = 0f; return 0f; }
            float scaled = frozen ? 0f : rawSeconds * Factor;
            LostTime = rawSeconds - scaled;
            AnimationTime += scaled;
            return scaled;
        }

        public void Clear() { effects.Clear(); AnimationTime = 0f; LostTime = 0f; }
    }
}
