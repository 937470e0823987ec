/*
 * View of one element of SettingsPreferences.campaignChoices, with the same fields and conversions
 * as SaveData2_SettingsChoice under its own schema path.
 */
using System;
using Syvotix.Contracts060;
using Syvotix.Runtime;

namespace Syvotix.Save060
{
    public sealed class SaveData2_SettingsPreferences_campaignChoices_items : FrozenSaveDto060
    {
        public SaveData2_SettingsPreferences_campaignChoices_items(JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc2#/$defs/SettingsPreferences/properties/campaignChoices/items", value, lifetime, false) { }

        public String Context { get { return Field("Context").AsString(); } }

        public String DeviceIdentity
        {
            get
            {
                JsonValue060 field = Field("DeviceIdentity");
                return field == null || field.Kind == JsonKind060.Null ? null : field.AsString();
            }
        }

        /// <summary>
        /// CharacterId, like DeviceIdentity above, yields null when missing or JSON null; only a
        /// non-null entry is converted.
        /// </summary>
        public String CharacterId
        {
            get
            {
                JsonValue060 field = Field("CharacterId");
                return field == null || field.Kind == JsonKind060.Null ? null : field.AsString();
            }
        }

        /// <summary>
        /// Input and Ordinal are required Int32 reads whose bounds are the full Int32 range.
        /// </summary>
        public Int32 Input { get { return Field("Input").AsInt32(Int32.MinValue, Int32.MaxValue); } }

        public Int32 Ordinal { get { return Field("Ordinal").AsInt32(Int32.MinValue, Int32.MaxValue); } }
    }
}
