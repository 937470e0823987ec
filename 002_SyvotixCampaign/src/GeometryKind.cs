/*
 * Lists six geometry kinds, implicitly numbered from zero in declaration order.
 */
namespace Syvotix.Campaign
{
    public enum GeometryKind
    {
        Hills,
        Descent,
        Ascent,
        Terraces,
        Interior,
        Arena,
    }
}
