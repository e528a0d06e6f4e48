/*
 * Holds an optional preference value that is an int, a bool or a string, together with a locked
 * flag, and writes that value into a preferences store under a caller-given key. When no value is
 * present, Write does nothing. Otherwise, the value's case picks the matching typed store method.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Preferences
{
    public class AdministratorPreference
    {
        public AdministratorPreference(IMaybe<Either<int, bool, string>> value, bool locked)
        {
            Value = value;
            Locked = locked;
        }

        public AdministratorPreference(Either<int, bool, string> value, bool locked) : this(
            value.ToSome(), locked)
        {
        }

        /// <summary>
        /// Has no value and is unlocked, so Write on it leaves the store untouched.
        /// </summary>
        public static AdministratorPreference Empty()
        {
            return new AdministratorPreference(Actually.No<Either<int, bool, string>>(), false);
        }

        public IMaybe<Either<int, bool, string>> Value { get; }

        public bool Locked { get; }

        public void Write(string key, IPreferencesStore store)
        {
            Value.Switch(
                v => Write(key, v, store),
                Fun.Nop
            );
        }

        /// <summary>
        /// Exactly one branch runs per value, so a key is written with a single type, for example
        /// an int 5 goes only through PutInt.
        /// </summary>
        private static void Write(string key, Either<int, bool, string> value, IPreferencesStore store)
        {
            value.Switch(
                i => store.PutInt(key, i),
                b => store.PutBool(key, b),
                s => store.PutString(key, s)
            );
        }
    }
}
