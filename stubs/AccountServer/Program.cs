// Stand-in for Syvotix's servers, for local runs and tests: the public account API that the game
// client calls (guest sessions, e-mail sign-in with the code written to standard output, logout,
// profile settings per account, the room list and room tickets, account campaign saves) and the
// private room backend that a dedicated room calls (ticket consume, reservation heartbeat/release,
// match results). Written from the callers in 004_Syvotix/src; it keeps its state in memory and
// answers from what it is sent.
//
// dotnet run --project stubs/AccountServer -- --urls "http://127.0.0.1:5180"
//     --room <guid> --generation <n> --content sha256:<hex> --internal-key <32+ chars>
//     [--room-address 127.0.0.1:<SYVOTIX_ROOM_PORT>] [--mode <SYVOTIX_ROOM_MODE>] [--capacity <seats>] [--name <text>] [--game-kind <kind>]
// The room is listed as ready while its socket at --room-address accepts connections.
// /api/* is the public API (point the client at it with SYVOTIX_ONLINE_ORIGIN=http://127.0.0.1:5180);
// /internal/* is the private backend (SYVOTIX_INTERNAL_API=http://127.0.0.1:5180/ for the room).
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

var builder = WebApplication.CreateSlimBuilder(args);
var app = builder.Build();
var config = app.Configuration;
var state = new ServerState(
    Guid.TryParse(config["room"], out var configuredRoom) ? configuredRoom : Guid.Empty,
    uint.TryParse(config["generation"], out var configuredGeneration) ? configuredGeneration : 0,
    config["content"],
    config["internal-key"] ?? Environment.GetEnvironmentVariable("SYVOTIX_INTERNAL_KEY"));
// The unconfigured room plays coop with 4 seats when SYVOTIX_ROOM_MODE is unset.
string roomMode = config["mode"] ?? "coop", roomName = config["name"], roomGameKind = config["game-kind"];
int roomCapacity = int.TryParse(config["capacity"], out var configuredCapacity) ? configuredCapacity : 4;

static IResult Json(JsonNode body, int status = 200) =>
    Results.Text(body.ToJsonString(), "application/json", System.Text.Encoding.UTF8, status);
static async Task<JsonObject> Body(HttpRequest request)
{
    try { return await JsonNode.ParseAsync(request.Body) as JsonObject; } catch (JsonException) { return null; }
}

// ---- Public account API ----------------------------------------------------------------------

static IResult Error(int status, string code, string outcome = "NoMutation", string operation = null) => Json(new JsonObject
{
    ["error"] = new JsonObject { ["code"] = code, ["retryable"] = false, ["retryAfterSeconds"] = null, ["operationId"] = operation, ["outcomeKnowledge"] = outcome }
}, status);
// The request's auth flow while it is live and the request carries its CSRF token, else null.
Flow CheckedFlow(HttpContext context) => state.FlowOf(context) is { } flow && context.Request.Headers["X-Syvotix-CSRF"] == flow.Csrf ? flow : null;
static string Utc7(DateTime value) => value.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss.fffffff'Z'", CultureInfo.InvariantCulture);

// The auth flow: a flow id and CSRF token bound to the client's flow cookie, valid 10 minutes.
app.MapGet("/api/auth/flow", (HttpContext context) =>
{
    if (context.Request.Headers["X-Syvotix-Client"] != "1") return Error(400, "invalid_request");
    var flow = state.FlowOf(context) ?? state.NewFlow();
    context.Response.Cookies.Append("syvotix_flow", flow.Cookie, new CookieOptions { HttpOnly = true, Path = "/" });
    string generation = Interlocked.Increment(ref flow.Generation).ToString(CultureInfo.InvariantCulture);
    return Json(new JsonObject { ["flowId"] = flow.Id.ToString("D"), ["generation"] = generation, ["expiresAt"] = Utc7(flow.Expires), ["csrfToken"] = flow.Csrf });
});

