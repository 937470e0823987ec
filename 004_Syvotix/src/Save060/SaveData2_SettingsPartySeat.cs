/*
 * View of one party seat at doc2#/$defs/SettingsPartySeat, with the same fields and conversions as
 * SaveData2_SettingsParty_Seats_items but bound to the $defs path. Every getter reads the JSON on
 * access, and DeviceIdentity is the only field with a null path.
 */
using System;
using Syvotix.Contracts060;
using Syvotix.Runtime;

namespace Syvotix.Save060
{
    public sealed class SaveData2_SettingsPartySeat : FrozenSaveDto060
    {
        public SaveData2_SettingsPartySeat(JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc2#/$defs/SettingsPartySeat", value, lifetime, false) { }

        public String ProfileId { get { return Field("ProfileId").AsString(); } }

        public String Name { get { return Field("Name").AsString(); } }

        /// <summary>
        /// CharacterId is required here, unlike in SaveData2_SettingsChoice, where it may be null.
        /// </summary>
        public String CharacterId { get { return Field("CharacterId").AsString(); } }

        public String DeviceIdentity
        {
            get
            {
                JsonValue060 field = Field("DeviceIdentity");
                return field == null || field.Kind == JsonKind060.Null ? null : field.AsString();
            }
        }

        public Boolean RandomCharacter { get { return Field("RandomCharacter").AsBoolean(); } }

        /// <summary>
        /// Role, DesiredInput and Team are plain Int32 reads with the full range as bounds, so
        /// these limits accept values of either sign.
        /// </summary>
        public Int32 Role { get { return Field("Role").AsInt32(Int32.MinValue, Int32.MaxValue); } }

        public Int32 DesiredInput { get { return Field("DesiredInput").AsInt32(Int32.MinValue, Int32.MaxValue); } }

        public Int32 Team { get { return Field("Team").AsInt32(Int32.MinValue, Int32.MaxValue); } }
    }
}
