/*
 * Turns authoritative position fragments into a smoothed presentation position that trails the
 * newest data slightly. AuthoritativePositionStamp060 fixes a fragment's remote time and arrival
 * once, so later consumers of the same arrays and epoch get the same stamp flagged as repeated.
 * OnlinePositionHistory060 buffers samples per epoch through Add. Sample then advances a playback
 * clock that trails the newest sample and interpolates between the two samples around it. An epoch
 * change, a jump beyond the teleport distance or a gap longer than the history window clears the
 * buffer and snaps to the new sample.
 */
using System;
using System.Collections.Generic;

namespace Syvotix.Online.Client
{
    public struct Position060
    {
        public double X, Y, Z;
        public Position060(double x, double y, double z = 0) { X = x; Y = y; Z = z; }
        /// <summary>
        /// t is not clamped here. Sample only passes values strictly between 0 and 1, and t = 0.5
        /// gives the midpoint.
        /// </summary>
        public static Position060 Lerp(Position060 a, Position060 b, double t)
        {
            return new Position060(a.X + (b.X - a.X) * t, a.Y + (b.Y - a.Y) * t, a.Z + (b.Z - a.Z) * t);
        }
    }
    // Causal identity copied by the owner before passing presentation state to the mediator.
    public struct PositionEpoch060
    {
        public string Room;
        public uint Generation;
        public uint Level;
        public uint Life;
        public bool Alive;
        /// <summary>
        /// A null room becomes an empty string, so Same treats a null room and an empty room as
        /// equal.
        /// </summary>
        public PositionEpoch060(string room, uint generation, uint level, uint life, bool alive)
        { Room = room ?? ""; Generation = generation; Level = level; Life = life; Alive = alive; }
        public bool Same(PositionEpoch060 b) { return Room == b.Room && Generation == b.Generation && Level == b.Level && Life == b.Life && Alive == b.Alive; }
    }
    // One network fragment may drive body and visual mediators.  The first observation fixes its
    // remote time and transport arrival; a later consumer of the same arrays and epoch marks it
    // repeated instead of consuming another network sample.
    public sealed class AuthoritativePositionStamp060
    {
        /// <summary>
        /// Compared by reference, so only the very same array objects count as the same fragment.
        /// </summary>
        object actors, visuals;
        PositionEpoch060 epoch;
        bool initialized;
        double remote, arrival;
        public PositionSourceStamp060 Observe(object actorArray, object visualArray,
            PositionEpoch060 context, double remoteTime, double observedArrival)
        {
            // When repeated, the returned stamp carries the first call's times and ignores this
            // call's remoteTime and observedArrival.
            bool repeated = initialized && epoch.Same(context) && actors == actorArray && visuals == visualArray;
            if (!repeated) { actors = actorArray; visuals = visualArray; epoch = context; remote = remoteTime; arrival = observedArrival; initialized = true; }
            return new PositionSourceStamp060 { RemoteTime = remote, Arrival = arrival, Repeated = repeated };
        }
        /// <summary>
        /// Clearing initialized makes the next Observe store fresh values, whatever arrays or epoch
        /// it receives.
        /// </summary>
        public void Reset() { actors = visuals = null; initialized = false; }
    }
    public sealed class OnlinePositionHistory060
    {
        struct Point
        {
            public double Time; public Position060 Position;
            public Point(double t, Position060 p) { Time = t; Position = p; }
        }
        readonly List<Point> points = new List<Point>();
        readonly int cap;
        /// <summary>
        /// delay is the target lag behind the newest sample, maxLag is the most playback may trail,
        /// history is both the retention window and the stale threshold, and teleport is the snap
        /// distance.
        /// </summary>
        readonly double delay, maxLag, history, teleport;
        PositionEpoch060 epoch;
        bool initialized;
        /// <summary>
        /// received is the arrival time of the last accepted sample, lastSample is the local time
        /// of the last Sample call, playback is a clock in remote time, and drift is the smoothed
        /// lag beyond delay.
        /// </summary>
        double received, lastSample, playback, drift;
        public int Count { get { return points.Count; } }
        public double BufferDelay { get { return delay; } }
        // True when the latest sample was installed at its received pose instead of lerping toward it.
        public bool LastAddSnapped { get; private set; }

