/*
 * Provides the client-side checks that decide whether a listed room, content version, level code
 * or server address may be used for online play. Each check is a pure function over strings or a
 * deserialized OnlineClientRoom, and RoomEligible combines them for a listed room.
 * OnlineClientRoom carries a flag that JSON cannot set, so only ValidateHumanDescriptor056 decides
 * it.
 */
using System;
using System.Linq;
using Syvotix.World;
using UnityEngine;

namespace Syvotix.Online.Client
{
    public static class OnlineClientContract
    {
        public const int Protocol = 2;
        public const int Capacity = 4;

        /// <summary>
        /// A content version is sha256: followed by 64 lowercase hex digits, 71 characters in all.
        /// </summary>
        public static bool IsContentVersion(string value) => value != null && value.Length == 71 && value.StartsWith("sha256:", StringComparison.Ordinal) && value.Skip(7).All(c => (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f'));
        /// <summary>
        /// Equality with a valid expected value means the actual value is valid too.
        /// </summary>
        public static bool SameContent(string expected, string actual) =>
            IsContentVersion(expected) && expected == actual;
        /// <summary>
        /// Only the fixed HTTPS host on port 443 is accepted, with root path and no user info,
        /// query or fragment.
        /// </summary>
        public static bool IsApiOrigin(string value) =>
            Uri.TryCreate(value, UriKind.Absolute, out var uri) && uri.Scheme == "https" && uri.Port == 443 && uri.Host == "syvotix.example" &&
            uri.UserInfo.Length == 0 && uri.Query.Length == 0 && uri.Fragment.Length == 0 && uri.AbsolutePath == "/";
        public static string SocketForApiOrigin(string api, string room) =>
            IsApiOrigin(api) && IsCanonicalRoom(room) ? "wss://game.syvotix.example/rooms/" + room + "/socket" : null;
        /// <summary>
        /// Guid.ToString("D") is lowercase with hyphens, so uppercase, braced or the all-zero GUID
        /// fail.
        /// </summary>
        public static bool IsCanonicalRoom(string value) => Guid.TryParseExact(value, "D", out var id) && id != Guid.Empty && value == id.ToString("D");
        /// <summary>
        /// Accepts R, a two-digit number from 01 to 23, a dot, 0 and a digit from 1 to 3. R07.02
        /// passes, while R24.01 and R00.01 fail.
        /// </summary>
        public static bool IsLevel(string value) => value != null && value.Length == 6 && value[0] == 'R' && value[3] == '.' && value[1] >= '0' && value[1] <= '2' && value[2] >= '0' && value[2] <= '9' && value[4] == '0' && value[5] >= '1' && value[5] <= '3' && ((value[1] - '0') * 10 + value[2] - '0' >= 1 && !((value[1] - '0') * 10 + value[2] - '0' > 23));
        public static bool IsSocket(string address,string room) =>
            IsCanonicalRoom(room) && Uri.TryCreate(address,UriKind.Absolute,out var uri) && uri.Scheme=="wss" && uri.Port==443 && uri.Host=="game.syvotix.example" && uri.UserInfo.Length==0 && uri.Query.Length==0 && uri.Fragment.Length==0 && uri.AbsolutePath=="/rooms/"+room+"/socket";
        /// <summary>
        /// Admits a room with a validated human descriptor, any room when the release flag is on,
        /// or a legacy room. A legacy room has schema below 2, no configuration hash and a
        /// campaign, arena_ffa or empty game kind.
        /// </summary>
        public static bool RoomAllowedForRelease(OnlineClientRoom room) =>
            room!=null && (room.HumanDescriptorValidated056 || Release055OnlineFeatures.Schema2Rooms ||
                room.schema<2 && string.IsNullOrEmpty(room.configurationHash) && (string.IsNullOrEmpty(room.gameKind) || room.gameKind=="campaign" || room.gameKind=="arena_ffa"));
        public static bool RoomEligible(OnlineClientRoom room,string content)=>RoomAllowedForRelease(room)&&room.ready&&IsCanonicalRoom(room.id)&&room.generation>0&&room.protocol==Protocol&&SameContent(content,room.contentVersion)&&room.capacity>=1&&room.capacity<=Capacity&&room.occupied>=0&&room.occupied<=room.capacity&&(room.mode=="coop"||room.mode=="arena");
    }

    [Serializable]
    public sealed class OnlineClientRoom
    {
        /// <summary>
        /// Every call to ValidateHumanDescriptor056 overwrites this flag, so a failed check clears
        /// an earlier success.
        /// </summary>
        [NonSerialized] internal bool HumanDescriptorValidated056;
        public string id, name, mode, contentVersion, configurationHash, gameKind;
        public int schema, protocol, capacity, occupied;
        public uint generation;
        public bool ready;

        public bool ValidateHumanDescriptor056(HumanRoomDescriptor056 descriptor, string content)
        {
            // Requires schema 3, and the id, generation, configuration hash and game kind must all
            // match the descriptor.
            HumanDescriptorValidated056 = descriptor != null && OnlineHumanRoomsWire056.Room(descriptor, content, mode) &&
                id == descriptor.roomId && generation == descriptor.generation && configurationHash == descriptor.configurationHash &&
                schema == 3 && gameKind == descriptor.configuration.gameKind;
            return HumanDescriptorValidated056;
        }
    }
    [Serializable]
    public sealed class OnlineClientAdmission { public string roomId, contentVersion; public int protocol, slots; public uint generation; }
}
