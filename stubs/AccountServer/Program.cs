// Stand-in for Syvotix's servers, for local runs and tests: the public account API that the game
// client calls (guest sessions, the room list and room tickets) and the private room backend that a
// dedicated room calls (ticket consume, reservation heartbeat/release, match results). Written from
// the callers in 004_Syvotix/src; it keeps its state in memory and answers from what it is sent.
//
// dotnet run --project stubs/AccountServer -- --urls "http://127.0.0.1:5180;http://127.0.0.1:8080"
//     --room <guid> --generation <n> --content sha256:<hex> --internal-key <32+ chars>
//     [--room-address 127.0.0.1:<SYVOTIX_ROOM_PORT>] [--mode <SYVOTIX_ROOM_MODE>] [--capacity <seats>] [--name <text>] [--game-kind <kind>]
// The room is listed as ready while its socket at --room-address accepts connections.
// /api/* is the public API (point the client at it with SYVOTIX_ONLINE_ORIGIN=http://127.0.0.1:5180);
// /internal/* is the private backend (SYVOTIX_INTERNAL_API=http://127.0.0.1:8080/ for the room).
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
using Microsoft.Extensions.Configuration;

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
    var flow = state.FlowOf(context);
    string operation = context.Request.Headers["X-Syvotix-Operation"];
    if (flow == null || flow.Expires < DateTime.UtcNow || context.Request.Headers["X-Syvotix-CSRF"] != flow.Csrf) return Error(403, "csrf_denied");
    if (!Guid.TryParse(operation, out _)) return Error(400, "invalid_request");
    var user = state.GuestFor(operation);
    context.Response.Cookies.Append("syvotix_session", user.Session, new CookieOptions { HttpOnly = true, Path = "/" });
    return Json(new JsonObject
    {
        ["original"] = new JsonObject { ["operationId"] = operation, ["result"] = new JsonObject { ["tag"] = "GuestIssued", ["profile"] = user.Summary() } },
        ["current"] = new JsonObject { ["validity"] = "Current", ["profile"] = user.Summary() }
    });
});

app.MapGet("/api/profile", (HttpContext context) =>
    state.UserOf(context) is { } user ? Json(new JsonObject { ["ownerSummary"] = user.Summary() }) : Error(401, "credential_required"));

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

sealed class Flow { public Guid Id; public string Cookie, Csrf; public DateTime Expires; public long Generation; }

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