// A guest session: a new user behind an http-only session cookie. The operation id makes the
// request idempotent: a repeat of the same operation answers the same guest.
app.MapPost("/api/auth/guest", (HttpContext context) =>
{
    string operation = context.Request.Headers["X-Syvotix-Operation"];
    if (CheckedFlow(context) == null) return Error(403, "csrf_denied");
    if (!Guid.TryParse(operation, out _)) return Error(400, "invalid_request");
    var user = state.GuestFor(operation);
    context.Response.Cookies.Append("syvotix_session", user.Session, new CookieOptions { HttpOnly = true, Path = "/" });
    return Json(new JsonObject
    {
        ["original"] = new JsonObject { ["operationId"] = operation, ["result"] = new JsonObject { ["tag"] = "GuestIssued", ["profile"] = user.Summary() } },
        ["current"] = new JsonObject { ["validity"] = "Current", ["profile"] = user.Summary() }
    });
});

// E-mail sign-in: a code request answers a challenge and "mails" its six-digit code by writing
// `SYVOTIX_EMAIL_CODE <email> <code>` to standard output; verifying the code within 10 minutes
// signs the address's registered (non-guest) account in behind a session cookie.
app.MapPost("/api/auth/email/request", async (HttpContext context) =>
{
    string operation = context.Request.Headers["X-Syvotix-Operation"];
    if (CheckedFlow(context) == null) return Error(403, "csrf_denied");
    var body = await Body(context.Request);
    string email = (string)body?["email"];
    if (!Guid.TryParse(operation, out _) || email == null || email.Length < 3 || email.Length > 254 || email.IndexOf('@') <= 0) return Error(400, "invalid_request");
    var challenge = state.Challenge(operation, email);
    Console.WriteLine("SYVOTIX_EMAIL_CODE " + challenge.Email + " " + challenge.Code);
    return Json(new JsonObject
    {
        ["original"] = new JsonObject { ["operationId"] = operation, ["result"] = new JsonObject { ["tag"] = "EmailSent", ["challengeId"] = challenge.Id.ToString("D"), ["originalExpiresAt"] = Utc7(challenge.Expires) } },
        ["current"] = Current(state.UserOf(context))
    }, 202);
});

app.MapPost("/api/auth/email/verify", async (HttpContext context) =>
{
    string operation = context.Request.Headers["X-Syvotix-Operation"];
    if (CheckedFlow(context) == null) return Error(403, "csrf_denied");
    var body = await Body(context.Request);
    if (!Guid.TryParse(operation, out _) || !Guid.TryParse((string)body?["challengeId"], out var challengeId)) return Error(400, "invalid_request");
    var user = state.Verify(challengeId, (string)body["code"]);
    if (user == null)
        return Json(new JsonObject
        {
            ["original"] = new JsonObject { ["operationId"] = operation, ["result"] = new JsonObject { ["tag"] = "VerifyRejected", ["code"] = "invalid_code", ["attemptConsumed"] = true } },
            ["current"] = Current(state.UserOf(context))
        });
    context.Response.Cookies.Append("syvotix_session", user.Session, new CookieOptions { HttpOnly = true, Path = "/" });
    return Json(new JsonObject
    {
        ["original"] = new JsonObject { ["operationId"] = operation, ["result"] = new JsonObject { ["tag"] = "VerifyIssued", ["profile"] = user.Summary() } },
        ["current"] = Current(user)
    });
});
static JsonObject Current(User user) => user == null
    ? new JsonObject { ["validity"] = "Anonymous", ["profile"] = null }
    : new JsonObject { ["validity"] = "Current", ["profile"] = user.Summary() };

app.MapGet("/api/profile", (HttpContext context) =>
    state.UserOf(context) is { } user ? Json(new JsonObject { ["ownerSummary"] = user.Summary() }) : Error(401, "credential_required"));

// Logout ends the session behind the cookie (204, no body); the flow that asked reads the operation
// back at /api/auth/operations/{id}, as the client does before it drops its signed-in owner.
app.MapPost("/api/auth/logout", (HttpContext context) =>
{
    var flow = CheckedFlow(context);
    if (flow == null) return Error(403, "csrf_denied");
    if (!Guid.TryParse(context.Request.Headers["X-Syvotix-Operation"], out var operation)) return Error(400, "invalid_request");
    if (!state.Logout(context, flow, operation)) return Error(401, "credential_required");
    context.Response.Cookies.Delete("syvotix_session", new CookieOptions { Path = "/" });
    return Results.NoContent();
});

