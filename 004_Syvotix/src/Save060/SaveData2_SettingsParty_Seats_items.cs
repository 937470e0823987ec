/*
 * View of one element of the SettingsParty Seats array, matching SaveData2_SettingsPartySeat field
 * for field under its own schema path.
 */
using System;
using Syvotix.Contracts060;
using Syvotix.Runtime;

namespace Syvotix.Save060
{
    public sealed class SaveData2_SettingsParty_Seats_items : FrozenSaveDto060
    {
        public SaveData2_SettingsParty_Seats_items(JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc2#/$defs/SettingsParty/properties/Seats/items", value, lifetime, false) { }

        public String ProfileId { get { return Field("ProfileId").AsString(); } }

        public String Name { get { return Field("Name").AsString(); } }

        public String CharacterId { get { return Field("CharacterId").AsString(); } }

        public String DeviceIdentity
        {
            get
            {
                JsonValue060 field = Field("DeviceIdentity");
                // Returns null for a missing or JSON-null DeviceIdentity, so only non-null values
                // are passed to AsString.
                return field == null || field.Kind == JsonKind060.Null ? null : field.AsString();
            }
        }

        public Boolean RandomCharacter { get { return Field("RandomCharacter").AsBoolean(); } }

        public Int32 Role { get { return Field("Role").AsInt32(Int32.MinValue, Int32.MaxValue); } }

        public Int32 DesiredInput { get { return Field("DesiredInput").AsInt32(Int32.MinValue, Int32.MaxValue); } }

        public Int32 Team { get { return Field("Team").AsInt32(Int32.MinValue, Int32.MaxValue); } }
    }
}
