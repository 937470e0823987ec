/*
 * Holds a map's mission text in Russian and English for the hero and invader sides. The two
 * lookups pick the right entry by language and mode flag.
 */
namespace Syvotix.Campaign
{
    public sealed class CampaignMissionBriefing
    {
        public readonly string MapKey;
        public readonly string HeroDescriptionRu, HeroDescriptionEn, InvaderDescriptionRu, InvaderDescriptionEn;
        public readonly string[] HeroObjectivesRu, HeroObjectivesEn, InvaderObjectivesRu, InvaderObjectivesEn;
        public CampaignMissionBriefing(string key, string heroRu, string heroEn, string invaderRu,
            string invaderEn, string[] hRu, string[] hEn, string[] aRu, string[] aEn)
        { MapKey = key; HeroDescriptionRu = heroRu; HeroDescriptionEn = heroEn;
            InvaderDescriptionRu = invaderRu; InvaderDescriptionEn = invaderEn;
            HeroObjectivesRu = hRu; HeroObjectivesEn = hEn; InvaderObjectivesRu = aRu; InvaderObjectivesEn = aEn; }
        /// <summary>
        /// Conquest mode selects the invader text, and otherwise the hero text is used.
        /// </summary>
        public string Description(bool russian, bool conquest) =>
            conquest ? (russian ? InvaderDescriptionRu : InvaderDescriptionEn)
                : (russian ? HeroDescriptionRu : HeroDescriptionEn);
        /// <summary>
        /// Returns a shallow copy, so callers cannot replace entries in the stored array. A null
        /// array throws on Clone.
        /// </summary>
        public string[] Objectives(bool russian, bool conquest) =>
            (string[])(conquest ? (russian ? InvaderObjectivesRu : InvaderObjectivesEn)
                : (russian ? HeroObjectivesRu : HeroObjectivesEn)).Clone();
    }
}
