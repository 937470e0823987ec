/*
 * Pins the campaign's geography: 23 region anchors, 22 of them marked as real places and one as
 * fictional, each expanded into three maps, all projected onto an inset equirectangular rectangle
 * in unit map space. CampaignEarthAnchor projects its latitude and longitude when constructed, so
 * the Regions table fails during static initialization if any coordinate is out of range.
 * CampaignEarthAtlas turns a map index from 0 to 68 into its region's map position or into a
 * two-part map key.
 */
using System;
using UnityEngine;

namespace Syvotix.Progression
{
    public sealed class CampaignEarthAnchor
    {
        public readonly int Index; public readonly string RegionId,EarthLocation,LocationStatus,LocationCaption;
        public readonly double Latitude,Longitude;public readonly bool Fictional;public readonly Vector2 UV;
        /// <summary>
        /// The fictional anchor still has real-looking coordinates and a projected UV; this flag
        /// only marks them as not naming a place on Earth.
        /// </summary>
        public bool HasEarthCoordinate=>!Fictional;
        public CampaignEarthAnchor(int index,string region,string location,string status,double latitude,double longitude,bool fictional,string caption)
        {
            Index=index;RegionId=region;EarthLocation=location;LocationStatus=status;Latitude=latitude;Longitude=longitude;
            // UV is fixed at construction, so Project's range check runs once per anchor when the
            // Regions array is built.
            Fictional=fictional;LocationCaption=caption;UV=CampaignGeoProjection.Project(latitude,longitude);
        }
    }

