/*
 * Builds and caches display cards for fighters, keyed by exact id. Get first looks for the id
 * among prototype heroes and fills the card from the hero record, its idle sprite pack and the
 * fixed weapon and super text tables. Any other id must be a supported conquest actor with a
 * preview, and its card comes from the actor definition and its ordinary profile. Built cards are
 * stored in a static cache that later calls read first; a failed build throws and stores nothing.
 */
using System;
using System.Collections.Generic;
using Syvotix.Art;
using UnityEngine;

namespace Syvotix
{
    /// <summary>Presentation identity only; all gameplay initialization remains explicit.</summary>
    public static class FighterCardCatalog
    {
        /// <summary>
        /// Ordinal comparison matches ids case-sensitively and without culture rules; entries are
        /// only added, never removed.
        /// </summary>
        private static readonly Dictionary<string, FighterCard> cache = new Dictionary<string, FighterCard>(StringComparer.Ordinal);
        /// <summary>
        /// Weapon labels indexed by a hero's AttackCategory cast to int; the Russian and English
        /// arrays are parallel with 26 entries each, so a category value outside 0 to 25 throws
        /// IndexOutOfRangeException in Get.
        /// </summary>
        private static readonly string[] weaponRu = { "Дробовик", "Монтировка", "Огненные шары", "Пистолет с глушителем", "Ледяные осколки", "Кирка", "Миниган", "Пробивная пушка", "Винтовка: очередь", "Клинки на цепях", "Комбо мечом", "Меч и волна", "Вращение и рывок", "Зарядный бластер", "Зарядный луч", "Парные пистолеты", "Винтовка на ходу", "Оглушающий пистолет", "Меч и пистолеты", "Четыре пушки", "Гарпун", "Хадукен", "Плазменный резак", "Портальная пушка", "Катана", "Пневмовинтовка" };
        private static readonly string[] weaponEn = { "Shotgun", "Crowbar", "Fireballs", "Suppressed pistol", "Ice shards", "Pickaxe", "Minigun", "Piercing cannon", "Burst rifle", "Chain blades", "Sword combo", "Sword and wave", "Spin dash", "Charge buster", "Charge beam", "Dual pistols", "Moving rifle", "Stun pistol", "Sword and pistols", "Four guns", "Harpoon", "Hadouken", "Plasma cutter", "Portal gun", "Katana", "Pressure rifle" };
        /// <summary>
        /// Super details indexed by SuperCategory, with the same pairing and 26-entry range as the
        /// weapon tables.
        /// </summary>
        private static readonly string[] superRu = { "Тяжёлая ракета взрывает противников и окружение.", "Гравипушка удерживает физические предметы.", "Звезда даёт временную неуязвимость и контактную атаку.", "Коробка отвлекает противников, затем срабатывает заряд.", "Морозная атака замораживает цели и создаёт ледяной путь.", "Создаёт взрывной бастион из блоков.", "Уменьшает цель для последующей атаки.", "Бегущий двойник отвлекает врагов и взрывается.", "Защитный купол помогает выдержать обстрел.", "Ударная волна отбрасывает и разрушает.", "Огненный конус поражает цели перед бойцом.", "Карманная бомба с управляемым подрывом.", "Длинный быстрый рывок сквозь опасный участок.", "Копирует боеприпасы для следующей атаки.", "Морфобомбы взрываются возле бойца.", "Кошка помогает зацепиться и переместиться.", "Взрывной набор разрушает окружение.", "Мощный выстрел из ракетницы.", "Временный дьявольский режим усиливает бойца.", "Замедляет время для необычной атаки.", "Телепортация завершается взрывной атакой.", "Усиленный хадукен пробивает цели.", "Стазис замедляет противников.", "Создаёт возвратный портал.", "Буря клинков поражает ближайшие цели.", "Очередь зажигательных боеприпасов." };
        private static readonly string[] superEn = { "A heavy rocket blasts enemies and terrain.", "The gravity gun holds physical objects.", "A star grants temporary invulnerability and contact attacks.", "A box distracts enemies before its charge detonates.", "Freezes targets and creates an icy path.", "Builds an explosive block fort.", "Shrinks a target for a follow-up attack.", "A running decoy distracts enemies, then explodes.", "A protective dome helps withstand gunfire.", "A ground shockwave knocks back and destroys.", "A fire cone hits targets ahead.", "A pocket bomb with remote detonation.", "A long fast dash through a dangerous area.", "Copies ammunition for the next attack.", "Morph bombs explode near the fighter.", "A grapple helps reach a new position.", "A demolition bundle destroys the surroundings.", "A powerful rocket launcher shot.", "A temporary devil mode empowers the fighter.", "Slows time for a special attack.", "A teleport ends in an explosive attack.", "An empowered hadouken penetrates targets.", "Stasis slows enemies.", "Creates a return portal.", "A blade storm hits nearby targets.", "A burst of incendiary ammunition." };

