/*
 * Fluent helper that fills one Android Bundle through chained With calls.
 */
using System;
using Android.OS;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    public class BundleBuilder
    {
        private readonly Bundle _bundle = new Bundle();

        public BundleBuilder WithString(string key, string value)
        {
            _bundle.PutString(key, value);
            return this;
        }

        public BundleBuilder WithGuid(string key, Guid value)
        {
            _bundle.PutGuid(key, value);
            return this;
        }

        public BundleBuilder WithInt(string key, int value)
        {
            _bundle.PutInt(key, value);
            return this;
        }

        public BundleBuilder WithBoolean(string key, bool value)
        {
            _bundle.PutBoolean(key, value);
            return this;
        }

        public Bundle Build()
        {
            // Returns the same instance each time, so With calls made after Build also change
            // bundles already handed out.
            return _bundle;
        }
    }
}
