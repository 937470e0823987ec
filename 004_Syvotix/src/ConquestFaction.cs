namespace Syvotix
{
    /// <summary>
    /// The side of an actor in a conquest level: the defending heroes or the playable invaders.
    /// </summary>
    public enum ConquestFaction
    {
        Hero,
        Invader
    }
}