        public static FighterCard Get(string id)
        {
            if (id == null) throw new ArgumentNullException(nameof(id));
            // A hit skips all asset loading below, so a given id's sprite pack is loaded only
            // until its card is first built.
            if (cache.TryGetValue(id, out FighterCard cached)) return cached;
            // Linear search of the prototype list; an id found there is built as a hero card even
            // if it is also a conquest actor.
            int index = Array.FindIndex(HeroCatalog.Prototype, h => h.Id == id);
            if (index >= 0)
            {
                HeroInfo source = HeroCatalog.Prototype[index];
                HeroSpritePack pack = NativeHeroSpriteFactory.Load(id);
                // The pack's boolean conversion is tested, so a missing pack ends in the same
                // InvalidOperationException as an idle clip with no frames.
                HeroSpriteClip idle = pack ? pack.Find(HeroSpriteState.Idle) : null;
                if (idle == null || idle.Frames.Length == 0) throw new InvalidOperationException("Missing fighter preview: " + id);
                // Only the first socket of the idle clip is read.
                HeroFrameSockets socket = idle.Sockets != null && idle.Sockets.Length > 0 ? idle.Sockets[0] : null;
                // A weapon layer is attached only if the pack has native weapons and the socket is
                // absent or marks the weapon visible; the layer is looked up by the socket's
                // WeaponLayer, or by null with no socket. Without a socket, Grip falls back to the
                // pack's WeaponSocketPixels. Both descriptions depend on NativeMelee alone.
                FighterCard card = new FighterCard { Id = id, NameRu = source.Russian, NameEn = source.English,
                    Body = idle.Frames[0], Weapon = pack.NativeWeaponCount > 0 && (socket == null || socket.WeaponVisible) ? pack.FindWeaponLayer(socket != null ? socket.WeaponLayer : null) : null, Grip = socket != null ? socket.Grip : pack.WeaponSocketPixels,
                    Damage = source.NativeDamage, Range = source.NativeRange, Capacity = source.Capacity, Recovery = source.Recovery, Melee = source.NativeMelee,
                    WeaponRu = weaponRu[(int)source.AttackCategory], WeaponEn = weaponEn[(int)source.AttackCategory], SuperRu = source.SuperRussian, SuperEn = source.SuperEnglish,
                    SuperDetailRu = superRu[(int)source.SuperCategory], SuperDetailEn = superEn[(int)source.SuperCategory],
                    DescriptionRu = source.NativeMelee ? "Мастер ближнего боя. Серии атак требуют короткого отдыха." : "Боец дальнего боя. Следите за запасом и восстановлением оружия.",
                    DescriptionEn = source.NativeMelee ? "A close combat specialist. Attack combos need a short recovery." : "A ranged fighter. Watch weapon capacity and recovery." };
                // Only fully built cards reach the cache; a throw above leaves nothing stored, so
                // the next call for that id tries again.
                cache.Add(id, card);
                return card;
            }
            // Non-hero ids must pass three checks in order: supported by the conquest run state,
            // registered as an actor, and having a preview for the actor's art resource. Failing
            // any throws ArgumentException; body, weapon and grip come from that preview.
            if (!Progression.ConquestRunState.Supported(id) || !AlphaActorRegistry.TryGet(id, out AlphaActorDefinition actor) ||
                !AlphaActorVisual.TryGetPreview(actor.ArtResource, out Sprite body, out Sprite weapon, out Vector2 grip))
                throw new ArgumentException("Unsupported fighter: " + id, nameof(id));
            // The ordinary profile supplies combat numbers: Magazine becomes Capacity,
            // ReloadSeconds becomes Recovery, and Melee is the inverse of NativeRanged, while
            // Range comes from the actor.
            AlphaOrdinaryProfile profile = AlphaOrdinaryProfiles.Get(id);
            // English names are taken by position in NativeIds: the six-entry table covers
            // positions 0 to 5, and an id absent from NativeIds gives -1, which throws
            // IndexOutOfRangeException on the array access.
            int nativeIndex = Array.IndexOf(Progression.ConquestRunState.NativeIds, id);
            string[] english = { "Patrol boar", "Window-shield jackal", "Maintenance koopa", "Inspector sniper", "Firmware cyberninja", "Luggage gnaar" };
            FighterCard actorCard = new FighterCard { Id = id, NameRu = actor.Name, NameEn = english[nativeIndex], Body = body, Weapon = weapon, Grip = grip,
                Damage = profile.NativeDamage, Range = actor.Range, Capacity = profile.Magazine, Recovery = profile.ReloadSeconds, Melee = !profile.NativeRanged,
                DescriptionRu = actor.Silhouette + ". Боец стороны ИИ.", DescriptionEn = "An AI faction fighter from " + actor.SourceWorld + ".",
                WeaponRu = profile.NativeAction == "shotgun" ? "Дробовик" : profile.NativeAction == "dash" ? "Атакующий рывок" : profile.NativeAction == "shield" ? "Удар щитом" : profile.NativeRanged ? "Винтовка" : "Ближняя атака",
                WeaponEn = profile.NativeAction == "shotgun" ? "Shotgun" : profile.NativeAction == "dash" ? "Attack dash" : profile.NativeAction == "shield" ? "Shield bash" : profile.NativeRanged ? "Rifle" : "Melee attack" };
            // Supers are fixed per id: E05-2 gets a shield, E09-2 and E17-2 an empowered dash,
            // E04-7 a ground slam, and every other actor the explosive shot of the final branch.
            if (id == "E05-2") { actorCard.SuperRu = "Защитный щит"; actorCard.SuperEn = "Protective shield"; actorCard.SuperDetailRu = "Временная защита на 2 секунды."; actorCard.SuperDetailEn = "Temporary protection for 2 seconds."; }
            else if (id == "E09-2" || id == "E17-2") { actorCard.SuperRu = "Усиленный рывок"; actorCard.SuperEn = "Empowered dash"; actorCard.SuperDetailRu = "Рывок наносит контактный урон по пути."; actorCard.SuperDetailEn = "The dash deals contact damage along its path."; }
            else if (id == "E04-7") { actorCard.SuperRu = "Удар по земле"; actorCard.SuperEn = "Ground slam"; actorCard.SuperDetailRu = "Взрывная ударная волна разрушает окружение."; actorCard.SuperDetailEn = "An explosive shockwave destroys nearby terrain."; }
            else { actorCard.SuperRu = "Взрывной выстрел"; actorCard.SuperEn = "Explosive shot"; actorCard.SuperDetailRu = "Мощный снаряд взрывается при попадании."; actorCard.SuperDetailEn = "A powerful projectile explodes on impact."; }
            cache.Add(id, actorCard);
            return actorCard;
        }
    }
}
