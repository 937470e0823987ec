/*
 * Returns the index of the room a local party of 1 to 4 humans should join, or -1 when the inputs
 * are out of range or no eligible room in the mode has enough free capacity. A qualifying
 * preferred room wins immediately. Otherwise the room with the most occupants wins, and ties go to
 * the ordinally smaller id.
 */
namespace Syvotix.Online.Client
{
    public static class OnlinePartyRoomSelection
    {
        public static int Find(OnlineClientRoom[] rooms, string content, string mode, int localHumans, string preferredRoom = null)
        {
            if (rooms == null || rooms.Length > 128 || (mode != "coop" && mode != "arena") || localHumans < 1 || localHumans > 4) return -1;
            int best = -1;
            for (int i = 0; i < rooms.Length; i++)
            {
                var room = rooms[i];
                if (!OnlineClientContract.RoomEligible(room, content) || room.mode != mode ||
                    room.capacity - room.occupied < localHumans)
                    continue;
                if (room.id == preferredRoom) return i;
                if (best < 0 || room.occupied > rooms[best].occupied ||
                    (room.occupied == rooms[best].occupied && string.CompareOrdinal(room.id, rooms[best].id) < 0))
                    best = i;
            }
            return best;
        }
    }
}