app.MapGet("/api/auth/operations/{operation}", (HttpContext context, string operation) =>
{
    var flow = CheckedFlow(context);
    if (flow == null) return Error(403, "csrf_denied");
    if (!Guid.TryParse(operation, out var id) || !flow.Operations.TryGetValue(id, out var original) ||
        context.Request.Headers["X-Syvotix-Operation-Kind"] != (string)original["kind"]) return Error(404, "not_found");
    return Json(new JsonObject
    {
        ["observation"] = new JsonObject
        {
            ["operationId"] = id.ToString("D"), ["kind"] = (string)original["kind"], ["state"] = "Committed", ["original"] = original.DeepClone(),
            ["current"] = Current(state.UserOf(context)), ["delivery"] = null
        }
    });
});

// ---- Profile settings (/api/profile/settings) -------------------------------------------------
// Each profile's settings with their revision (0: none stored yet). A PUT names the revision it
// replaces: the profile takes the settings as the next revision only while it still holds that
// one, else the operation is recorded as refused with 409 and the current copy. A repeat of the
// operation id answers the recorded original.
app.MapGet("/api/profile/settings", (HttpContext context) =>
    state.UserOf(context) is { } user ? Json(state.SettingsSnapshot(user)) : Error(401, "credential_required"));

app.MapPut("/api/profile/settings", async (HttpContext context) =>
{
    if (CheckedFlow(context) == null) return Error(403, "csrf_denied");
    var user = state.UserOf(context);
    if (user == null) return Error(401, "credential_required");
    if (context.Request.ContentLength is not (> 0 and <= 524288)) return Error(413, "payload_too_large");
    var body = await Body(context.Request);
    string operation = context.Request.Headers["X-Syvotix-Operation"];
    if (body == null || !Guid.TryParse(operation, out var id) || Text(body["requestId"]) != operation ||
        !(body["schemaVersion"] is JsonValue schema && schema.TryGetValue(out int version) && version == 2) ||
        !long.TryParse(Text(body["expectedRevision"]), NumberStyles.None, CultureInfo.InvariantCulture, out long expected) ||
        expected.ToString(CultureInfo.InvariantCulture) != Text(body["expectedRevision"]) || body["settings"] is not JsonObject settings)
        return Error(400, "invalid_request", operation: operation);
    var original = state.PutSettings(user, id, body.ToJsonString(), expected, settings);
    if (original == null) return Error(409, "operation_conflict", operation: operation);
    return Json(new JsonObject
    {
        ["original"] = original.DeepClone(),
        ["current"] = new JsonObject
        {
            ["currentAuth"] = Current(user), ["projection"] = null, ["observedAt"] = Utc7(DateTime.UtcNow),
            ["isOriginalCurrentHead"] = (string)original["committedResult"]?["revision"] == (string)state.SettingsSnapshot(user)["revision"]
        }
    });
});
static string Text(JsonNode node) => node is JsonValue value && value.TryGetValue(out string text) ? text : null;

// The rooms this stand-in knows: the one unconfigured (legacy, schema 1) dedicated room it was
// started for.
app.MapGet("/api/rooms", async (HttpContext context) =>
{
    if (state.UserOf(context) == null) return Results.StatusCode(401);
    var rooms = new JsonArray();
    if (state.Room != Guid.Empty)
    {
        var room = new JsonObject
        {
            ["id"] = state.Room.ToString("D"), ["mode"] = roomMode, ["contentVersion"] = state.Content, ["schema"] = 1, ["protocol"] = 2,
            ["capacity"] = roomCapacity, ["occupied"] = state.OccupiedSeats(), ["generation"] = state.Generation,
            ["ready"] = await Listening(config["room-address"])
        };
        if (roomName != null) room["name"] = roomName;
        if (roomGameKind != null) room["gameKind"] = roomGameKind;
        rooms.Add(room);
    }
    return Json(rooms);
});

static async Task<bool> Listening(string address)
{
    if (!IPEndPoint.TryParse(address ?? "", out var endpoint)) return false;
    using var client = new TcpClient();
    try { await client.ConnectAsync(endpoint).WaitAsync(TimeSpan.FromSeconds(1)); return true; }
    catch (Exception exception) when (exception is SocketException || exception is TimeoutException) { return false; }
}

