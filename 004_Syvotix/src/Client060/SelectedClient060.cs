/*
 * Gives typed access to auth, profile and room HTTP endpoints on top of ClientHttpAdapter060. Each
 * method looks up a route in FrozenHttpRoutes060 by area, HTTP method and path template. It then
 * hands that route to the adapter's ReadAsync, MutateAsync or ReplayAsync, along with a lambda
 * that wraps the returned value in a reply type. Mutating endpoints come in pairs. The Post or Put
 * method takes an optional originalId plus a family and kind label, and the matching Replay method
 * takes a required originalId and looks up the same route. The only state is the adapter, which
 * every method shares.
 */
using Syvotix.Contracts060;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Syvotix.Client060;
public sealed class SelectedClient060 {
    /// <summary>
    /// Set once in the constructor and used by every endpoint method, so all calls go through the
    /// same adapter instance.
    /// </summary>
    private readonly ClientHttpAdapter060 adapter;
    public SelectedClient060(ClientHttpAdapter060 adapter) {
        // Rejecting null here means a bad construction fails at once rather than at the first
        // endpoint call.
        this.adapter = adapter ?? throw new ArgumentNullException(nameof(adapter));
    }
    /// <summary>
    /// ReadAsync arguments are route, path id, scope, reply factory, token, original family,
    /// original kind and search path. Reads with no path parameter pass null for the id and for the
    /// last three.
    /// </summary>
    public Task<AdapterReply060<AuthFlowReply060>> GetApiAuthFlowAsync(HttpScope060 scope, CancellationToken cancellation) {
        return adapter.ReadAsync(FrozenHttpRoutes060.Get("Auth", "GET", "/api/auth/flow"), null, scope, v=>new AuthFlowReply060(v), cancellation, null, null, null);
    }
    /// <summary>
    /// The raw reply is fetched through GetCommonOriginalByIdAsync, so the route, family and kind
    /// handling are the same as that method's, and then narrowed to one property.
    /// </summary>
    public async Task<AdapterReply060<AuthOperationObservation060>> GetApiAuthOperationsByidAsync(string id, HttpScope060 scope, CancellationToken cancellation, string originalFamily, string originalKind) {
        var raw = await GetCommonOriginalByIdAsync(id, scope, cancellation, originalFamily, originalKind);
        // Status, Error, Unknown and Original are copied across unchanged. When Value is null, the
        // observation is null too; otherwise the node's "observation" member is handed to
        // AuthOperationObservation060 as is.
        return new AdapterReply060<AuthOperationObservation060>(raw.Status, raw.Value==null?null:new AuthOperationObservation060(raw.Value.Node.AsObject()["observation"]), raw.Error, raw.Unknown, raw.Original);
    }
    /// <summary>
    /// MutateAsync arguments are route, path id, originalId, family, kind, scope, request body,
    /// reply factory and token. Here the path id is null because the guest path has no placeholder.
    /// </summary>
    public Task<AdapterReply060<AuthMutationReply060>> PostApiAuthGuestAsync(string? originalId, AuthGuestRequest060 request, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.MutateAsync(FrozenHttpRoutes060.Get("Auth", "POST", "/api/auth/guest"), null, originalId, "Auth", "Guest", scope, request, v=>new AuthMutationReply060(v), cancellation);
    }
    /// <summary>
    /// A replay looks up the same area, method and path as the Post above it. If one of the two
    /// path strings changes, the other has to change with it or the replay will target a different
    /// route.
    /// </summary>
    public Task<AdapterReply060<AuthMutationReply060>> ReplayPostApiAuthGuestAsync(string originalId, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.ReplayAsync(originalId, FrozenHttpRoutes060.Get("Auth", "POST", "/api/auth/guest"), scope, v=>new AuthMutationReply060(v), cancellation);
    }
    public Task<AdapterReply060<AuthMutationReply060>> PostApiAuthEmailRequestAsync(string? originalId, AuthEmailRequest060 request, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.MutateAsync(FrozenHttpRoutes060.Get("Auth", "POST", "/api/auth/email/request"), null, originalId, "Auth", "EmailRequest", scope, request, v=>new AuthMutationReply060(v), cancellation);
    }
    public Task<AdapterReply060<AuthMutationReply060>> ReplayPostApiAuthEmailRequestAsync(string originalId, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.ReplayAsync(originalId, FrozenHttpRoutes060.Get("Auth", "POST", "/api/auth/email/request"), scope, v=>new AuthMutationReply060(v), cancellation);
    }
    public Task<AdapterReply060<AuthMutationReply060>> PostApiAuthEmailVerifyAsync(string? originalId, AuthVerifyRequest060 request, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.MutateAsync(FrozenHttpRoutes060.Get("Auth", "POST", "/api/auth/email/verify"), null, originalId, "Auth", "EmailVerify", scope, request, v=>new AuthMutationReply060(v), cancellation);
    }
    public Task<AdapterReply060<AuthMutationReply060>> ReplayPostApiAuthEmailVerifyAsync(string originalId, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.ReplayAsync(originalId, FrozenHttpRoutes060.Get("Auth", "POST", "/api/auth/email/verify"), scope, v=>new AuthMutationReply060(v), cancellation);
    }
    /// <summary>
    /// Logout gives MutateAsync a null reply factory. There is no lambda to infer the type from, so
    /// ContractModel060 is named as the type argument.
    /// </summary>
    public Task<AdapterReply060<ContractModel060>> PostApiAuthLogoutAsync(string? originalId, AuthLogoutRequest060 request, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.MutateAsync<ContractModel060>(FrozenHttpRoutes060.Get("Auth", "POST", "/api/auth/logout"), null, originalId, "Auth", "Logout", scope, request, null, cancellation);
    }
    /// <summary>
    /// Like the logout mutation, this replay passes a null factory and names ContractModel060
    /// explicitly.
    /// </summary>
    public Task<AdapterReply060<ContractModel060>> ReplayPostApiAuthLogoutAsync(string originalId, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.ReplayAsync<ContractModel060>(originalId, FrozenHttpRoutes060.Get("Auth", "POST", "/api/auth/logout"), scope, null, cancellation);
    }
    public Task<AdapterReply060<ProfileProfileGetReply060>> GetApiProfileAsync(HttpScope060 scope, CancellationToken cancellation) {
        return adapter.ReadAsync(FrozenHttpRoutes060.Get("Profile", "GET", "/api/profile"), null, scope, v=>new ProfileProfileGetReply060(v), cancellation, null, null, null);
    }
    public Task<AdapterReply060<ProfileSettingsSnapshot060>> GetApiProfileSettingsAsync(HttpScope060 scope, CancellationToken cancellation) {
        return adapter.ReadAsync(FrozenHttpRoutes060.Get("Profile", "GET", "/api/profile/settings"), null, scope, v=>new ProfileSettingsSnapshot060(v), cancellation, null, null, null);
    }
    /// <summary>
    /// The family label "Settings" is not the route area "Profile". Labels and route areas are
    /// passed separately and need not match.
    /// </summary>
    public Task<AdapterReply060<ProfileSettingsMutationReply060>> PutApiProfileSettingsAsync(string? originalId, ProfileSettingsPut060 request, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.MutateAsync(FrozenHttpRoutes060.Get("Profile", "PUT", "/api/profile/settings"), null, originalId, "Settings", "SettingsPut", scope, request, v=>new ProfileSettingsMutationReply060(v), cancellation);
    }
    public Task<AdapterReply060<ProfileSettingsMutationReply060>> ReplayPutApiProfileSettingsAsync(string originalId, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.ReplayAsync(originalId, FrozenHttpRoutes060.Get("Profile", "PUT", "/api/profile/settings"), scope, v=>new ProfileSettingsMutationReply060(v), cancellation);
    }
    public Task<AdapterReply060<ProfileProfileGet060>> GetApiProfileHeroProgressionAsync(HttpScope060 scope, CancellationToken cancellation) {
        return adapter.ReadAsync(FrozenHttpRoutes060.Get("Profile", "GET", "/api/profile/hero-progression"), null, scope, v=>new ProfileProfileGet060(v), cancellation, null, null, null);
    }
    /// <summary>
    /// Uses family "Progression" with kind "ProfileImport", while the route is looked up under the
    /// "Profile" area.
    /// </summary>
    public Task<AdapterReply060<ProfileProgressionMutationReply060>> PostApiProfileHeroProgressionImportAsync(string? originalId, ProfileImportOwnerProfile060 request, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.MutateAsync(FrozenHttpRoutes060.Get("Profile", "POST", "/api/profile/hero-progression/import"), null, originalId, "Progression", "ProfileImport", scope, request, v=>new ProfileProgressionMutationReply060(v), cancellation);
    }
    public Task<AdapterReply060<ProfileProgressionMutationReply060>> ReplayPostApiProfileHeroProgressionImportAsync(string originalId, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.ReplayAsync(originalId, FrozenHttpRoutes060.Get("Profile", "POST", "/api/profile/hero-progression/import"), scope, v=>new ProfileProgressionMutationReply060(v), cancellation);
    }
    /// <summary>
    /// The route is registered under the "Profile" area but points at the auth operations path.
    /// Callers supply originalFamily and originalKind, which go into the two label slots of
    /// ReadAsync. GetApiAuthOperationsByidAsync builds on this method.
    /// </summary>
    public Task<AdapterReply060<ProfileCommonOperationDispatcherReply060>> GetCommonOriginalByIdAsync(string id, HttpScope060 scope, CancellationToken cancellation, string originalFamily, string originalKind) {
        return adapter.ReadAsync(FrozenHttpRoutes060.Get("Profile", "GET", "/api/auth/operations/{operationId}"), id, scope, v=>new ProfileCommonOperationDispatcherReply060(v), cancellation, originalFamily, originalKind, null);
    }
    public Task<AdapterReply060<RoomCapabilitiesReply060>> GetApiRoomCapabilitiesAsync(HttpScope060 scope, CancellationToken cancellation) {
        return adapter.ReadAsync(FrozenHttpRoutes060.Get("Room", "GET", "/api/room-capabilities"), null, scope, v=>new RoomCapabilitiesReply060(v), cancellation, null, null, null);
    }
    /// <summary>
    /// This is the only read here that fills the last ReadAsync argument. The query object is
    /// turned into a search path by HttpRoute060.SearchPath before the call.
    /// </summary>
    public Task<AdapterReply060<RoomSearchReply060>> GetApiHumanRoomsJoinableAsync(RoomSearchQuery060 query, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.ReadAsync(FrozenHttpRoutes060.Get("Room", "GET", "/api/human-rooms/joinable"), null, scope, v=>new RoomSearchReply060(v), cancellation, null, null, HttpRoute060.SearchPath(query));
    }
    /// <summary>
    /// Kind strings keep the hyphen from the path segment, as in "PostHuman-Rooms". Any change to
    /// them changes the label the adapter receives.
    /// </summary>
    public Task<AdapterReply060<RoomCreationReceipt060>> PostApiHumanRoomsAsync(string? originalId, RoomCreateRequest060 request, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.MutateAsync(FrozenHttpRoutes060.Get("Room", "POST", "/api/human-rooms"), null, originalId, "Room", "PostHuman-Rooms", scope, request, v=>new RoomCreationReceipt060(v), cancellation);
    }
    public Task<AdapterReply060<RoomCreationReceipt060>> ReplayPostApiHumanRoomsAsync(string originalId, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.ReplayAsync(originalId, FrozenHttpRoutes060.Get("Room", "POST", "/api/human-rooms"), scope, v=>new RoomCreationReceipt060(v), cancellation);
    }
    /// <summary>
    /// The id goes in the path-id slot, next to a route whose path carries a {roomId} placeholder.
    /// </summary>
    public Task<AdapterReply060<RoomCreatorReply060>> GetApiHumanRoomsByidCreatorAsync(string id, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.ReadAsync(FrozenHttpRoutes060.Get("Room", "GET", "/api/human-rooms/{roomId}/creator"), id, scope, v=>new RoomCreatorReply060(v), cancellation, null, null, null);
    }
    public Task<AdapterReply060<RoomConfigurationReply060>> GetApiRoomsByidConfigurationAsync(string id, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.ReadAsync(FrozenHttpRoutes060.Get("Room", "GET", "/api/rooms/{roomId}/configuration"), id, scope, v=>new RoomConfigurationReply060(v), cancellation, null, null, null);
    }
    public Task<AdapterReply060<RoomQueueReply060>> PostApiRoomRequestsAsync(string? originalId, RoomQueueCreateRequest060 request, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.MutateAsync(FrozenHttpRoutes060.Get("Room", "POST", "/api/room-requests"), null, originalId, "Room", "PostRoom-Requests", scope, request, v=>new RoomQueueReply060(v), cancellation);
    }
    public Task<AdapterReply060<RoomQueueReply060>> ReplayPostApiRoomRequestsAsync(string originalId, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.ReplayAsync(originalId, FrozenHttpRoutes060.Get("Room", "POST", "/api/room-requests"), scope, v=>new RoomQueueReply060(v), cancellation);
    }
    /// <summary>
    /// Returns RoomQueueReply060, the same type the room-request creation returns, so both calls
    /// can be handled alike.
    /// </summary>
    public Task<AdapterReply060<RoomQueueReply060>> GetApiRoomRequestsByidAsync(string id, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.ReadAsync(FrozenHttpRoutes060.Get("Room", "GET", "/api/room-requests/{requestId}"), id, scope, v=>new RoomQueueReply060(v), cancellation, null, null, null);
    }
    /// <summary>
    /// Takes two identifiers. id goes into the path-id slot for {requestId}, and originalId goes
    /// into the originalId slot.
    /// </summary>
    public Task<AdapterReply060<RoomCancelReceipt060>> PostApiRoomRequestsByidCancelAsync(string id, string? originalId, RoomCancelRequest060 request, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.MutateAsync(FrozenHttpRoutes060.Get("Room", "POST", "/api/room-requests/{requestId}/cancel"), id, originalId, "Room", "PostCancel", scope, request, v=>new RoomCancelReceipt060(v), cancellation);
    }
    /// <summary>
    /// The replay takes only originalId and passes the templated cancel route, with no request id.
    /// </summary>
    public Task<AdapterReply060<RoomCancelReceipt060>> ReplayPostApiRoomRequestsByidCancelAsync(string originalId, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.ReplayAsync(originalId, FrozenHttpRoutes060.Get("Room", "POST", "/api/room-requests/{requestId}/cancel"), scope, v=>new RoomCancelReceipt060(v), cancellation);
    }
    /// <summary>
    /// Tickets for a room use the {roomId} route, with id in the path slot and the label kind
    /// "PostTickets".
    /// </summary>
    public Task<AdapterReply060<RoomTicketReply060>> PostApiHumanRoomsByidTicketsAsync(string id, string? originalId, RoomTicketRequest060 request, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.MutateAsync(FrozenHttpRoutes060.Get("Room", "POST", "/api/human-rooms/{roomId}/tickets"), id, originalId, "Room", "PostTickets", scope, request, v=>new RoomTicketReply060(v), cancellation);
    }
    public Task<AdapterReply060<RoomTicketReply060>> ReplayPostApiHumanRoomsByidTicketsAsync(string originalId, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.ReplayAsync(originalId, FrozenHttpRoutes060.Get("Room", "POST", "/api/human-rooms/{roomId}/tickets"), scope, v=>new RoomTicketReply060(v), cancellation);
    }
    /// <summary>
    /// Reconnect tickets produce the same RoomTicketReply060 as room tickets but use a different
    /// route and kind label.
    /// </summary>
    public Task<AdapterReply060<RoomTicketReply060>> PostApiRoomsByidReconnectTicketsAsync(string id, string? originalId, RoomReconnectRequest060 request, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.MutateAsync(FrozenHttpRoutes060.Get("Room", "POST", "/api/rooms/{roomId}/reconnect-tickets"), id, originalId, "Room", "PostReconnect-Tickets", scope, request, v=>new RoomTicketReply060(v), cancellation);
    }
    public Task<AdapterReply060<RoomTicketReply060>> ReplayPostApiRoomsByidReconnectTicketsAsync(string originalId, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.ReplayAsync(originalId, FrozenHttpRoutes060.Get("Room", "POST", "/api/rooms/{roomId}/reconnect-tickets"), scope, v=>new RoomTicketReply060(v), cancellation);
    }
    public Task<AdapterReply060<RoomOwnGroupReply060>> GetApiRoomsByidOwnGroupAsync(string id, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.ReadAsync(FrozenHttpRoutes060.Get("Room", "GET", "/api/rooms/{roomId}/own-group"), id, scope, v=>new RoomOwnGroupReply060(v), cancellation, null, null, null);
    }
    /// <summary>
    /// Leaving a room follows the same pattern as cancel: id in the path slot, plus an optional
    /// originalId.
    /// </summary>
    public Task<AdapterReply060<RoomLeaveReceipt060>> PostApiRoomsByidLeaveAsync(string id, string? originalId, RoomLeaveRequest060 request, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.MutateAsync(FrozenHttpRoutes060.Get("Room", "POST", "/api/rooms/{roomId}/leave"), id, originalId, "Room", "PostLeave", scope, request, v=>new RoomLeaveReceipt060(v), cancellation);
    }
    public Task<AdapterReply060<RoomLeaveReceipt060>> ReplayPostApiRoomsByidLeaveAsync(string originalId, HttpScope060 scope, CancellationToken cancellation) {
        return adapter.ReplayAsync(originalId, FrozenHttpRoutes060.Get("Room", "POST", "/api/rooms/{roomId}/leave"), scope, v=>new RoomLeaveReceipt060(v), cancellation);
    }
    /// <summary>
    /// Unlike the auth operation lookup, this read returns the operation reply type directly
    /// instead of picking out one member. Family and kind are forwarded the same way as in
    /// GetCommonOriginalByIdAsync.
    /// </summary>
    public Task<AdapterReply060<RoomRoomOperationObservation060>> GetApiRoomOperationsByidAsync(string id, HttpScope060 scope, CancellationToken cancellation, string originalFamily, string originalKind) {
        return adapter.ReadAsync(FrozenHttpRoutes060.Get("Room", "GET", "/api/room-operations/{operationId}"), id, scope, v=>new RoomRoomOperationObservation060(v), cancellation, originalFamily, originalKind, null);
    }
}
