/*
 * Declares a contract that exposes a string Id and applies or removes a story breaker by flag.
 */
namespace Syvotix.Campaign
{
    public interface ICampaignStoryLift
    {
        string Id { get; }
        void ApplyStoryBreaker(bool applied);
    }
}
