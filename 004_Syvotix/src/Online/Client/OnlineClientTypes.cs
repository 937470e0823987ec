/*
 * Declares the settings-sync environment interface and small value structs for liquid patches,
 * position presentation and position source timing.
 */
using System;

namespace Syvotix.Online.Client
{
    public interface IOnlineSettingsSyncEnvironment055
    {
        bool Available { get; }
        string Owner { get; }
        bool TransportBusy { get; }
        double Now { get; }
        string Capture();
        string ReadLocal(string key);
        void WriteLocal(string key, string value);
        void CommitLocal();
        bool TryApply(SyvotixSettingsPayload payload, string before, out string error);
        bool Request(string json, Action<int, string> completed);
        void CancelOwnedRequest();
        void ExpireIdentity();
    }

    /// <summary>
    /// X and Y are ints and Height is a float, so a default patch sits at 0,0 with Surface false.
    /// </summary>
    public struct OnlineLiquidPatch
    {
        public int X;
        public int Y;
        public float Height;
        public bool Surface;
    }

    /// <summary>
    /// In a default value, Stale is false and both ages are 0.
    /// </summary>
    public struct PositionPresentation060
    {
        public Position060 Position;
        public double StateAge;
        public double SourceLag;
        public bool Stale;
    }

    public struct PositionSourceStamp060
    {
        public double RemoteTime;
        public double Arrival;
        public bool Repeated;
    }
}
