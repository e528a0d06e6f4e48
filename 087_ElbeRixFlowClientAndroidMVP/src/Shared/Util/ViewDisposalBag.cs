using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Util {
    // Explanation. If we rebinds a cell, we would rather quickly bind over previous view instead of deleting + creating a view.
    // This turns out to be a bit tricky, because views, when bound, are cached in the child views to the view they were bound to.
    // But! Undocumented! They were, i.e. also cached in any adpator that extended the ViewHolder class. To avoid this, the ViewDisposalBag was created. 
    
    internal sealed class ViewDisposalBag : IViewFinder, IDisposable {
        /// <summary>
        /// Lookups run against either a view subtree or a whole activity.
        /// </summary>
        private Either<View, Activity> Root { get; }

        /// <summary>
        /// Null means the bag has been disposed. Lookups then return null instead of searching.
        /// </summary>
        private Dictionary<int, View>? Retained { get; set; } = new Dictionary<int, View>();

        public ViewDisposalBag(View root) {
            Root = root;
        }

        public ViewDisposalBag(Activity root) {
            Root = root;
        }

        /// <summary>
        /// The first lookup for an id is cached, and later calls return the same view. A null
        /// result is not stored, so a miss is searched again next time.
        /// </summary>
        private TView FindAndRetain<TView>(int id) where TView : View => (TView) Retained.GetOrAddIfNotNull(id, () => Find(id));

        private View Find(int id) => Root.Match(view => view.FindViewById(id), activity => activity.FindViewById(id));

        public TView View<TView>(int id) where TView : View => Retained != null ? FindAndRetain<TView>(id) : default;

        public void Dispose() {
            if (Retained != null) {
                // Disposes the managed wrappers of every view the bag handed out. None of them can
                // be used after this.
                foreach (var view in Retained.Values) view.Dispose();
                Retained = null;
            }
            // There is no finalizer shown, so this call has no effect here.
            GC.SuppressFinalize(this);
        }

        public bool IsDestroyed() => Retained == null;
    }
}
