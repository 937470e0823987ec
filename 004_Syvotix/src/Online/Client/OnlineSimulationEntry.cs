/*
 * Serializable entry holding a byte count, a path and a SHA-256 digest string.
 */
using System;

namespace Syvotix.Online.Client
{
    [Serializable] public sealed class OnlineSimulationEntry { public long bytes; public string path; public string sha256; }
}
