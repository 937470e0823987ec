/*
 * View of one settings choice at doc2#/$defs/SettingsChoice, whose field names are capitalized,
 * unlike the doc0 views. Context, Input and Ordinal are required, while DeviceIdentity and
 * CharacterId may be missing or JSON null.
 */
using System;
using Syvotix.Contracts060;
using Syvotix.Runtime;

namespace Syvotix.Save060
{
    public sealed class SaveData2_SettingsChoice : FrozenSaveDto060
    {
        public SaveData2_SettingsChoice(JsonValue060 value, SaveDtoLease060 lifetime = null)
            : base("doc2#/$defs/SettingsChoice", value, lifetime, false) { }

        public String Context { get { return Field("Context").AsString(); } }

        public String DeviceIdentity
        {
            get
            {
                JsonValue060 field = Field("DeviceIdentity");
                // A missing field and a JSON null both return null; only a non-null value reaches
                // AsString.
                return field == null || field.Kind == JsonKind060.Null ? null : field.AsString();
            }
        }

        public String CharacterId
        {
            get
            {
                JsonValue060 field = Field("CharacterId");
                return field == null || field.Kind == JsonKind060.Null ? null : field.AsString();
            }
        }

        public Int32 Input { get { return Field("Input").AsInt32(Int32.MinValue, Int32.MaxValue); } }

        public Int32 Ordinal { get { return Field("Ordinal").AsInt32(Int32.MinValue, Int32.MaxValue); } }
    }
}
