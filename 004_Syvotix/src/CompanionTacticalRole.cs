namespace Syvotix
{
    /// <summary>
    /// A companion's place in the squad. CompanionTactics.Role picks one of the four by number, so
    /// the order is part of the result.
    /// </summary>
    public enum CompanionTacticalRole
    {
        Assault,
        Scout,
        Engineer,
        Support
    }
}
