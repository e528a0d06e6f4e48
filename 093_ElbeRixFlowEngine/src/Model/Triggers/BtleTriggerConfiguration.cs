/*
 * Holds the service Guid, the characteristic Guid and the data type that define a BTLE trigger.
 */
using System;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Triggers
{
    public class BtleTriggerConfiguration : ITypeConvertable
    {
        public Guid ServiceUuid { get; }
        public Guid CharacteristicUuid { get; }
        public BtleTriggerDataType DataType { get; }

        public BtleTriggerConfiguration(Guid serviceUuid, Guid characteristicUuid, BtleTriggerDataType dataType)
        {
            ServiceUuid = serviceUuid;
            CharacteristicUuid = characteristicUuid;
            DataType = dataType;
        }

        /// <summary>
        /// Gives an empty string trinket for Utf8Text and a numeric trinket holding a null decimal
        /// for every other data type. The default therefore follows the same text-or-number split
        /// as Parse.
        /// </summary>
        public Trinket GetDefault() => DataType == BtleTriggerDataType.Utf8Text
            ? StringTrinket.Create("")
            : NumericTrinket.Create(default(decimal?));
    }
}