        /// <summary>
        /// The defaults satisfy every bound: 0.05 ≤ 0.075 ≤ 0.1, then 0.075 ≤ 0.25 ≤ 0.25, then
        /// 0.25 ≤ 0.5 ≤ 2. Any value outside these bounds throws ArgumentException.
        /// </summary>
        public OnlinePositionHistory060(int cap = 16, double bufferDelay = 0.075, double maxLag = 0.25, double history = 0.5, double teleportDistance = 8)
        {
            if (cap < 2 || cap > 64 || !Finite(bufferDelay) || bufferDelay < 0.05 || bufferDelay > 0.1 ||
                !Finite(maxLag) || maxLag < bufferDelay || maxLag > 0.25 ||
                !Finite(history) || history < maxLag || history > 2 || !Finite(teleportDistance) || teleportDistance <= 0)
                throw new ArgumentException("Bounded history configuration");
            this.cap = cap; delay = bufferDelay; this.maxLag = maxLag; this.history = history; teleport = teleportDistance;
        }
        static bool Finite(double v) { return !double.IsNaN(v) && !double.IsInfinity(v); }
        /// <summary>
        /// The stored epoch is kept, but clearing initialized forces the next Add down the reset
        /// path.
        /// </summary>
        public void Reset() { points.Clear(); initialized = false; LastAddSnapped = false; }
        // Rejects an older fragment for the active epoch, so out-of-order WebSocket or
        // consumer delivery cannot replace the interpolation pair or pull playback backwards.
        public bool Add(PositionEpoch060 context, double remoteTime, double arrival, Position060 p)
        {
            if (!Finite(remoteTime) || remoteTime < 0 || !Finite(arrival) || arrival < 0 || !Finite(p.X) || !Finite(p.Y) || !Finite(p.Z))
                throw new ArgumentException("Finite position/time required");
            // Cleared first so that the flag describes only this call.
            LastAddSnapped = false;
            bool reset = !initialized || !epoch.Same(context);
            // Equal arrival and equal remote time pass here. The buffer is never empty while
            // initialized, so indexing the last point is valid.
            if (!reset && (arrival < received || remoteTime < points[points.Count - 1].Time)) return false;
            // With an empty buffer the new point is its own reference, so the distance is zero.
            var last = points.Count == 0 ? p : points[points.Count - 1].Position;
            double dx = p.X - last.X, dy = p.Y - last.Y, dz = p.Z - last.Z;
            // With teleport 8, moving from (0,0) to (6,6) gives 72 > 64, so it snaps. With history
            // 0.5, a sample 0.6 after the previous one also snaps.
            bool teleportReset = dx * dx + dy * dy + dz * dz > teleport * teleport
                || (points.Count > 0 && remoteTime - points[points.Count - 1].Time > history);
            // Starting playback at remoteTime minus delay survives the clamp at the end of Add,
            // because maxLag is at least delay.
            if (reset || teleportReset)
            { points.Clear(); epoch = context; initialized = true; playback = remoteTime - delay; lastSample = arrival; drift = 0; LastAddSnapped = true; }
            // Equal authoritative timestamps order the buffer but are never divided by.
            if (points.Count > 0 && remoteTime == points[points.Count - 1].Time)
            { points.Clear(); playback = remoteTime; lastSample = arrival; drift = 0; LastAddSnapped = true; }
            // received advances only for accepted samples, so later out-of-order arrivals compare
            // against it.
            points.Add(new Point(remoteTime, p)); received = arrival;
            // Trims to cap and drops points older than the history window before the newest,
            // always keeping at least one point.
            while (points.Count > cap || (points.Count > 1 && points[0].Time < remoteTime - history))
                points.RemoveAt(0);
            // For example, with newest 10.0, maxLag 0.25 and playback 9.6, playback becomes 9.75.
            playback = Math.Max(playback, remoteTime - maxLag);
            // An exponential average with weight 0.1. From drift 0, a lag excess of 0.1 gives
            // 0.01.
            drift = 0.9 * drift + 0.1 * (remoteTime - playback - delay);
            return true;
        }
        // Playback clock is independent of received-message cadence; it never extrapolates past received data.
        public PositionPresentation060 Sample(double now)
        {
            if (!initialized || points.Count == 0) throw new InvalidOperationException("No authoritative position");
            // now shares the arrival clock and must not precede the last arrival or the last
            // Sample call.
            if (!Finite(now) || now < received || now < lastSample) throw new ArgumentException("Finite monotonic sample time");
            // Once drift exceeds 25 ms either way, playback runs 5% faster to catch up or 5%
            // slower to fall back.
            double nudge = drift > 0.025 ? 1.05 : drift < -0.025 ? 0.95 : 1, latest = points[points.Count - 1].Time;
            // Playback advances by the elapsed local time and is kept within maxLag of the newest
            // sample and never past it. For example, playback 9.9 with latest 10.0 after 0.2 s
            // ends at 10.0, not 10.1.
            playback = Math.Min(latest, Math.Max(latest - maxLag, playback + (now - lastSample) * nudge)); lastSample = now;
            int i = 0;
            while (i + 1 < points.Count && points[i + 1].Time <= playback) i++;
            // i is the last point at or before playback, or 0 when playback precedes every point.
            var p0 = points[i].Position;
            if (i + 1 < points.Count && playback > points[i].Time)
            {
                var b = points[i + 1]; double t = (playback - points[i].Time) / (b.Time - points[i].Time);
                p0 = Position060.Lerp(p0, b.Position, t);
            }
            // Points before the current pair are dropped. Playback only moves forward between
            // resets, so they are not needed again.
            if (i > 0) points.RemoveRange(0, i);
            // StateAge measures time since the last accepted arrival, and the result is stale once
            // that age exceeds the history window.
            return new PositionPresentation060{ Position = p0, StateAge = now - received, SourceLag = Math.Max(0, latest - playback), Stale = (now - received) > history };
        }
    }
}
