/*
 * Declares twelve hero sprite states; Idle is zero, the default value.
 */
namespace Syvotix.Art
{
    public enum HeroSpriteState
    {
        Idle,
        Run,
        Jump,
        Fall,
        Fire,
        Melee,
        Hurt,
        Death,
        Super,
        WallSlide,
        LedgeClimb,
        Land
    }
}
