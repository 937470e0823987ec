/*
 * Tracks up to four local players, each tied by slot to an input device, through the steps of
 * joining a room. While the roster is unlocked, Join, Leave and SetReady edit it. BeginAdmission
 * copies the occupied slots into ownedSlots and locks the roster. CheckTicket and
 * CheckAssignedTicket056 vet the server's admission, then BindWelcome maps each wire index to a
 * server seat and a life, which UpdateLife then raises. Disconnect and PrepareReconnect keep the
 * lock so the group can return to the same room, while CancelAdmission drops it.
 * OnlineClientViewports splits the screen for one to four local views.
 */
using System;
using System.Linq;
using Syvotix.Online.Client;
using UnityEngine;

namespace Syvotix.Online.Client
{
    public sealed class OnlineClientSeatPlan
    {
        /// <summary>
        /// Indexed by local slot 0 to 3, where null marks an empty slot. Join lets a device string
        /// occupy at most one slot.
        /// </summary>
        private readonly string[] devices = new string[4];
        private readonly bool[] ready = new bool[4];
        /// <summary>
        /// Server seat per local slot. It stays -1 until BindWelcome fills the owned slots, and
        /// ClearMapping restores -1.
        /// </summary>
        private readonly int[] serverSeats = { -1, -1, -1, -1 };
        private readonly uint[] lives = new uint[4];
        /// <summary>
        /// Occupied local slots in ascending order, fixed by BeginAdmission. A slot's position in
        /// this array is its wire index.
        /// </summary>
        private int[] ownedSlots = System.Array.Empty<int>();
        private string roomId;
        private string contentVersion;
        private uint generation;
        /// <summary>
        /// Seat list approved by CheckAssignedTicket056. While it is set, BindWelcome accepts only
        /// this exact seat sequence.
        /// </summary>
        private int[] expectedTicketSeats056;

        public bool RosterLocked { get; private set; }
        public bool Connected { get; private set; }
        public string ExpectedRoomId { get { return roomId; } }
        public string ExpectedContentVersion { get { return contentVersion; } }
        /// <summary>
        /// False before BindWelcome, after Disconnect, and when the room generation no longer
        /// matches the stored one.
        /// </summary>
        public bool MatchesConnectedContext(string room, uint roomGeneration, string content)
        {
            return Connected && room == roomId && roomGeneration == generation && OnlineClientContract.SameContent(contentVersion, content);
        }
        public int Count { get { int result = 0; foreach (string device in devices) if (device != null) result++; return result; } }
        public string Device(int slot) { return ValidSlot(slot) ? devices[slot] : null; }
        /// <summary>
        /// Outside a bound session these return -1 and 0, whatever the arrays hold.
        /// </summary>
        public int ServerSeat(int slot) { return Connected && ValidSlot(slot) ? serverSeats[slot] : -1; }
        public uint Life(int slot) { return Connected && ValidSlot(slot) ? lives[slot] : 0U; }
        /// <summary>
        /// Example: with devices in slots 0 and 2, ownedSlots is {0, 2}. Wire index 1 maps to slot
        /// 2, and WireIndexForLocalSlot(1) returns -1.
        /// </summary>
        public int LocalSlotForWireIndex(int index) { return index < 0 || index >= ownedSlots.Length ? -1 : ownedSlots[index]; }
        public int WireIndexForLocalSlot(int slot) { return Array.IndexOf(ownedSlots, slot); }
        /// <summary>
        /// A slot is ready only while its stored device still equals the device now reported, so a
        /// swapped controller counts as not ready.
        /// </summary>
        public bool Ready(int slot, string actualDevice) { return ValidSlot(slot) && devices[slot] != null && devices[slot] == actualDevice && ready[slot]; }

