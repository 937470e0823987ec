namespace Syvotix
{
    /// <summary>
    /// What an Endless Castle spawn slot holds; a chest pays one coin, a defeated enemy two.
    /// </summary>
    public enum EndlessCastleEnemyKind
    {
        Skeleton,
        Ghost,
        Chest
    }
}
