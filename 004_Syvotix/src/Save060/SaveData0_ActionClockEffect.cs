/*
 * Exposes one saved action clock effect as read-only typed properties over a JSON value, and each
 * getter re-reads its field on every access. The owner id may be absent or JSON null, and then it
 * reads as null. The effect id, factor and remaining value are read without any null check.
 */
using System;
using Syvotix;
using Syvotix.Audio;
using Syvotix.Campaign;
using Syvotix.Contracts060;
using Syvotix.Progression;
using UnityEngine;

namespace Syvotix.Save060
{
    /// <summary>
    /// Generated typed DTO from doc0#/$defs/ActionClockEffect.
    /// </summary>
    public sealed class SaveData0_ActionClockEffect : FrozenSaveDto060
    {
        /// <summary>
        /// Passes the schema path this type maps to, plus an optional lease, to the base class.
        /// </summary>
        public SaveData0_ActionClockEffect(JsonValue060 value, SaveDtoLease060 lifetime = null) : base("doc0#/$defs/ActionClockEffect", value, lifetime) { }
        public string sourceOwnerId { get { var value = Field("sourceOwnerId"); return value is not null && value.Kind != JsonKind060.Null ? value.AsString() : null; } }
        public Guid sourceEffectId => ContractDomains060.Uuid(Field("sourceEffectId").AsString());
        /// <summary>
        /// Bounds of float.MinValue and float.MaxValue let AsSingle accept the whole float range,
        /// so no narrower limit is applied here.
        /// </summary>
        public float factor => Field("factor").AsSingle(float.MinValue, float.MaxValue);
        public float remaining => Field("remaining").AsSingle(float.MinValue, float.MaxValue);
    }
}
