/*
 * Holds a fixed stat sheet for each playable hero and derives combat traits from it. HeroInfo
 * stores names, colour, base combat numbers and three category enums. Its computed properties turn
 * the attack category and resource kind into a projectile count, a secondary range and melee
 * status. HeroCatalog builds the 26 entries once as a static array and returns them by the integer
 * value of a PrototypeHero.
 */
namespace Syvotix
{
    /// <summary>
    /// An immutable value type: the full constructor sets every field once, and the derived
    /// properties recompute from AttackCategory and ResourceKind on each read.
    /// </summary>
    public readonly struct HeroInfo
    {
        public readonly string Id, Russian, English, SuperRussian, SuperEnglish;
        public readonly UnityEngine.Color Color; public readonly float NativeRange, NativeDamage, NativeCadence, Recovery; public readonly int Capacity;
        public readonly HeroResourceKind ResourceKind; public readonly HeroAttackCategory AttackCategory; public readonly HeroSuperCategory SuperCategory;
        /// <summary>
        /// The projectile count comes only from the category: 5 for Shotgun, 4 for FourGunKick, 3
        /// for RifleBurst and 2 for the two dual-weapon categories. Crowbar, Pickaxe, ChainBlades,
        /// SwordCombo, SpinDash and Katana get 0, and anything else gets 1. For example, Broomguy's
        /// Shotgun yields 5 and Maryo's Fireball falls through to 1.
        /// </summary>
        public int NativeProjectiles => AttackCategory switch { HeroAttackCategory.Shotgun=>5, HeroAttackCategory.RifleBurst=>3, HeroAttackCategory.DualPistols or HeroAttackCategory.AdaptiveSwordPistols=>2, HeroAttackCategory.FourGunKick=>4, HeroAttackCategory.Crowbar or HeroAttackCategory.Pickaxe or HeroAttackCategory.ChainBlades or HeroAttackCategory.SwordCombo or HeroAttackCategory.SpinDash or HeroAttackCategory.Katana=>0, _=>1 };
        /// <summary>
        /// Only SwordWave gets a second range of 10, so in the catalog only Linkevich reports it;
        /// every other hero returns 0.
        /// </summary>
        public float SecondaryNativeRange => AttackCategory == HeroAttackCategory.SwordWave ? 10f : 0f;
        /// <summary>
        /// Melee status comes from the resource kind, not the attack. Any Fatigue hero counts as
        /// melee, including the Harpoon and Hadouken entries, while Magazine, Heat and Pressure
        /// heroes do not.
        /// </summary>
        public bool NativeMelee => ResourceKind == HeroResourceKind.Fatigue;
        /// <summary>
        /// This short form fills every combat stat with fixed defaults: range 5, damage 35, cadence
        /// 0.2, Shotgun attack, Rocket super, Magazine resource, capacity 3 and recovery 0.75.
        /// </summary>
        public HeroInfo(string id,string ru,string en,string superRu,string superEn,UnityEngine.Color color):this(id,ru,en,superRu,superEn,color,5,35,.2f,HeroAttackCategory.Shotgun,HeroSuperCategory.Rocket,HeroResourceKind.Magazine,3,.75f) {}
        /// <summary>
        /// The parameters put the super category before the resource kind, unlike the field
        /// declarations, so positional calls must follow this order.
        /// </summary>
        public HeroInfo(string id,string ru,string en,string superRu,string superEn,UnityEngine.Color color,float range,float damage,float cadence,HeroAttackCategory attack,HeroSuperCategory super,HeroResourceKind resource,int capacity,float recovery)
        {Id=id;Russian=ru;English=en;SuperRussian=superRu;SuperEnglish=superEn;Color=color;NativeRange=range;NativeDamage=damage;NativeCadence=cadence;AttackCategory=attack;SuperCategory=super;ResourceKind=resource;Capacity=capacity;Recovery=recovery;}
    }
    public static class HeroCatalog
    {
        /// <summary>
        /// Get indexes Prototype by the enum's integer value and never looks up by Id, so the entry
        /// returned depends only on array position. For example, the third entry carries Id H09,
        /// not H03. Values outside 0..25 throw IndexOutOfRangeException from the array access.
        /// </summary>
        public const int Count=26; public static HeroInfo Get(PrototypeHero hero)=>Prototype[(int)hero];
        /// <summary>
        /// A positional shorthand that forwards straight to the full HeroInfo constructor, keeping
        /// each catalog row on one line.
        /// </summary>
        private static HeroInfo H(string id,string ru,string en,string sr,string se,UnityEngine.Color c,float r,float d,float t,HeroAttackCategory a,HeroSuperCategory s,HeroResourceKind k,int n,float rest)=>new HeroInfo(id,ru,en,sr,se,c,r,d,t,a,s,k,n,rest);
        /// <summary>
        /// Get relies on the order of these rows. Their Id suffixes are not sequential, so
        /// inserting or reordering a row changes which hero each later enum value resolves to.
        /// Count declares 26, matching the 26 rows here.
        /// </summary>
        public static readonly HeroInfo[] Prototype=new[]{
H("H01","Броомгай","Broomguy","БФР-ракета","BFR rocket",new UnityEngine.Color(.43f,.55f,.22f),6,120,.45f,HeroAttackCategory.Shotgun,HeroSuperCategory.Rocket,HeroResourceKind.Magazine,3,.75f),
H("H02","Гордон Фрименеджер","Gordon Freemanager","Гравипушка","Gravity gun",new UnityEngine.Color(.92f,.48f,.17f),1.7f,45,.2f,HeroAttackCategory.Crowbar,HeroSuperCategory.GravityHold,HeroResourceKind.Fatigue,3,.65f),
H("H09","Марьо","Maryo","Звезда","Star",new UnityEngine.Color(.87f,.23f,.21f),12,40,.3f,HeroAttackCategory.Fireball,HeroSuperCategory.InvulnerableContact,HeroResourceKind.Heat,6,.65f),
H("H13","Солид Снейкевич","Solid Snakey","Коробка C4","C4 decoy",new UnityEngine.Color(.35f,.46f,.56f),18,40,.2f,HeroAttackCategory.SuppressedPistol,HeroSuperCategory.TimedDecoy,HeroResourceKind.Magazine,8,.7f),
H("H20","Саб-Зирыч","Sub-Zirych","Морозная волна","Frost wave",new UnityEngine.Color(.24f,.72f,.88f),16,6,.2f,HeroAttackCategory.IceShard,HeroSuperCategory.FreezeBridge,HeroResourceKind.Heat,5,.7f),
H("H22","Стив Строевич","Steve Buildovich","ТНТ-бастион","TNT fort",new UnityEngine.Color(.25f,.65f,.64f),1.6f,65,.2f,HeroAttackCategory.Pickaxe,HeroSuperCategory.BuildExplosive,HeroResourceKind.Fatigue,3,.65f),
H("H03","Бро Нюкем","Bro Nukem","Уменьшитель","Shrinker",new UnityEngine.Color(.7f,.2f,.15f),18,16,.08f,HeroAttackCategory.Minigun,HeroSuperCategory.ShrinkStomp,HeroResourceKind.Magazine,12,.8f),
H("H04","Серьёзный Семён","Serious Semyon","ААААА!","Screaming decoy",UnityEngine.Color.white,20,65,.55f,HeroAttackCategory.PiercingCannon,HeroSuperCategory.RunningBombDecoy,HeroResourceKind.Magazine,2,.9f),
H("H05","Мастер Чифирь","Master Chifir","Пузырь-щит","Shield dome",new UnityEngine.Color(.35f,.47f,.25f),22,60,.28f,HeroAttackCategory.RifleBurst,HeroSuperCategory.ShieldDome,HeroResourceKind.Magazine,5,.85f),
H("H06","Братос","Bratos","Ярость","Ground fury",new UnityEngine.Color(.8f,.75f,.7f),3.3f,48,.28f,HeroAttackCategory.ChainBlades,HeroSuperCategory.GroundShockwave,HeroResourceKind.Fatigue,3,.7f),
H("H07","Геральт из Подъезда","Geralt Nextdoor","Игни","Igni",new UnityEngine.Color(.33f,.38f,.34f),2.1f,42,.25f,HeroAttackCategory.SwordCombo,HeroSuperCategory.FireCone,HeroResourceKind.Fatigue,3,.7f),
H("H08","Линкевич","Linkevich","Карманная бомба","Pocket bomb",new UnityEngine.Color(.3f,.5f,.25f),2,38,.25f,HeroAttackCategory.SwordWave,HeroSuperCategory.RemoteBomb,HeroResourceKind.Fatigue,3,.65f),
H("H10","Санёк Ёж","Sanyok Hedgehog","Сверхзвук","Sonic dash",new UnityEngine.Color(.27f,.44f,.66f),3.5f,50,.35f,HeroAttackCategory.SpinDash,HeroSuperCategory.LongDash,HeroResourceKind.Fatigue,3,.7f),
H("H11","Мега Бро","Mega Bro","Копирователь","Copy ammo",new UnityEngine.Color(.28f,.5f,.68f),20,24,.2f,HeroAttackCategory.ChargeBuster,HeroSuperCategory.CopyAmmo,HeroResourceKind.Heat,6,.7f),
H("H12","Самусь","Samusya","Морфобомбы","Morph bombs",new UnityEngine.Color(.78f,.5f,.2f),22,28,.25f,HeroAttackCategory.ChargeBeam,HeroSuperCategory.MorphBombs,HeroResourceKind.Heat,5,.85f),
H("H14","Лара Крафтовна","Lara Craftovna","Кошка","Grapple",new UnityEngine.Color(.28f,.61f,.6f),18,44,.2f,HeroAttackCategory.DualPistols,HeroSuperCategory.Grapple,HeroResourceKind.Magazine,7,.75f),
H("H15","Натан Дрейф","Nathan Drift","Всё рушится","Demolition bundle",new UnityEngine.Color(.58f,.48f,.34f),20,24,.12f,HeroAttackCategory.MovingRifle,HeroSuperCategory.DemolitionBundle,HeroResourceKind.Magazine,10,.85f),
H("H16","Леон Керосин","Leon Kerosene","Последний аргумент","Last argument",new UnityEngine.Color(.27f,.32f,.38f),18,35,.24f,HeroAttackCategory.StunPistol,HeroSuperCategory.RocketLauncher,HeroResourceKind.Magazine,6,.75f),
H("H17","Дантес","Dantes","Дьявольский режим","Devil mode",new UnityEngine.Color(.64f,.17f,.16f),18,48,.18f,HeroAttackCategory.AdaptiveSwordPistols,HeroSuperCategory.DevilMode,HeroResourceKind.Heat,8,.8f),
H("H18","Байонетта Петровна","Bayonetta Petrovna","Время ведьмы","Witch time",new UnityEngine.Color(.24f,.2f,.31f),16,80,.2f,HeroAttackCategory.FourGunKick,HeroSuperCategory.SlowTime,HeroResourceKind.Heat,7,.8f),
H("H19","Скорпионович","Scorpionovich","Адский визит","Infernal visit",new UnityEngine.Color(.72f,.58f,.22f),5,32,.4f,HeroAttackCategory.Harpoon,HeroSuperCategory.TeleportBlast,HeroResourceKind.Fatigue,3,.75f),
H("H21","Рюрик","Ryurik","Суперхадукен","Super hadouken",UnityEngine.Color.white,12,40,.3f,HeroAttackCategory.Hadouken,HeroSuperCategory.PenetratingHadouken,HeroResourceKind.Fatigue,3,.7f),
H("H23","Айзек Кларксон","Isaac Clarkson","Стазис","Stasis",new UnityEngine.Color(.55f,.43f,.3f),18,25,.32f,HeroAttackCategory.PlasmaCutter,HeroSuperCategory.Stasis,HeroResourceKind.Heat,5,.85f),
H("H24","Челлночница","Chellnochnitsa","Возврат отправителю","Return portal",new UnityEngine.Color(.79f,.4f,.18f),10,0,.35f,HeroAttackCategory.PortalGun,HeroSuperCategory.ReturnPortal,HeroResourceKind.Heat,5,.7f),
H("H25","Броден","Broden","Режим шинковки","Blade storm",new UnityEngine.Color(.48f,.52f,.55f),2.2f,48,.18f,HeroAttackCategory.Katana,HeroSuperCategory.BladeStorm,HeroResourceKind.Fatigue,4,.7f),
H("H26","Артём Патроныч","Artyom Patronych","Дефицитный запас","Rare ammo",new UnityEngine.Color(.4f,.38f,.3f),24,32,.32f,HeroAttackCategory.PressureRifle,HeroSuperCategory.IncendiaryBurst,HeroResourceKind.Pressure,5,.85f)};
    }
}
