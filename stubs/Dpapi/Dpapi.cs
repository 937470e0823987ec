// Stand-in for Windows DPAPI: the native part is crypt32.c; this assembly only carries it to the
// projects that reference it.
namespace Syvotix.Stubs.Dpapi { internal static class NativeDpapiStandIn { } }