// A ticket admits the signed-in user's local slots to the room once, within 60 seconds.
app.MapPost("/api/rooms/{room}/tickets", async (HttpContext context, string room) =>
{
    var user = state.UserOf(context);
    if (user == null) return Results.StatusCode(401);
    var body = await Body(context.Request);
    if (!Guid.TryParse(room, out var roomId) || roomId != state.Room) return Results.StatusCode(404);
    int slots = body?["slots"]?.GetValue<int>() ?? 0;
    if (slots < 1 || slots > roomCapacity || (string)body["contentVersion"] != state.Content || (body["protocol"]?.GetValue<int>() ?? 2) != 2)
        return Results.StatusCode(400);
    if (roomCapacity - state.OccupiedSeats() < slots) return Results.StatusCode(409);
    var ticket = state.IssueTicket(user, slots);
    return Json(new JsonObject
    {
        ["ticket"] = ticket.Value, ["roomId"] = state.Room.ToString("D"), ["generation"] = state.Generation,
        ["protocol"] = 2, ["slots"] = slots, ["contentVersion"] = state.Content
    });
});

// ---- Account campaign saves (/api/campaign-saves060) ------------------------------------------
// Whole campaign saves of signed-in registered accounts, per account, namespace and slot (0-2).
// A POST names the revision it replaces (X-Syvotix-Save-Revision, 0 for an empty slot) and the
// sha256 of its body; the slot takes it as the next revision only while it still holds that base
// (else 409), and the operation id's receipt answers every repeat of the same operation.
static string[] SaveFormats(string ns) => ns == "heroes" ? new[] { "heroes-run-v5", "heroes-run-v6" }
    : new[] { "invaders-conquest-v1", "invaders-iron-v2", "invaders-conquest-v2", "invaders-iron-v3" };
static bool SaveSlot(string ns, string slot, out int index)
{
    index = -1;
    return (ns == "heroes" || ns == "invaders") && slot.Length == 1 && slot[0] >= '0' && slot[0] <= '2' && (index = slot[0] - '0') >= 0;
}
User SaveOwner(HttpContext context) => state.UserOf(context) is { Guest: false } user ? user : null;

app.MapGet("/api/campaign-saves060", (HttpContext context) =>
{
    var user = SaveOwner(context);
    if (user == null) return Error(401, "credential_required");
    var slots = new JsonArray();
    foreach (var save in state.Saves(user)) slots.Add(save.Metadata());
    return Json(new JsonObject { ["ownerUserId"] = user.Id.ToString("D"), ["slots"] = slots });
});

app.MapGet("/api/campaign-saves060/receipts/{operation}", (HttpContext context, string operation) =>
{
    var user = SaveOwner(context);
    if (user == null) return Error(401, "credential_required");
    return Guid.TryParse(operation, out var id) && state.Receipt(user, id) is { } receipt ? Json(receipt) : Error(404, "not_found");
});

app.MapGet("/api/campaign-saves060/{ns}/{slot}", (HttpContext context, string ns, string slot) =>
{
    var user = SaveOwner(context);
    if (user == null) return Error(401, "credential_required");
    if (!SaveSlot(ns, slot, out int index)) return Error(404, "not_found");
    var save = state.Save(user, ns, index);
    if (save == null) return Error(404, "not_found");
    var headers = context.Response.Headers;
    headers["X-Syvotix-Save-Owner"] = user.Id.ToString("D");
    headers["X-Syvotix-Save-Revision"] = save.Revision.ToString(CultureInfo.InvariantCulture);
    headers["X-Syvotix-Save-Content-Version"] = save.Content;
    headers["X-Syvotix-Save-Format"] = save.Format;
    headers["X-Syvotix-Save-Sha256"] = save.Sha256;
    headers["X-Syvotix-Save-Bytes"] = save.Payload.Length.ToString(CultureInfo.InvariantCulture);
    return Results.Bytes(save.Payload, "application/json; charset=utf-8");
});