        public bool Join(int slot, string actualDevice)
        {
            // Rejected once the roster is locked, for a bad device string, for an occupied slot,
            // or for a device already seated elsewhere. An accepted change clears every ready
            // flag, so the whole group must confirm again.
            if (RosterLocked || ! ValidSlot(slot) || ! ValidDevice(actualDevice) || devices[slot] != null || Array.IndexOf(devices, actualDevice) >= 0) return false;
            devices[slot] = actualDevice;
            ResetReadiness();
            return true;
        }
        public bool Leave(int slot) { if (RosterLocked || ! ValidSlot(slot) || devices[slot] == null) return false; devices[slot] = null; ResetReadiness(); return true; }
        public bool SetReady(int slot, bool value, string actualDevice)
        {
            // Allowed while the roster is locked but disconnected. After Disconnect clears the
            // flags, this is how AllReady becomes true again for PrepareReconnect.
            if (Connected || ! ValidSlot(slot) || devices[slot] == null || devices[slot] != actualDevice) return false;
            ready[slot] = value;
            return true;
        }
        public void ObserveDevices(Func<int, string> actualDevice)
        {
            if (actualDevice == null) throw new ArgumentNullException("actualDevice");
            for (int slot = 0; slot < devices.Length; slot++)
                if (devices[slot] != null && devices[slot] != actualDevice(slot)) ready[slot] = false;
        }
        public bool AllReady(Func<int, string> actualDevice)
        {
            // An empty roster is never ready.
            if (actualDevice == null || Count == 0) return false;
            for (int slot = 0; slot < devices.Length; slot++)
                if (devices[slot] != null && ! Ready(slot, actualDevice(slot))) return false;
            return true;
        }
        public bool BeginAdmission(OnlineClientRoom room, string expectedContent, Func<int, string> actualDevice)
        {
            // Free capacity must cover the whole group. For example, capacity 4 with 2 occupied
            // admits at most 2 local players.
            if (RosterLocked || ! AllReady(actualDevice) || ! OnlineClientContract.RoomEligible(room, expectedContent) || room.capacity - room.occupied < Count) return false;
            var slots = new System.Collections.Generic.List<int>();
            for (int slot = 0; slot < devices.Length; slot++) if (devices[slot] != null) slots.Add(slot);
            // Records the room identity that later checks compare against, and drops any earlier
            // seat mapping.
            ownedSlots = slots.ToArray(); roomId = room.id; generation = room.generation; contentVersion = expectedContent; RosterLocked = true; Connected = false; ClearMapping();
            return true;
        }
        public bool CheckAssignedTicket056(OnlineClientAdmission admission, int[] assigned)
        {
            // Requires one seat per owned slot, each in 0 to 3 and all distinct. The clone stops
            // later edits to the caller's array from changing what BindWelcome expects.
            if (!CheckTicket(admission) || assigned == null || assigned.Length != ownedSlots.Length || assigned.Any(i => i < 0 || i >= 4) || assigned.Distinct().Count() != assigned.Length) return false;
            expectedTicketSeats056 = (int[])assigned.Clone();
            return true;
        }
        public bool CheckTicket(OnlineClientAdmission admission) { return RosterLocked && !Connected && admission != null && admission.roomId == roomId && admission.generation == generation && admission.protocol == 2 && admission.slots == ownedSlots.Length && OnlineClientContract.SameContent(contentVersion, admission.contentVersion); }
        public bool BindWelcome(string room, uint roomGeneration, int protocol, string content, ushort[] assignedSeats, uint[] assignedLives, Func<int, string> actualDevice)
        {
            // The two arrays are parallel and indexed by wire index, so both lengths must equal
            // the owned slot count. Readiness is checked again against the current devices.
            if (!RosterLocked || Connected || room != roomId || roomGeneration != generation || protocol != 2 || !OnlineClientContract.SameContent(contentVersion, content) || !AllReady(actualDevice) || assignedSeats == null || assignedLives == null || assignedSeats.Length != ownedSlots.Length || assignedLives.Length != ownedSlots.Length) return false;
            if (expectedTicketSeats056 != null && ! assignedSeats.Select(i=>(int)i).SequenceEqual(expectedTicketSeats056)) return false;
            var used = new System.Collections.Generic.HashSet<ushort>();
            // Every seat and life is validated before any field is written, so a rejected welcome
            // leaves the mapping untouched.
            for (int i = 0; i < assignedSeats.Length; i++) if (assignedSeats[i] >= 4 || assignedLives[i] == 0U || ! used.Add(assignedSeats[i])) return false;
            // Example: ownedSlots {0, 2} with seats {3, 1} gives slot 0 seat 3 and slot 2 seat 1.
            for (int i = 0; i < ownedSlots.Length; i++) { serverSeats[ownedSlots[i]] = assignedSeats[i]; lives[ownedSlots[i]] = assignedLives[i]; }
            Connected = true; return true;
        }
        /// <summary>
        /// Lives only rise. With a stored life of 5, a value of 4 is rejected and 5 or more is
        /// accepted. Zero, or a seat that matches no slot, returns false.
        /// </summary>
        public bool UpdateLife(int serverSeat, uint value) { if (!Connected || value == 0U) return false; for (int i = 0; i < devices.Length; i++) if (serverSeats[i] == serverSeat) { if (value < lives[i]) return false; lives[i]=value; return true; } return false; }
        /// <summary>
        /// Keeps the roster lock, ownedSlots and room identity, and clears seats, lives, the
        /// expected ticket and readiness.
        /// </summary>
        public void Disconnect() { Connected = false; ClearMapping(); ResetReadiness(); }
        public bool PrepareReconnect(OnlineClientRoom room, Func<int, string> actualDevice)
        {
            // Accepts the same room only, and unlike BeginAdmission compares total capacity, not
            // free capacity, with the group size. Taking the room's new generation lets
            // CheckTicket and BindWelcome accept the new admission.
            if (! RosterLocked || Connected || ! AllReady(actualDevice) || room == null || room.id != roomId || ! OnlineClientContract.RoomEligible(room, contentVersion) || room.capacity < Count) return false;
            generation = room.generation; ClearMapping();
            return true;
        }
        /// <summary>
        /// Devices stay seated. All room state and readiness are dropped, and the roster becomes
        /// editable again.
        /// </summary>
        public void CancelAdmission() { Connected = RosterLocked = false; roomId=contentVersion=null; generation=0; ownedSlots=Array.Empty<int>(); ClearMapping(); ResetReadiness(); }
        private void ResetReadiness() { Array.Clear(ready, 0, ready.Length); }
        private void ClearMapping() { expectedTicketSeats056 = null; for(int i=0;i<serverSeats.Length;i++)serverSeats[i]=-1; Array.Clear(lives,0,lives.Length); }
        private static bool ValidSlot(int slot) { return slot >= 0 && slot < 4; }
        /// <summary>
        /// Accepts 1 to 64 characters, each printable ASCII other than space.
        /// </summary>
        private static bool ValidDevice(string value) { if (string.IsNullOrEmpty(value) || value.Length > 64) return false; foreach (char c in value) if (c <= 32 || c >= 127) return false; return true; }
    }

    public static class OnlineClientViewports
    {
        public static Rect Camera(int index, int count)
        {
            if (count < 1 || count > 4 || index < 0 || index >= count) throw new ArgumentOutOfRangeException();
            if (count == 1) return new Rect(0, 0, 1, 1);
            if (count == 2) return new Rect(index * 0.5f, 0, 0.5f, 1);
            // index % 2 picks the column and index / 2 the row, so index 3 gives (0.5, 0.5). With
            // three views the fourth cell stays empty.
            return new Rect((index % 2) * 0.5f, (index / 2) * 0.5f, 0.5f, 0.5f);
        }
        /// <summary>
        /// Scales a normalized rect to pixels. For example, x 0.5 and width 0.5 on a 1920-wide
        /// screen give x 960 and width 960.
        /// </summary>
        public static Rect GuiPane(Rect camera, float width, float height)
        {
            if (width <= 0 || height <= 0) throw new ArgumentOutOfRangeException();
            // MvpPixelCamera draws its viewport in GUI space, top-left origin, so the pane keeps
            // the viewport's y, e.g. camera y 0.5, height 0.5 on a 1080 screen gives GUI y 540.
            return new Rect(camera.x * width, camera.y * height, camera.width * width, camera.height * height);
        }
    }
}
