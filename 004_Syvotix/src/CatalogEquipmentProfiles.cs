/*
 * Holds a fixed catalog of twenty equipment profiles and answers lookups by catalog ID. Each entry
 * pairs an ID from "E01" to "E20" with a Russian and an English name, a SharedEquipmentKind and a
 * weapon, plus numeric settings in constructor order. Get and TryGet scan that one array, All
 * exposes it read-only, and Legacy builds a one-off profile for callers that have no catalog ID.
 */
using System;
using System.Collections.ObjectModel;
using UnityEngine;

namespace Syvotix
{
    public static class CatalogEquipmentProfiles
    {
        /// <summary>
        /// Shorthand for the size vectors so each catalog row stays on one line.
        /// </summary>
        static Vector2 S(float x, float y) { return new Vector2(x, y); }
        /// <summary>
        /// Grouped by kind: E01–E05 are cars, E06–E09 tanks, E10–E13 exosuits, E14–E16 jetpacks and
        /// E17–E20 gliders. Unarmed rows use CatalogEquipmentWeapon.None with the same 1, 0, 20, 0
        /// values after the weapon. IDs are unique, so first-match lookups are unambiguous.
        /// </summary>
        static readonly CatalogEquipmentProfile[] entries = new[]
        {
            new CatalogEquipmentProfile("E01","Бюрокар","Bureaucar",SharedEquipmentKind.Car,180f,true,7f,40f,0,2,64,32,S(2.75f,1.15f),CatalogEquipmentWeapon.None,1,0,20,0,true),
            new CatalogEquipmentProfile("E02","Грибовоз","Mushroom delivery",SharedEquipmentKind.Car,140f,false,6f,35f,8,2,64,32,S(2.75f,1.15f),CatalogEquipmentWeapon.HornShotgun,.8f,22f,21f,0f,true),
            new CatalogEquipmentProfile("E03","Коробковэн","Box van",SharedEquipmentKind.Car,220f,true,5f,50f,0,3,80,48,S(3.4f,1.7f),CatalogEquipmentWeapon.None,1,0,20,0,true),
            new CatalogEquipmentProfile("E04","Адская малолитражка","Hell hatchback",SharedEquipmentKind.Car,160f,false,8f,30f,90,1,64,32,S(2.75f,1.15f),CatalogEquipmentWeapon.MachineGun,.16f,16f,24f,0,true),
            new CatalogEquipmentProfile("E05","Плазмобус","Plasma bus",SharedEquipmentKind.Car,320f,true,4f,60f,20,4,96,48,S(4.8f,1.8f),CatalogEquipmentWeapon.Plasma,.55f,40f,18f,.7f,true),
            new CatalogEquipmentProfile("E06","Лопатоход","Shovel tank",SharedEquipmentKind.Tank,520f,true,3f,70f,10,1,96,48,S(4.2f,1.8f),CatalogEquipmentWeapon.EarthShell,1.2f,90f,14f,2.2f,true),
            new CatalogEquipmentProfile("E07","Сантехтанк","Plumber tank",SharedEquipmentKind.Tank,600f,true,2.8f,65f,16,2,96,64,S(4.2f,2.2f),CatalogEquipmentWeapon.FirePipe,.65f,22f,11f,0f,false),
            new CatalogEquipmentProfile("E08","Снежный кредитор","Snow creditor",SharedEquipmentKind.Tank,450f,true,3.2f,55f,12,1,80,48,S(3.4f,1.8f),CatalogEquipmentWeapon.IceVolley,.9f,24f,18f,0,true),
            new CatalogEquipmentProfile("E09","Лунный консервник","Moon tin",SharedEquipmentKind.Tank,700f,true,2.4f,60f,6,1,96,64,S(4.2f,2.2f),CatalogEquipmentWeapon.Rocket,1.4f,120f,15f,2.8f,false),
            new CatalogEquipmentProfile("E10","Гравипогрузчик","Gravity loader",SharedEquipmentKind.Exosuit,280f,false,4f,45f,18,1,48,64,S(1.4f,2.1f),CatalogEquipmentWeapon.Impulse,.7f,45f,17f,1.2f,true),
            new CatalogEquipmentProfile("E11","Офисный титан","Office titan",SharedEquipmentKind.Exosuit,360f,true,3.5f,50f,0,1,48,64,S(1.4f,2.1f),CatalogEquipmentWeapon.Fists,.8f,80f,20f,0f,true),
            new CatalogEquipmentProfile("E12","Кирпичмен","Brickman",SharedEquipmentKind.Exosuit,420f,false,3f,40f,0,1,48,64,S(1.4f,2.1f),CatalogEquipmentWeapon.Drill,.65f,110f,20f,0,true),
            new CatalogEquipmentProfile("E13","Ниндзя на рассрочке","Installment ninja",SharedEquipmentKind.Exosuit,240f,false,5f,35f,24,1,48,64,S(1.4f,2.1f),CatalogEquipmentWeapon.EnergyBlade,.5f,65f,20f,0f,true),
            new CatalogEquipmentProfile("E14","Пылесос небес","Sky vacuum",SharedEquipmentKind.Jetpack,70f,false,5f,12f,0,1,32,32,S(.8f,1.3f),CatalogEquipmentWeapon.None,1,0,20,0,true),
            new CatalogEquipmentProfile("E15","Кофейный форсаж","Coffee boost",SharedEquipmentKind.Jetpack,90f,false,7f,10f,0,1,32,32,S(.8f,1.3f),CatalogEquipmentWeapon.None,1,0,20,0,true),
            new CatalogEquipmentProfile("E16","Ракетная ипотека","Rocket mortgage",SharedEquipmentKind.Jetpack,100f,false,4.5f,14f,4,1,32,48,S(.8f,1.3f),CatalogEquipmentWeapon.MicroRocket,1.1f,65f,18f,1.6f,true),
            new CatalogEquipmentProfile("E17","Пиццакрыло","Pizza wing",SharedEquipmentKind.Glider,60f,false,6f,0f,0,1,64,32,S(.8f,1.3f),CatalogEquipmentWeapon.None,1,0,20,0,true),
            new CatalogEquipmentProfile("E18","Картонный орёл","Cardboard eagle",SharedEquipmentKind.Glider,45f,false,5f,0f,0,1,64,32,S(.8f,1.3f),CatalogEquipmentWeapon.None,1,0,20,0,true),
            new CatalogEquipmentProfile("E19","Ледяной пакет","Ice bag",SharedEquipmentKind.Glider,80f,false,5.5f,0f,0,1,64,32,S(.8f,1.3f),CatalogEquipmentWeapon.None,1,0,20,0,true),
            new CatalogEquipmentProfile("E20","Кубокрыл","Cube wing",SharedEquipmentKind.Glider,100f,false,4.5f,0f,3,1,64,48,S(.8f,1.3f),CatalogEquipmentWeapon.BlockBomb,.9f,95f,5,2.1f,true)
        };
        /// <summary>
        /// A read-only wrapper over the same array, so callers can enumerate the catalog but cannot
        /// add or replace entries.
        /// </summary>
        public static ReadOnlyCollection<CatalogEquipmentProfile> All { get; } = Array.AsReadOnly(entries);
        /// <summary>
        /// Linear search with an ordinal string comparison. An unknown ID throws ArgumentException
        /// that names the ID. A null ID matches no entry, so it throws too.
        /// </summary>
        public static CatalogEquipmentProfile Get(string id) { foreach (CatalogEquipmentProfile c in entries) if (c.Id == id) return c; throw new ArgumentException("Unknown equipment catalog ID: " + id); }
        /// <summary>
        /// Non-throwing form of Get: on a miss it sets result to null and returns false, so check
        /// the return value before using result.
        /// </summary>
        public static bool TryGet(string id, out CatalogEquipmentProfile result) { foreach (CatalogEquipmentProfile c in entries) if (c.Id == id) { result = c; return true; } result = null; return false; }
        /// <summary>
        /// Builds a new profile instance on each call instead of taking one from the catalog, and
        /// uses the caller's id as its Id. Two calls with the same arguments therefore return
        /// different objects.
        /// </summary>
        public static CatalogEquipmentProfile Legacy(SharedEquipmentKind kind, string id)
        {
            // A car without a catalog entry gets a machine-gun loadout with its own stats rather
            // than those of any catalog car.
            if (kind == SharedEquipmentKind.Car) return new CatalogEquipmentProfile(id,"Автомобиль","Car",kind,180f,true,7f,60f,120,1,44,20,S(2.75f,1.15f),CatalogEquipmentWeapon.MachineGun,.16f,16f,24f,0f,true);
            // An exosuit without a catalog entry gets the Impulse weapon with the same fire values
            // as E10 but different body stats.
            if (kind == SharedEquipmentKind.Exosuit) return new CatalogEquipmentProfile(id,"Экзоскелет","Exosuit",kind,260f,true,3.6f,60f,48,1,24,36,S(1.4f,2.1f),CatalogEquipmentWeapon.Impulse,.7f,45f,17f,1.2f,true);
            // Only Car and Exosuit have fallbacks; every other kind must be resolved through a
            // catalog ID.
            throw new ArgumentException("New equipment kind requires CatalogId.");
        }
    }
}