app.MapPost("/api/campaign-saves060/{ns}/{slot}", async (HttpContext context, string ns, string slot) =>
{
    var user = SaveOwner(context);
    if (user == null) return Error(401, "credential_required");
    var headers = context.Request.Headers;
    string revisionText = headers["X-Syvotix-Save-Revision"], content = headers["X-Syvotix-Save-Content-Version"], format = headers["X-Syvotix-Save-Format"], sha = headers["X-Syvotix-Save-Sha256"];
    if (!SaveSlot(ns, slot, out int index) || !Guid.TryParse(headers["X-Syvotix-Operation"], out var operation) ||
        !long.TryParse(revisionText, NumberStyles.None, CultureInfo.InvariantCulture, out long baseRevision) ||
        content == null || (state.Content != null && content != state.Content) || !SaveFormats(ns).Contains(format))
        return Error(400, "invalid_request");
    var buffer = new System.IO.MemoryStream();
    await context.Request.Body.CopyToAsync(buffer);
    byte[] payload = buffer.ToArray();
    if (payload.Length > (ns == "heroes" ? 33554432 : 67108864)) return Error(413, "payload_too_large");
    try { new System.Text.UTF8Encoding(false, true).GetString(payload); } catch (ArgumentException) { return Error(400, "invalid_request"); }
    if (Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(payload)).ToLowerInvariant() != sha) return Error(400, "digest_mismatch");
    var (receipt, created) = state.Store(user, ns, index, operation, baseRevision, content, format, sha, payload);
    return receipt == null ? Error(409, "revision_conflict") : Json(receipt, created ? 201 : 200);
});

// ---- Private room backend --------------------------------------------------------------------

var internalApi = app.MapGroup("/internal").AddEndpointFilter(async (context, next) =>
    !string.IsNullOrEmpty(state.InternalKey) && context.HttpContext.Request.Headers["X-Internal-Key"] == state.InternalKey
        ? await next(context) : Results.StatusCode(401));

// Consuming a ticket turns it into a reservation with a new lease; a ticket works once.
internalApi.MapPost("/tickets/consume", async (HttpContext context) =>
{
    var body = await Body(context.Request);
    var ticket = state.Consume((string)body?["ticket"], (string)body?["roomId"], body?["generation"]?.GetValue<uint>() ?? 0);
    if (ticket == null) return Results.StatusCode(403);
    return Json(ticket.Reservation());
});

internalApi.MapPost("/reservations/heartbeat", async (HttpContext context) =>
    state.Heartbeat(await Body(context.Request)) ? Results.NoContent() : Results.StatusCode(404));

internalApi.MapPost("/reservations/release", async (HttpContext context) =>
    state.Release(await Body(context.Request)) ? Results.NoContent() : Results.StatusCode(404));

// A finished match: recorded once per result id; a repeat of the same result gets the same receipt.
internalApi.MapPost("/rooms/{room}/results", async (HttpContext context, string room) =>
{
    var body = await Body(context.Request);
    if (body == null || !Guid.TryParse(room, out var roomId) || roomId != state.Room) return Results.StatusCode(404);
    var receipt = state.RecordResult(roomId, body);
    return receipt == null ? Results.StatusCode(409) : Json(receipt);
});

app.Run();

sealed class User
{
    public Guid Id; public string Session, Nickname; public bool Guest;
    public JsonObject Summary() => new() { ["id"] = Id.ToString("D"), ["nickname"] = Nickname, ["guest"] = Guest };
}

sealed class Challenge { public Guid Id; public string Operation, Email, Code; public DateTime Expires; public bool Used; }

sealed class CampaignSave
{
    public User Owner; public string Namespace, Content, Format, Sha256; public int Slot; public long Revision; public byte[] Payload; public DateTime Updated;
    public JsonObject Metadata() => new()
    {
        ["namespace"] = Namespace, ["slot"] = Slot, ["revision"] = Revision, ["contentVersion"] = Content, ["format"] = Format,
        ["payloadSha256"] = Sha256, ["payloadBytes"] = Payload.Length, ["updatedAt"] = Updated.ToString("yyyy-MM-dd'T'HH:mm:ss.fffffff'Z'", CultureInfo.InvariantCulture)
    };
}

sealed class Flow { public Guid Id; public string Cookie, Csrf; public DateTime Expires; public long Generation; public readonly ConcurrentDictionary<Guid, JsonObject> Operations = new(); }

sealed class Ticket
{
    public string Value; public User Owner; public int Slots; public DateTime Expires; public Guid Lease; public bool Consumed;
    public Guid Room; public uint Generation; public long LeaseExpires;
    public JsonObject Reservation() => new()
    {
        ["userId"] = Owner.Id.ToString("D"), ["roomId"] = Room.ToString("D"), ["generation"] = Generation, ["slots"] = Slots,
        ["protocol"] = 2, ["leaseId"] = Lease.ToString("D"), ["leaseExpiresAtUnixMilliseconds"] = LeaseExpires
    };
}

