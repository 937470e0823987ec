/*
 * Runs a player's human-room session over an injected dispatcher that sends a path plus a body
 * (null for a GET) and calls back with the HTTP status and reply text. Open loads the owner's hero
 * profile, and ImportOwnProfile seeds it once the player consents. RefreshRooms lists joinable
 * rooms, Create and PollCreator set up an owned room, and Join, JoinCreator or QuickPlay request
 * seat tickets that end in TicketReady. Only one request is in flight at a time, and a POST is
 * held until a definite answer so RetrySameOperation can resend it with the same operation id.
 * Close bumps an epoch that silences late replies.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Syvotix.Online.Client
{
    [Serializable] public sealed class HumanHeroProgress056 { public string characterId; public bool available; public int damageRank; public int armorRank; }
    [Serializable] public sealed class HumanOwnerProfile056 { public string ownerUserId, provenance, snapshotHash; public long revision; public HumanHeroProgress056[] heroes; }
    [Serializable] public sealed class HumanProfileGet056 { public bool initialized; public long revision; public HumanOwnerProfile056 profile; }
    [Serializable] public sealed class HumanProfileImportReply056 { public string operationId; public long revision; public HumanOwnerProfile056 profile; }
    [Serializable] public sealed class HumanProfileImport056 { public string operationId; public long expectedRevision; public HumanHeroProgress056[] heroes; public int formatVersion=1; }
    [Serializable] public sealed class HumanJoinParticipant056 { public int localSlot; public string characterId; }
    [Serializable] public sealed class HumanSeatDescriptor056 { public int globalSeat, originalCard, creatorLocalSlot; public string role, requiredHero; }
    /// <summary>
    /// canonicalJson must equal the raw configuration text cut from the reply body, which ties the
    /// parsed configuration to the server's exact text.
    /// </summary>
    [Serializable] public sealed class HumanRoomDescriptor056 { public string roomId, displayName, configurationHash, canonicalJson; public uint generation; public NativeUserHumanConfig056 configuration; public HumanSeatDescriptor056[] seats; public bool ready; }
    [Serializable] public sealed class HumanOnlineVacancy056 { public int globalSeat, originalCard; public string requiredHero; }
    /// <summary>
    /// A room is listed only when availableOnlineSlots covers the whole local group. In coop,
    /// onlineVacancies give the hero required for each seat.
    /// </summary>
    [Serializable] public sealed class HumanRoomAvailability056 { public HumanRoomDescriptor056 room; public int occupiedHumanSeats, availableOnlineSlots; public HumanOnlineVacancy056[] onlineVacancies; }

    public sealed class OnlineHumanRoomFlow056
    {
        /// <summary>
        /// Returns false when nothing was sent. The callback receives the HTTP status and the body.
        /// </summary>
        private readonly Func<string,string,Action<int,string>,bool> dispatch;
        /// <summary>
        /// Close increments this, and Send captures it so a reply from an earlier session is
        /// dropped.
        /// </summary>
        private int epoch;
        private string owner, content, mode;
        private NativeUserHumanConfig056 blueprint;
        private HumanJoinParticipant056[] local;
        /// <summary>
        /// The outstanding POST, held until a definite answer so a resend reuses the same body and
        /// operation id.
        /// </summary>
        private string pendingPath, pendingBody, pendingOperation;
        private Action<int,string> pendingReply;
        private HumanCreationReply056 creation;
        /// <summary>
        /// invalidReceipt is set by a malformed reply or an accepted ticket. It blocks CanOperate,
        /// RefreshProfile and RefreshRooms until Close resets it.
        /// </summary>
        private bool quick, invalidReceipt;
        private int candidate;
        private string quickName;

        public bool Busy { get; private set; }
        public string Status { get; private set; } = "";
        public HumanRoomAvailability056[] Rooms { get; private set; } = Array.Empty<HumanRoomAvailability056>();
        public bool HasCreation { get { return creation != null; } }
        public bool CanStartWithCurrentProfile { get { return CanOperate(); } }
        /// <summary>
        /// True when a POST is held but nothing is in flight, meaning its last attempt got no
        /// definite answer or was never dispatched.
        /// </summary>
        public bool UnknownCommit { get { return pendingBody != null && !Busy; } }
        public event Action<HumanRoomDescriptor056, HumanTicketReply056> TicketReady;
        public HumanOwnerProfile056 Profile { get; private set; }
        public bool ImportConsentRequired { get; private set; }
        public HumanCreatorStatus056 Creator { get; private set; }

        public OnlineHumanRoomFlow056(Func<string,string,Action<int,string>,bool> dispatch)
        {
            this.dispatch = dispatch ?? throw new ArgumentNullException("dispatch");
        }

        public bool Open(string account, string expectedContent, NativeUserHumanConfig056 config, HumanJoinParticipant056[] participants)
        {
            if (!OnlineClientContract.IsCanonicalRoom(account) || config == null || !config.Valid() || config.contentVersion != expectedContent || !OnlineHumanRoomsWire056.Participants(participants)) return false;
            Close(); owner = account; content = expectedContent; mode = config.Mode;
            if (!NativeUserHumanConfig056.TryRead(config.Canonical(), config.ConfigurationHash(), content, mode, out blueprint)) return false;
            // Participants are copied in local slot order, so index i lines up with creator seat i
            // and ticket seat i.
            local = participants.OrderBy(p => p.localSlot).Select(p => new HumanJoinParticipant056 { localSlot=p.localSlot, characterId=p.characterId }).ToArray();
            return RefreshProfile();
        }

        public void Close()
        {
            // Bumping the epoch first turns any reply still in flight into a no-op.
            epoch++; owner = content = mode = null; blueprint = null; local = null;
            Profile = null; ImportConsentRequired = false; Rooms = Array.Empty<HumanRoomAvailability056>(); Creator = null;
            creation = null; Busy = false; quick = false; invalidReceipt = false; ClearPost(); Status = "";
        }

        public bool RefreshProfile()
        {
            if (owner == null || pendingBody != null || invalidReceipt) return false;
            // An uninitialized profile must arrive with revision 0 and no owner id, and then asks
            // for import consent. An initialized one must validate for this owner and carry the
            // same revision inside and outside the profile.
            return Get("/api/profile/hero-progression", (http,body) => { var value=Read<HumanProfileGet056>(body); if(http!=200||value==null){Fail(http);return;} if(!value.initialized){if(value.revision!=0||(value.profile!=null&&!string.IsNullOrEmpty(value.profile.ownerUserId))){Invalid();return;} Profile=null;ImportConsentRequired=true;Status="Подтвердите перенос своих открытых бойцов и улучшений.";return;} if(!OnlineHumanRoomsWire056.Profile(value.profile,owner)||value.revision!=value.profile.revision){Invalid();return;} Profile=value.profile;ImportConsentRequired=false;Status="Профиль бойцов загружен.";});
        }
        public bool ImportOwnProfile(HumanHeroProgress056[] heroes, bool explicitConsent)
        {
            // Needs explicit consent plus either a pending consent request or a loaded profile.
            // The expected revision is 0 for a first import.
            if(!explicitConsent||(!ImportConsentRequired&&Profile==null)||!OnlineHumanRoomsWire056.Heroes(heroes)||owner==null||pendingBody!=null)return false;
            var request=new HumanProfileImport056{operationId=Guid.NewGuid().ToString("D"),expectedRevision=Profile!=null?Profile.revision:0L,heroes=heroes};
            // On success the profile is fetched again rather than taken from the reply. This works
            // inside the callback because the POST and Busy are cleared before it runs.
            return Post("/api/profile/hero-progression/import", JsonUtility.ToJson(request), request.operationId, (http,body)=>{var value=Read<HumanProfileImportReply056>(body); if(http!=200||value==null||value.operationId!=request.operationId||!OnlineHumanRoomsWire056.Profile(value.profile,owner)||value.revision!=value.profile.revision){Fail(http);return;} RefreshProfile();});
        }
        public bool RefreshRooms()
        {
            if (Profile == null || pendingBody != null || owner == null || invalidReceipt) return false;
            return Get("/api/human-rooms/joinable?contentVersion=" + Uri.EscapeDataString(content) + "&protocol=2", (http, body) =>
            {
                var value = Read<HumanJoinableRooms056>(body); var raw=OnlineConfigurationRaw055.Extract(body);
                if (http != 200) { Rooms = Array.Empty<HumanRoomAvailability056>(); quick = false; Fail(http); return; }
                // The raw extract must yield one configuration object per room, each matching that
                // room's canonicalJson. One bad room voids the whole list.
                if (value?.rooms == null || value.rooms.Length > 128 || raw.Length != value.rooms.Length) { Invalid(); return; }
                for(int i=0;i<value.rooms.Length;i++) if(value.rooms[i]?.room==null||raw[i]!=value.rooms[i].room.canonicalJson||!OnlineHumanRoomsWire056.Availability(value.rooms[i],content,value.rooms[i].room.configuration?.Mode)){Invalid();return;}
                // Keeps only rooms of this mode with enough online slots. For example, a room with
                // 1 free slot is dropped for a group of 2.
                Rooms = value.rooms.Where(r => r.room.configuration.Mode == mode && r.availableOnlineSlots >= local.Length).ToArray();
                Status = Rooms.Length == 0 ? "Свободных комнат пока нет." : "Выберите комнату.";
                if (quick) { candidate = 0; TryNextQuick(); }
            });
        }
        /// <summary>
        /// quick is set before the request so its reply continues the search, and it is undone if
        /// nothing was sent.
        /// </summary>
        public bool QuickPlay(string displayName) { if (!CanOperate()) return false; quick = true; quickName = displayName; if (RefreshRooms()) return true; quick = false; return false; }
        /// <summary>
        /// Tries at most the first 16 rooms. Join returning true only means a ticket request went
        /// out, and a retryable refusal calls back here for the next room. When the candidates run
        /// out, it creates a room under the saved name.
        /// </summary>
        private void TryNextQuick() { if (!quick) return; while (candidate < Rooms.Length && candidate < 16) if (Join(Rooms[candidate++], true)) return; quick = false; Create(quickName); }
        public bool Create(string displayName)
        {
            if (!CanOperate()) return false;
            // Generated once per creation, so the reply check and any resend use the same id.
            var operation = Guid.NewGuid().ToString("D");
            var request = OnlineHumanRoomsWire056.CreateJson(operation, displayName, blueprint, local, Profile.revision);
            if(request==null)return false;
            return Post("/api/human-rooms", request, operation, (http, body) =>
            {
                var value = Read<HumanCreationReply056>(body);
                if (http != 201 && http != 202 && http != 200) { Fail(http); return; }
                // The reply must echo the operation id and the blueprint's configuration hash. It
                // must also name a canonical room id, carry a nonzero generation, and have a
                // pending expiry still in the future.
                if (value == null || value.operationId != operation || !OnlineClientContract.IsCanonicalRoom(value.roomId) || value.configurationHash != blueprint.ConfigurationHash() || value.createdGeneration == 0 || !OnlineHumanRoomsWire056.UtcFuture(value.pendingExpiresAt)) { Invalid(); return; }
                creation = value; Status = "Игра создана. Сервер готовит комнату."; PollCreator();
            });
        }
        public bool PollCreator()
        {
            // Blocked while a POST awaits a definite answer.
            if (creation == null || pendingBody != null) return false;
            return Get("/api/human-rooms/" + creation.roomId + "/creator", (http, body) =>
            {
                var value = Read<HumanCreatorStatus056>(body);
                var raw = OnlineConfigurationRaw055.Extract(body);
                if (http != 200) { Fail(http); return; }
                var room = value?.currentRoom;
                // Exactly one raw configuration must appear and match the current room's
                // canonicalJson. The status must be one of the listed values.
                if (value?.creation == null || value.creation.operationId != creation.operationId || value.creation.roomId != creation.roomId || room == null || raw.Length != 1 || raw[0] != room.canonicalJson || !OnlineHumanRoomsWire056.Room(room, content, mode) || room.configurationHash != creation.configurationHash ||
                    value.creatorSeats == null || value.creatorSeats.Length != local.Length ||
                    !new[] { "pending", "starting", "ready", "idle", "draining", "stopped", "failed" }.Contains(value.currentStatus)) { Invalid(); return; }
                var blue = blueprint.OrderedSeats();
                for (int i = 0; i < local.Length; i++)
                {
                    var seat = value.creatorSeats[i];
                    var card = blue.Single(c => c.role == "localHuman" && c.localSlot == i);
                    // Each creator seat must sit at its card's position in the ordered blueprint.
                    // For example, with ordered seats [other, local 0, local 1], slot 1 must have
                    // global seat 2.
                    if (seat == null || seat.localSlot != i || seat.originalCard != card.card || seat.globalSeat != Array.IndexOf(blue, card) || seat.characterId != local[i].characterId) { Invalid(); return; }
                }
                Creator = value; Status = value.currentStatus == "ready" ? "Комната готова. Подключитесь." : "Состояние комнаты: " + value.currentStatus;
            });
        }
        /// <summary>
        /// Passes Creator.currentRoom itself, which Ticket recognizes by reference in order to
        /// check the creator seat order.
        /// </summary>
        public bool JoinCreator() { return CanOperate() && Creator?.currentStatus == "ready" && Creator.currentRoom.ready && Ticket(Creator.currentRoom, local, false); }
        public bool Join(HumanRoomAvailability056 selected, bool quickAttempt=false)
        {
            // selected must be one of the objects currently in Rooms.
            if (!CanOperate() || selected == null || !Rooms.Contains(selected) || selected.availableOnlineSlots <local.Length) return false;
            var copy = local.Select(p => new HumanJoinParticipant056 { localSlot=p.localSlot, characterId=p.characterId }).ToArray();
            // In coop, vacancies sorted by global seat are paired in order with the participants,
            // and each vacancy must require that participant's hero.
            if (mode == "coop") for (int i = 0; i < copy.Length; i++) if (selected.onlineVacancies.OrderBy(v=>v.globalSeat).ElementAt(i).requiredHero != copy[i].characterId) { Status = "Выберите назначенных хозяином бойцов и подтвердите готовность своей группы."; return false; }
            return Ticket(selected.room, copy, quickAttempt);
        }

        /// <summary>
        /// Also requires every local hero to be owned in the loaded profile.
        /// </summary>
        private bool CanOperate() { return owner != null && !Busy && !invalidReceipt && pendingBody == null && Profile != null && local.All(p => OnlineHumanRoomsWire056.Owns(Profile, p.characterId)); }
        private bool Ticket(HumanRoomDescriptor056 room, HumanJoinParticipant056[] participants, bool quickAttempt)
        {
            // Pins the room generation, configuration hash and profile revision that the choice
            // was made against.
            var request = new HumanJoinRequest056 { operationId = Guid.NewGuid().ToString("D"), roomId = room.roomId, generation = room.generation, configurationHash = room.configurationHash, expectedProfileRevision = Profile.revision, participants = participants };
            var body = JsonUtility.ToJson(request);
            return Post("/api/human-rooms/" + room.roomId + "/tickets", body, request.operationId, (http, text) =>
            {
                if (http == 200)
                {
                    var value = Read<HumanTicketReply056>(text);
                    if (!OnlineHumanRoomsWire056.Ticket(value, request, content)) { Invalid(); return; }
                    // This is a reference test against Creator.currentRoom. Otherwise every
                    // assigned seat must be an online vacancy and, in coop, must require the
                    // matching participant's hero.
                    bool creatorSeats = Creator != null && ReferenceEquals(room, Creator.currentRoom);
                    if (creatorSeats)
                    {
                        // Seats must equal the creator seats' global seats in the same order.
                        if (!value.assignedSeats.SequenceEqual(Creator.creatorSeats.Select(s => s.globalSeat))) { Invalid(); return; }
                    }
                    else if (value.assignedSeats.Any(i => room.seats[i].role != "onlineVacancy") || (mode == "coop" && participants.Where((p, i) => room.seats[value.assignedSeats[i]].requiredHero != p.characterId).Any()))
                    { Invalid(); return; }
                    // Setting invalidReceipt here blocks further operations once seats are held,
                    // and quick play ends before listeners receive the ticket.
                    invalidReceipt = true; quick = false; Status = "Места приняты. Ожидается подключение."; TicketReady?.Invoke(room, value); return;
                }
                var error = Read<HumanApiError056>(text);
                // Only a quick attempt whose refusal SelectionRetry accepts moves on to the next
                // room. Any other failure ends quick play and reports the status.
                if (quickAttempt && OnlineHumanRoomsWire056.SelectionRetry(http, error)) TryNextQuick(); else { quick = false; Fail(http); }
            });
        }
        /// <summary>
        /// A null body marks a GET. It is never stored as pending, so it is never retried.
        /// </summary>
        private bool Get(string path, Action<int,string> reply) { return Send(path,null,reply); }
        private bool Post(string path,string body,string operation,Action<int,string> reply)
        { if(pendingBody!=null||body==null)return false; pendingPath=path;pendingBody=body;pendingOperation=operation;pendingReply=reply; return RetrySameOperation(); }
        /// <summary>
        /// Status 0 and 5xx keep the POST held for a resend, except a 503 with code
        /// native_approval_closed, which is final. For example, a 502 or a 503 with another code is
        /// kept, while a 409 is delivered. ClearPost runs before the reply so the reply can start
        /// new requests.
        /// </summary>
        public bool RetrySameOperation(){ if(pendingBody==null||Busy||owner==null)return false; return Send(pendingPath,pendingBody,(http,body)=>{ if(http==0||(http>=500&&(http!=503||Read<HumanApiError056>(body)?.code!="native_approval_closed"))){Status="Ответ неизвестен. Повторите тот же запрос.";return;} var reply=pendingReply; ClearPost(); reply(http,body);}); }
        private bool Send(string path,string body,Action<int,string> reply)
        {
            if (Busy || owner == null) return false;
            // The captured epoch and a cleared owner make late replies be ignored. Busy is cleared
            // before the reply runs.
            int expected=epoch; Busy=true;
            bool result=dispatch(path,body,(http,json)=>{ if(expected!=epoch || owner==null)return; Busy=false; reply(http,json);});
            if(!result)Busy=false;
            return result;
        }
        private void ClearPost(){pendingPath=pendingBody=pendingOperation=null;pendingReply=null;}
        /// <summary>
        /// A 401 also drops the profile, so CanOperate fails until RefreshProfile succeeds.
        /// </summary>
        private void Fail(int http) { Status = http == 503 ? "Сервер пока не разрешил запуск." : http == 401 ? "Войдите снова." : "Запрос не выполнен (" + http + ")."; if(http==401){Profile=null;ImportConsentRequired=false;} }
        private void Invalid(){ invalidReceipt = true; quick = false; Rooms = Array.Empty<HumanRoomAvailability056>(); Status = "Некорректный ответ сервера."; }
        /// <summary>
        /// An empty body or a parse error gives null, which callers treat as a bad reply.
        /// OutOfMemoryException still propagates.
        /// </summary>
        private static T Read<T>(string body) where T : class { try { return string.IsNullOrEmpty(body) ? null : JsonUtility.FromJson<T>(body); } catch (Exception e) when (!(e is OutOfMemoryException)) { return null; } }
    }
}
