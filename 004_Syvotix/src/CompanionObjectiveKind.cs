namespace Syvotix
{
    /// <summary>
    /// What a companion's current mission target is. None means it follows its leader.
    /// </summary>
    public enum CompanionObjectiveKind
    {
        None,
        Rally,
        Rescue,
        Portal,
        Node,
        StorySwitch,
        StoryUse,
        StoryDestroy,
        Boss,
        Extract
    }
}
