namespace Syvotix
{
    /// <summary>
    /// Release 0.55 switches of the online client. The schema-2 room queue
    /// (/api/room-capabilities, /api/room-requests, room configurations) stays off: the client
    /// lists rooms and asks for tickets through /api/rooms.
    /// </summary>
    public static class Release055OnlineFeatures
    {
        public static readonly bool Schema2Rooms = false;
    }
}