sealed class ServerState
{
    public readonly Guid Room; public readonly uint Generation; public readonly string Content, InternalKey;
    readonly ConcurrentDictionary<string, User> sessions = new();
    readonly ConcurrentDictionary<string, Ticket> tickets = new();
    readonly ConcurrentDictionary<Guid, Ticket> leases = new(), issued = new();
    readonly ConcurrentDictionary<Guid, JsonObject> results = new();
    readonly object sync = new();

    public ServerState(Guid room, uint generation, string content, string internalKey)
    { Room = room; Generation = generation; Content = content; InternalKey = internalKey; }

    static string Secret() => Convert.ToBase64String(System.Security.Cryptography.RandomNumberGenerator.GetBytes(32)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    public User NewGuest()
    {
        var user = new User { Id = Guid.NewGuid(), Session = Secret(), Guest = true };
        user.Nickname = "Guest-" + user.Id.ToString("N")[..6];
        sessions[user.Session] = user;
        return user;
    }

    readonly ConcurrentDictionary<string, Flow> flows = new();
    readonly ConcurrentDictionary<string, User> guestOperations = new();

    public Flow NewFlow()
    {
        var flow = new Flow { Id = Guid.NewGuid(), Cookie = Secret(), Csrf = Secret(), Expires = DateTime.UtcNow.AddMinutes(10) };
        flows[flow.Cookie] = flow;
        return flow;
    }

    public Flow FlowOf(HttpContext context) =>
        context.Request.Cookies.TryGetValue("syvotix_flow", out var cookie) && cookie != null && flows.TryGetValue(cookie, out var flow) && flow.Expires > DateTime.UtcNow ? flow : null;

    readonly ConcurrentDictionary<string, User> accounts = new();
    readonly ConcurrentDictionary<Guid, Challenge> challenges = new();
    readonly ConcurrentDictionary<string, Challenge> challengeOperations = new();

    /// <summary>A code challenge for the address; a repeat of the same operation answers the same challenge.</summary>
    public Challenge Challenge(string operation, string email) => challengeOperations.GetOrAdd(operation, _ =>
    {
        var challenge = new Challenge
        {
            Id = Guid.NewGuid(), Operation = operation, Email = email.Trim().ToLowerInvariant(), Expires = DateTime.UtcNow.AddMinutes(10),
            Code = System.Security.Cryptography.RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6", CultureInfo.InvariantCulture)
        };
        challenges[challenge.Id] = challenge;
        return challenge;
    });

    /// <summary>The address's registered account once the challenge's code matches; a challenge signs in once.</summary>
    public User Verify(Guid challengeId, string code)
    {
        lock (sync)
        {
            if (!challenges.TryGetValue(challengeId, out var challenge) || challenge.Used || challenge.Expires < DateTime.UtcNow || code != challenge.Code) return null;
            challenge.Used = true;
            var user = accounts.GetOrAdd(challenge.Email, email => new User { Id = Guid.NewGuid(), Nickname = email[..email.IndexOf('@')], Guest = false });
            user.Session = Secret();
            sessions[user.Session] = user;
            return user;
        }
    }

    readonly ConcurrentDictionary<(Guid, string, int), CampaignSave> saves = new();
    readonly ConcurrentDictionary<(Guid, Guid), JsonObject> saveReceipts = new();

    public System.Collections.Generic.IEnumerable<CampaignSave> Saves(User owner) =>
        saves.Values.Where(s => s.Owner == owner).OrderBy(s => s.Namespace, StringComparer.Ordinal).ThenBy(s => s.Slot);
    public CampaignSave Save(User owner, string ns, int slot) => saves.TryGetValue((owner.Id, ns, slot), out var save) ? save : null;
    public JsonObject Receipt(User owner, Guid operation) => saveReceipts.TryGetValue((owner.Id, operation), out var receipt) ? receipt : null;

    /// <summary>
    /// Stores the save as revision base+1 while the slot still holds the base revision (0: empty).
    /// A repeat of a recorded operation answers its receipt when it sends the same save, else a
    /// conflict (null); so does a stale base.
    /// </summary>
    public (JsonObject receipt, bool created) Store(User owner, string ns, int slot, Guid operation, long baseRevision, string content, string format, string sha, byte[] payload)
    {
        lock (sync)
        {
            if (saveReceipts.TryGetValue((owner.Id, operation), out var recorded))
                return ((string)recorded["namespace"] == ns && (int)recorded["slot"] == slot && (long)recorded["baseRevision"] == baseRevision &&
                    (string)recorded["payloadSha256"] == sha && (string)recorded["format"] == format ? recorded : null, false);
            long current = Save(owner, ns, slot)?.Revision ?? 0;
            if (baseRevision != current) return (null, false);
            var save = new CampaignSave
            {
                Owner = owner, Namespace = ns, Slot = slot, Revision = current + 1, Content = content, Format = format, Sha256 = sha,
                Payload = payload, Updated = DateTime.UtcNow
            };
            saves[(owner.Id, ns, slot)] = save;
            var receipt = new JsonObject
            {
                ["ownerUserId"] = owner.Id.ToString("D"), ["namespace"] = ns, ["slot"] = slot, ["operationId"] = operation.ToString("D"),
                ["baseRevision"] = baseRevision, ["resultRevision"] = save.Revision, ["payloadSha256"] = sha, ["contentVersion"] = content,
                ["format"] = format, ["receiptId"] = Guid.NewGuid().ToString("D"),
                ["recordedAtUTC"] = save.Updated.ToString("yyyy-MM-dd'T'HH:mm:ss.fffffff'Z'", CultureInfo.InvariantCulture)
            };
            saveReceipts[(owner.Id, operation)] = receipt;
            return (receipt, true);
        }
    }

    readonly ConcurrentDictionary<Guid, (long Revision, JsonObject Values)> settings = new();
    readonly ConcurrentDictionary<(Guid, Guid), (string Request, JsonObject Original)> settingsOperations = new();

    public JsonObject SettingsSnapshot(User owner)
    {
        lock (sync)
        {
            var (revision, values) = settings.TryGetValue(owner.Id, out var stored) ? stored : (0, new JsonObject());
            return new JsonObject { ["schemaVersion"] = 2, ["revision"] = revision.ToString(CultureInfo.InvariantCulture), ["settings"] = values.DeepClone() };
        }
    }

    /// <summary>
    /// Stores the settings as revision expected+1 while the profile holds revision expected, and
    /// records the operation's original result (committed, or refused with 409 and the current
    /// copy). A repeat of the operation answers that original when it sends the same request, else null.
    /// </summary>
    public JsonObject PutSettings(User owner, Guid operation, string request, long expected, JsonObject values)
    {
        lock (sync)
        {
            if (settingsOperations.TryGetValue((owner.Id, operation), out var recorded)) return recorded.Request == request ? recorded.Original : null;
            long current = settings.TryGetValue(owner.Id, out var stored) ? stored.Revision : 0;
            bool committed = expected == current;
            if (committed) settings[owner.Id] = (current + 1, (JsonObject)values.DeepClone());
            string id = operation.ToString("D"), now = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fffffff'Z'", CultureInfo.InvariantCulture);
            var original = new JsonObject
            {
                ["family"] = "Settings", ["kind"] = "SettingsPut", ["requestId"] = id, ["receiptId"] = Guid.NewGuid().ToString("D"),
                ["outcomeKnowledge"] = committed ? "Committed" : "NoMutation", ["resultState"] = committed ? "Committed" : "Rejected",
                ["originalHttpStatus"] = committed ? 200 : 409, ["originalCreatedAt"] = now, ["originalCommitAt"] = now,
                ["committedResult"] = committed ? SettingsSnapshot(owner) : null,
                ["rejectedResult"] = committed ? null : new JsonObject
                {
                    ["error"] = new JsonObject { ["code"] = "revision_conflict", ["retryable"] = false, ["retryAfterSeconds"] = null, ["operationId"] = id, ["outcomeKnowledge"] = "NoMutation" },
                    ["requestId"] = id, ["currentRevision"] = current.ToString(CultureInfo.InvariantCulture), ["current"] = SettingsSnapshot(owner)
                }
            };
            settingsOperations[(owner.Id, operation)] = (request, original);
            return original;
        }
    }

    /// <summary>Ends the session behind the request's cookie and records the logout in the flow; a repeat of the operation is answered again.</summary>
    public bool Logout(HttpContext context, Flow flow, Guid operation)
    {
        if (flow.Operations.ContainsKey(operation)) return true;
        if (!context.Request.Cookies.TryGetValue("syvotix_session", out var session) || session == null || !sessions.TryRemove(session, out var user)) return false;
        flow.Operations[operation] = new JsonObject { ["operationId"] = operation.ToString("D"), ["kind"] = "Logout", ["result"] = new JsonObject { ["tag"] = "LoggedOut", ["userId"] = user.Id.ToString("D") } };
        return true;
    }

    public User GuestFor(string operation) => guestOperations.GetOrAdd(operation, _ => NewGuest());

    public User UserOf(HttpContext context) =>
        context.Request.Cookies.TryGetValue("syvotix_session", out var session) && session != null && sessions.TryGetValue(session, out var user) ? user : null;

    /// <summary>Seats held by leases that are neither released nor expired.</summary>
    public int OccupiedSeats()
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        return leases.Values.Where(t => t.LeaseExpires > now).Sum(t => t.Slots);
    }