    // Pinned geography: 22 real anchors plus one authored fictional island.
    // Three maps per region.
    public static class CampaignEarthAtlas
    {
        /// <summary>
        /// MapCount is RegionCount × EpisodeCount, so 23 × 3 = 69.
        /// </summary>
        public const int RegionCount=23,EpisodeCount=3,MapCount=69;
        public const string ApprovedArchitecture="flat Earth disc on four elephants on turtle";
        public static Vector2 Node(int mapIndex)
        {
            if(mapIndex<0||mapIndex>=MapCount)throw new ArgumentOutOfRangeException("mapIndex");
            // Integer division groups three consecutive maps per region. For example, mapIndex 7
            // gives Regions[2], so maps 6–8 share one node position. The lookup uses array
            // position, so entry order must match each anchor's Index.
            return Regions[mapIndex/3].UV;
        }
        public static readonly CampaignEarthAnchor[] Regions=
        {
 new CampaignEarthAnchor(0,"R01","Неаполь, жилой квартал","VerifiedCityReference",40.841971,14.243066,false,"Неаполь, жилой квартал"),
 new CampaignEarthAnchor(1,"R02","Сан-Франциско, логистический порт","VerifiedCityReference",37.784263,-122.3996,false,"Сан-Франциско, логистический порт"),
 new CampaignEarthAnchor(2,"R03","Рур, строительный карьер","VerifiedRegionalCityReference",51.449998,7.016615,false,"Рур, строительный карьер"),
 new CampaignEarthAnchor(3,"R04","Женева, исследовательский комплекс","VerifiedCityReference",46.210008,6.140028,false,"Женева, исследовательский комплекс"),
 new CampaignEarthAnchor(4,"R05","Лас-Вегас, район кинотеатров","VerifiedCityReference",36.164763,-115.151362,false,"Лас-Вегас, район кинотеатров"),
 new CampaignEarthAnchor(5,"R06","Гиза, туристическая зона","VerifiedCityReference",30.009989,31.190024,false,"Гиза, туристическая зона"),
 new CampaignEarthAnchor(6,"R07","Куско, археологический заповедник","VerifiedCityReference",-13.525028,-71.972155,false,"Куско, археологический заповедник"),
 new CampaignEarthAnchor(7,"R08","Краков, старый жилой квартал","VerifiedCityReference",50.061925,19.958066,false,"Краков, старый жилой квартал"),
 new CampaignEarthAnchor(8,"R09","Киото, парк храмов","VerifiedCityReference",35.031938,135.748052,false,"Киото, парк храмов"),
 new CampaignEarthAnchor(9,"R10","Афины, административный холм","VerifiedCityReference",37.985272,23.731375,false,"Афины, административный холм"),
 new CampaignEarthAnchor(10,"R11","Осака, торговые улицы","VerifiedCityReference",34.691095,135.503754,false,"Осака, торговые улицы"),
 new CampaignEarthAnchor(11,"R12","Стамбул, исторические бани","VerifiedCityReference",41.017602,28.974277,false,"Стамбул, исторические бани"),
 new CampaignEarthAnchor(12,"R13","Шэньчжэнь, заводской район","VerifiedCityReference",22.548097,114.061154,false,"Шэньчжэнь, заводской район"),
 new CampaignEarthAnchor(13,"R14","Архипелаг Шпицберген, военная станция","VerifiedRegionalCityReference",78.220971,15.620904,false,"Архипелаг Шпицберген, военная станция"),
 new CampaignEarthAnchor(14,"R15","Вашингтон, деловой квартал","VerifiedCityReference",38.901495,-77.011364,false,"Вашингтон, деловой квартал"),
 new CampaignEarthAnchor(15,"R16","Галисия, сельский округ","VerifiedRegionalCityReference",42.882898,-8.541091,false,"Галисия, сельский округ"),
 new CampaignEarthAnchor(16,"R17","Москва, станции метро","VerifiedCityReference",55.754110,37.613577,false,"Москва, станции метро"),
 new CampaignEarthAnchor(17,"R18","Байконур, космический монтажный комплекс","VerifiedCityReference",45.691357,63.241349,false,"Байконур, космический монтажный комплекс"),
 new CampaignEarthAnchor(18,"R19","Исландия, биологическая станция","VerifiedRegionalCityReference",64.143459,-21.936546,false,"Исландия, биологическая станция"),
 new CampaignEarthAnchor(19,"R20","Кения, площадка орбитальной связи","VerifiedRegionalCityReference",-1.281401,36.814711,false,"Кения, площадка орбитальной связи"),
 new CampaignEarthAnchor(20,"R21","Милан, квартал моды","VerifiedCityReference",45.471921,9.203063,false,"Милан, квартал моды"),
 new CampaignEarthAnchor(21,"R22","Питтсбург, металлургический комбинат","VerifiedCityReference",40.431945,-80.001931,false,"Питтсбург, металлургический комбинат"),
 new CampaignEarthAnchor(22,"R23","Центральный дата-центр сверхразума на Земле",
     "AuthoredFictionalIsland",-24.0,-125.0,true,"Остров Меридиан · Южная часть Тихого океана · вымышленный остров"),
        };
        public static string MapKey(int index)
        {
            if(index<0||index>=MapCount)throw new ArgumentOutOfRangeException("index");
            // A 0-based index becomes a 1-based, zero-padded region and map number. For example,
            // index 7 gives region 7/3 + 1 = 3 and map 7%3 + 1 = 2, so "R03.02".
            return "R"+((index/3)+1).ToString("00")+"."+((index%3)+1).ToString("00");
        }
    }

    // Inset Plate Carrée projection.
    public static class CampaignGeoProjection
    {
        /// <summary>
        /// MapHeight is half of MapWidth, so one degree of longitude and one degree of latitude
        /// span the same distance (360/0.875 = 180/0.4375 ≈ 411.4 degrees per unit). The map fills
        /// u 0.0625–0.9375 and v 0.28125–0.71875.
        /// </summary>
        public const string Id="PlateCarree-disc-inset-v1";public const float MapLeft=0.0625f,MapWidth=0.875f,MapHeight=0.4375f;
        public static Vector2 Project(double latitude,double longitude)
        {
            if(double.IsNaN(latitude)||double.IsInfinity(latitude)||latitude<-90||latitude>90||
               double.IsNaN(longitude)||double.IsInfinity(longitude)||longitude<-180||longitude>180)
                throw new ArgumentOutOfRangeException("Earth coordinate");
            // Longitude grows to the right and latitude grows upward, which means v decreases. For
            // example, (0, 0) maps to (0.5, 0.5), and the fictional anchor at (-24, -125) maps to
            // about (0.196, 0.558).
            return new Vector2((float)(MapLeft+((longitude+180)/360*MapWidth)),(float)(.5-latitude/180*MapHeight));
        }
        public static void Inverse(Vector2 uv,out double latitude,out double longitude)
        { latitude=(.5-uv.y)/MapHeight*180;longitude=((uv.x-MapLeft)/MapWidth*360)-180; }
    }
}
