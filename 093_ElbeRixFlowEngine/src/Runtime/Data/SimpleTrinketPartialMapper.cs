/*
 * Holds handlers for the four simple trinket kinds and completes them into a full TrinketMapper.
 * Else fills each of the remaining five handler slots with one fallback.
 */
namespace ElbeRix.Flow.Engine.Runtime.Data
{
    using System;

    public class SimpleTrinketPartialMapper<T>
        {
            public SimpleTrinketPartialMapper(
                Func<StringTrinket,  T> onString, 
                Func<NumericTrinket, T> onNumeric,
                Func<BooleanTrinket, T> onBoolean, 
                Func<DateTimeTrinket, T> onDateTime)
            {
                this.OnString = onString;
                this.OnNumeric = onNumeric;
                this.OnBoolean = onBoolean;
                this.OnDateTime = onDateTime;
            }

            public Func<StringTrinket,  T> OnString { get; private set; }
            public Func<NumericTrinket, T> OnNumeric { get; private set; }
            public Func<BooleanTrinket, T> OnBoolean { get; private set; }
            public Func<DateTimeTrinket, T> OnDateTime { get; private set; }

            public TrinketMapper<T> Else(Func<T> fallback)
            {
                // Each extra slot ignores its argument and calls fallback anew every time it is
                // used, so the fallback runs lazily per mapped value.
                return new TrinketMapper<T>(
                    this.OnString, 
                    this.OnNumeric, 
                    this.OnBoolean, 
                    this.OnDateTime,
                    _ => fallback(),
                    _ => fallback(),
                    _ => fallback(),
                    _ => fallback(),
                    _ => fallback()
                );
            }
        }
}
