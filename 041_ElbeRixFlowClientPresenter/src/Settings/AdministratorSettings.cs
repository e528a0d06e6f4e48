/*
 * Holds one administrator-supplied setting that may be absent and may be an int, a bool or a
 * string, together with a locked flag. Write stores it under the given key, picking PutInt,
 * PutBool or PutString by the case the value holds; an absent value writes nothing.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Settings
{
    public class AdministratorSettings
    {
        public AdministratorSettings(IMaybe<Either<int, bool, string>> value, 
                                     bool locked)
        {
            Value = value;
            Locked = locked;
        }

        public AdministratorSettings(Either<int, bool, string> value, 
                                     bool locked) 
            : this(value.ToSome(), locked)
        {
        }

        /// <summary>
        /// No value and not locked, so calling Write on it leaves the store unchanged.
        /// </summary>
        public static AdministratorSettings Empty() => new(Actually.No<Either<int, bool, string>>(), false);

        public IMaybe<Either<int, bool, string>> Value { get; }

        public bool Locked { get; }

        public void Write(string key, 
                          ISettingsStore store) => 
            Value.Switch(v => Write(key, v, store), Fun.Nop);

        private static void Write(string key, 
                                  Either<int, bool, string> value,
                                  ISettingsStore store) => 
            value.Switch(
                i => store.PutInt(key, i),
                b => store.PutBool(key, b),
                s => store.PutString(key, s)
            );
    }
}
