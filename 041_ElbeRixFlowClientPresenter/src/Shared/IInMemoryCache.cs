/*
 * String-keyed cache of T; Put returns a T and Clear takes one key.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface IInMemoryCache<T>
    {
        IMaybe<T> Get(string key);
        T Put(string key, T value);
        void Clear(string key);
    }
}
