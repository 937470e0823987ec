/*
 * Supplies display text for regions and levels on the helicopter map in two languages. English
 * strings come from the parallel arrays below, while the russian flag switches each lookup to the
 * matching record in CampaignCatalog. Every public method first checks the index against the
 * English array's length, so the English table sizes set the accepted range for both languages.
 * Level lookups go through CampaignCatalog.PlayableLevelIds, so a level index is a position among
 * playable levels, not a level id.
 */
using Syvotix.Campaign;

namespace Syvotix
{
    public static class HelicopterMapText
    {
        /// <summary>
        /// Indexed by region position: entry i pairs with RegionLocations[i] and with
        /// CampaignCatalog.Regions[i]. Both region arrays hold 23 entries, so valid region indices
        /// run from 0 to 22.
        /// </summary>
        static readonly string[] RegionTitles =
        {
            "Mushroom Municipal Services",
            "Express Delivery",
            "Cubic Mortgage",
            "Nothing Happened Research Institute",
            "Neon for Demolition",
            "Pyramids on Sale",
            "Unlicensed Archaeology",
            "Witcher Housing Office",
            "Legend of the Lost Receipt",
            "Olympus by Appointment",
            "Street Repairs",
            "Mortal Apartment",
            "Incompatibility Factory",
            "Operation Cardboard",
            "Nanobudget",
            "Bad Service Village",
            "The Last Local Train",
            "Space Inspection",
            "Planet in Quarantine",
            "Ring Without Warranty",
            "Infernal Dress Code",
            "Hellish Overtime",
            "Superintelligence Tower"
        };

        /// <summary>
        /// Kept in the same order as RegionTitles; reordering one array without the other would
        /// pair a title with the wrong place.
        /// </summary>
        static readonly string[] RegionLocations =
        {
            "Naples, residential district",
            "San Francisco, logistics port",
            "Ruhr, construction quarry",
            "Geneva, research complex",
            "Las Vegas, cinema district",
            "Giza, tourist zone",
            "Cusco, archaeological reserve",
            "Krakow, old residential district",
            "Kyoto, temple park",
            "Athens, administrative hill",
            "Osaka, shopping streets",
            "Istanbul, historic baths",
            "Shenzhen, industrial district",
            "Svalbard, military station",
            "Washington, business district",
            "Galicia, rural district",
            "Moscow, metro stations",
            "Baikonur, spacecraft assembly complex",
            "Iceland, biological station",
            "Kenya, orbital communications site",
            "Milan, fashion district",
            "Pittsburgh, steelworks",
            "Earth, central superintelligence data center"
        };

        /// <summary>
        /// Holds 69 titles, indexed by position in CampaignCatalog.PlayableLevelIds rather than by
        /// level id, so valid indices run from 0 to 68.
        /// </summary>
        static readonly string[] LevelTitles =
        {
            "First Call", "Pipe Dreams", "Boiler King",
            "Green Tariff", "Chemical Delivery", "You've Got Egg",
            "Plot Without Utilities", "Mine Now, Pay Later", "Cadastral Dragon",
            "Cascade of Approvals", "Patience Test", "Defend the Dissertation",
            "Premiere Postponed", "Closed Beta Club", "Big Advertising Budget",
            "Headless Tour", "Hall of a Thousand Surcharges", "All-Inclusive Pharaoh",
            "Tomb of the Fine Print", "The Train Still Holds", "Souvenir Colossus",
            "Notice Board", "Scent of a Contract", "Head of the Stairwell",
            "Cut Every Bush", "Temple of One Button", "King of Returns",
            "Ticket to the Underworld", "Office Hours", "Thunder Department Head",
            "Bonus Parking", "Market of the Strongest", "General Overhaul",
            "Hot Water", "Cold Complaint", "Fatal Remodeling",
            "Driver Not Found", "Update: 99 Percent", "Doctor Compatible",
            "Cardboard Pass", "Radio for Every Occasion", "Metal Cabinet",
            "Cutting Costs", "Special-Purpose Bridge", "Senator Nanobudget",
            "Welcome Forever", "Castle Without Breakfast", "Hospitality Parasite",
            "Turnstile Mode", "Filter Replacement", "Express to the Terminus",
            "Scheduled Maintenance", "Complaint Compartment", "Chief Engineer of Flesh",
            "The Sample Escaped", "Closed Ecosystem", "Mother Subscription",
            "Landing Under Warranty", "Patch Library", "Ring Manager",
            "Pizza in Installments", "Heel of Justice", "The Last Show",
            "Never-Ending Shift", "Hellish Human Resources", "Cyberdirector",
            "Warehouse of Other Worlds", "Reality Server Room", "Update Canceled"
        };

        /// <summary>
        /// The upper bound is exclusive: with count 23, index 22 passes, while 23 or any negative
        /// index throws ArgumentOutOfRangeException.
        /// </summary>
        static void CheckIndex(int index, int count)
        {
            if (index < 0 || index >= count) throw new System.ArgumentOutOfRangeException(nameof(index));
        }

        public static string RegionTitle(int index, bool russian)
        {
            CheckIndex(index, RegionTitles.Length);
            // The catalog is indexed directly with the same value, so the Russian path relies on
            // Regions having at least as many entries as RegionTitles.
            return russian ? CampaignCatalog.Regions[index].Title : RegionTitles[index];
        }

        public static string RegionLocation(int index, bool russian)
        {
            CheckIndex(index, RegionLocations.Length);
            // The Russian path reads the catalog region's EarthLocation, so both languages
            // describe the same place for a given index.
            return russian ? CampaignCatalog.Regions[index].EarthLocation : RegionLocations[index];
        }

        public static string LevelTitle(int index, bool russian)
        {
            CheckIndex(index, LevelTitles.Length);
            // Two-step lookup: the position maps to a level id, and GetLevel then fetches that
            // level's record. For example, index 0 reads PlayableLevelIds[0] and returns that
            // level's Title.
            return russian ? CampaignCatalog.GetLevel(CampaignCatalog.PlayableLevelIds[index]).Title : LevelTitles[index];
        }
    }
}