    public Ticket IssueTicket(User owner, int slots)
    {
        var ticket = new Ticket { Value = Secret(), Owner = owner, Slots = slots, Expires = DateTime.UtcNow.AddSeconds(60), Room = Room, Generation = Generation };
        tickets[ticket.Value] = ticket;
        return ticket;
    }

    public Ticket Consume(string value, string room, uint generation)
    {
        if (value == null || !tickets.TryRemove(value, out var ticket)) return null;
        if (ticket.Consumed || ticket.Expires < DateTime.UtcNow || room != ticket.Room.ToString("D") || generation != ticket.Generation) return null;
        ticket.Consumed = true; ticket.Lease = Guid.NewGuid();
        ticket.LeaseExpires = DateTimeOffset.UtcNow.AddMinutes(2).ToUnixTimeMilliseconds();
        leases[ticket.Lease] = ticket; issued[ticket.Lease] = ticket;
        return ticket;
    }

    Ticket Lease(JsonObject reservation) =>
        reservation != null && Guid.TryParse((string)reservation["leaseId"], out var lease) && leases.TryGetValue(lease, out var ticket) &&
        (string)reservation["userId"] == ticket.Owner.Id.ToString("D") ? ticket : null;

    public bool Heartbeat(JsonObject reservation)
    {
        var ticket = Lease(reservation);
        if (ticket == null) return false;
        ticket.LeaseExpires = DateTimeOffset.UtcNow.AddMinutes(2).ToUnixTimeMilliseconds();
        return true;
    }

