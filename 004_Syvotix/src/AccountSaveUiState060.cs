/*
 * Lists the states an account save display can be in, from preparing and reading through offline,
 * failure, queuing and owner choice.
 */
namespace Syvotix
{
    internal enum AccountSaveUiState060
    {
        Preparing,
        Ready,
        Reading,
        ReadOnly,
        Offline,
        SessionLost,
        Failed,
        Queued,
        NativeWaiting,
        NativeRestored,
        Choosing,
        OwnerChosenRemote,
        OwnerChosenLocal
    }
}
