/*
 * Turns the raw bytes of a BTLE value into a trinket, chosen by data type. Each integer type is
 * read from the start of the array into a numeric trinket, and Utf8Text decodes the whole array
 * into a string trinket.
 */
using System;
using System.Text;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Engine.Model.Triggers
{
    public static class BtleTriggerDataTypeExtensions
    {
        public static Trinket Parse(this BtleTriggerDataType dataType, byte[] data)
        {
            switch (dataType)
            {
                case BtleTriggerDataType.SInt8:
                    // The cast to sbyte makes the byte 0xFF read as -1.
                    return NumericTrinket.Create((sbyte) data[0]);

                case BtleTriggerDataType.SInt16:
                    // BitConverter reads in host byte order, so on a little-endian host the bytes
                    // 0x34 0x12 give 4660. Extra bytes are ignored, and an array that is too
                    // short, or null, throws. Trigger<T> reports that throw as a Conversion
                    // failure.
                    return NumericTrinket.Create(BitConverter.ToInt16(data, 0));

                case BtleTriggerDataType.SInt32:
                    return NumericTrinket.Create(BitConverter.ToInt32(data, 0));

                case BtleTriggerDataType.SInt64:
                    return NumericTrinket.Create(BitConverter.ToInt64(data, 0));

                case BtleTriggerDataType.UInt8:
                    // Without a cast, the byte 0xFF reads as 255.
                    return NumericTrinket.Create(data[0]);

                case BtleTriggerDataType.UInt16:
                    return NumericTrinket.Create(BitConverter.ToUInt16(data, 0));

                case BtleTriggerDataType.UInt32:
                    return NumericTrinket.Create(BitConverter.ToUInt32(data, 0));

                case BtleTriggerDataType.UInt64:
                    return NumericTrinket.Create(BitConverter.ToUInt64(data, 0));

                case BtleTriggerDataType.Utf8Text:
                    return StringTrinket.Create(Encoding.UTF8.GetString(data, 0, data.Length));

                // Any enum value not listed above throws instead of falling back to a default.
                default:
                    throw new ArgumentException("Unknown BTLE data type");
            }
        }
    }
}
