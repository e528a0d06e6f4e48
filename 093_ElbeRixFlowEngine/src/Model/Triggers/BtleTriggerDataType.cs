/*
 * Data types a Btle trigger value can take: unsigned and signed integers from 8 to 64 bits, or
 * UTF-8 text.
 */
using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Model.Triggers
{
    public enum BtleTriggerDataType
    {
        UInt8 = 0,
        UInt16 = 1,
        UInt32 = 2,
        UInt64 = 3,
        SInt8 = 4,
        SInt16 = 5,
        SInt32 = 6,
        SInt64 = 7,
        Utf8Text = 8
    }
}
