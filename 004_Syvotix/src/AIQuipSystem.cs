/*
 * Declares bot goals and the situations that can prompt a bot quip.
 */
namespace Syvotix
{
    public enum BotGoal { Engage, Flee, Guard, Travel, Rescue }

    public enum BotQuipContext { WeaponSpotted, WeaponAcquired, EquipmentBoarded, Attack, Ambush, Retreat, Rally, AllyDown, Rescue, Victory }
}
