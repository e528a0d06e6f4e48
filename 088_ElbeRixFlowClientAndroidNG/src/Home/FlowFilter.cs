/*
 * Adapts a HomeSearchProvider to Android's Filter. PerformFiltering runs the provider's search for
 * the typed text and copies the hits into a JavaList. PublishResults then hands that list to the
 * callback given at construction.
 */
namespace ElbeRix.Flow.Client.Android.NG.Home
{
    using System;
    using global::Android.Runtime;
    using global::Android.Widget;
    using Java.Lang;
    using ElbeRix.Flow.Client.Presenter.Home;
    using ElbeRix.Framework.Util;

    public class FlowFilter : Filter
    {
        private readonly HomeSearchProvider _homeSearchProvider;
        private readonly Action<JavaList<HomeSearchResult>> _notifyFilterChange;

        public FlowFilter(HomeSearchProvider homeSearchProvider, Action<JavaList<HomeSearchResult>> notifyFilterChange)
        {
            _homeSearchProvider = homeSearchProvider;
            _notifyFilterChange = notifyFilterChange;
        }

        protected override FilterResults PerformFiltering(ICharSequence constraint)
        {
            // A null constraint yields results whose Values is null. PublishResults ignores those,
            // so the shown list stays unchanged.
            if (constraint == null)
            {
                return new FilterResults();
            }

            // FilterResults.Values takes a Java object, so the hits are copied into a JavaList one
            // by one.
            JavaList<HomeSearchResult> javaResultList = new JavaList<HomeSearchResult>();
            _homeSearchProvider.Search(constraint.ToString()).ForEach(item => javaResultList.Add(item));

            return new FilterResults
            {
                Values = javaResultList,
                Count = javaResultList.Count
            };
        }

        protected override void PublishResults(ICharSequence constraint, FilterResults results)
        {
            if (results?.Values != null)
            {
                _notifyFilterChange((JavaList<HomeSearchResult>)results.Values);
            }
        }
    }
}
