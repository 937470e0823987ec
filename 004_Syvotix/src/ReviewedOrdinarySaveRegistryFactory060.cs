/*
 * Create returns null, giving callers no reviewed registry.
 */
namespace Syvotix
{
    internal static class ReviewedOrdinarySaveRegistryFactory060
    {
        internal static IReviewedOrdinarySaveRegistry060 Create()
        {
            return null;
        }
    }
}
