/*
 * Lists the weapons available as catalog equipment, with None as the default for no weapon.
 */
namespace Syvotix
{
    public enum CatalogEquipmentWeapon
    {
        None,
        MachineGun,
        HornShotgun,
        Plasma,
        EarthShell,
        FirePipe,
        IceVolley,
        Rocket,
        Impulse,
        Fists,
        Drill,
        EnergyBlade,
        MicroRocket,
        BlockBomb
    }
}
