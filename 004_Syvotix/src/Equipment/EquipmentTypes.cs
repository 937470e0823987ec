/*
 * Declares equipment kinds, hit zones and damage stages, ordered from Intact at 0 to Destroyed at
 * 4.
 */
namespace Syvotix.Equipment
{
    public enum EquipmentDamageStage
    {
        Intact,
        Scratched,
        Damaged,
        Critical,
        Destroyed
    }

    public enum EquipmentHit
    {
        Hull,
        WeakPoint,
        Pilot
    }

    public enum EquipmentKind
    {
        Car,
        Tank,
        Exosuit,
        Jetpack,
        Glider
    }
}