    public bool Release(JsonObject reservation)
    {
        var ticket = Lease(reservation);
        return ticket != null && leases.TryRemove(ticket.Lease, out _);
    }

    /// <summary>
    /// Checks the result against the room and the leases it names, and answers the receipt the
    /// room's outbox expects: completed cooperative matches update every participant's progress.
    /// A participant whose lease and user were not issued by Consume for this room refuses the result.
    /// </summary>
    public JsonObject RecordResult(Guid room, JsonObject body)
    {
        if (!Guid.TryParse((string)body["resultId"], out var id)) return null;
        string mode = (string)body["mode"], outcome = (string)body["outcome"];
        var participants = body["participants"] as JsonArray;
        if ((mode != "coop" && mode != "arena") || (outcome != "completed" && outcome != "failed") || participants == null ||
            body["generation"]?.GetValue<int>() != (int)Generation || (string)body["contentVersion"] != Content)
            return null;
        int matching = participants.Count(p => p is JsonObject participant && Guid.TryParse((string)participant["leaseId"], out var lease) &&
            issued.TryGetValue(lease, out var ticket) && ticket.Room == room && (string)participant["userId"] == ticket.Owner.Id.ToString("D"));
        if (matching != participants.Count) return null;
        lock (sync)
        {
            if (results.TryGetValue(id, out var stored))
                return stored.ToJsonString() == body.ToJsonString() ? Receipt(id, room, mode, outcome, matching) : null;
            results[id] = (JsonObject)body.DeepClone();
            return Receipt(id, room, mode, outcome, matching);
        }
    }

    JsonObject Receipt(Guid id, Guid room, string mode, string outcome, int participants) => new()
    {
        ["resultId"] = id.ToString("D"), ["roomId"] = room.ToString("D"), ["generation"] = (int)Generation, ["mode"] = mode, ["outcome"] = outcome,
        ["progressUpdatedUsers"] = mode == "coop" && outcome == "completed" ? participants : 0
    };
}
