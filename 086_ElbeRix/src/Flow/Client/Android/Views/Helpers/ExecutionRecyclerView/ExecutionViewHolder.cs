/*
 * Base holder for execution list items. It binds a data context through its binding context and
 * runs the click and long-click commands against that context. It also animates items: each new
 * item slides up from below while fading in, and each removed item slides up out of the list. The
 * container is held weakly. If it has been collected, the parent height used by the animations
 * becomes 0. Detach and attach calls cache the data context and restore it later.
 */
using System;
using System.Windows.Input;
using Android.Support.V7.Widget;
using Android.Views;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using RecyclerViewAnimators.Animators.Holder;
using Android.Support.V4.View;
using Android.Widget;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.ExecutionRecyclerView
{
    public class ExecutionViewHolder : AnimateViewHolder, IMvxBindingContextOwner
    {
        /// <summary>
        /// Holds the data context while the holder is detached. OnAttachedToWindow restores it from
        /// here.
        /// </summary>
        private object cachedDataContext;
        private ICommand click;
        private ICommand longClick;
        /// <summary>
        /// These flags make sure each view event handler is added only once, however often a
        /// command is assigned.
        /// </summary>
        private bool clickOverloaded;
        private bool longClickOverloaded;

        /// <summary>
        /// Held weakly so the holder does not keep the recycler view alive.
        /// </summary>
        private  WeakReference<RecyclerView> container;

        public ExecutionViewHolder(View itemView, IMvxAndroidBindingContext context,RecyclerView container) : base(itemView)
        {
            BindingContext = context;
            this.container = new WeakReference<RecyclerView>(container);
        }

        /// <summary>
        /// Returns 0 once the recycler view has been collected, so the slide distances shrink to
        /// the item's own height or to nothing.
        /// </summary>
        private int ParentHeight
        {
            get
            {
                RecyclerView parent = null;
                if (container.TryGetTarget(out parent))
                {
                    return parent.Height;
                }
                return 0;
            }
        }

        public override void PreAnimateAddImpl()
        {
            // The item starts half the parent height plus its own height below its place. With a
            // parent of 1000 and an item of 200, it starts 700 px lower and transparent.
            ViewCompat.SetTranslationY(ItemView, ParentHeight/2+ItemView.Height);
            ViewCompat.SetAlpha(ItemView, 0.0f);
        }

        public override void AnimateAddImpl(IViewPropertyAnimatorListener listener)
        {
            // The item slides back to its place and fades in over 300 ms. The listener lets the
            // item animator know when the animation ends.
            ViewCompat.Animate(ItemView)
           .TranslationY(0.0f)
           .Alpha(1.0f)
           .SetDuration(300)
           .SetListener(listener)
           .Start();

        }

        public override void PreAnimateRemoveImpl()
        {
            // Removal starts from the resting position and full opacity.
            ViewCompat.SetTranslationY(ItemView, 0);
            ViewCompat.SetAlpha(ItemView, 1);
        }

        public override void AnimateRemoveImpl(IViewPropertyAnimatorListener listener)
        {
            // The item moves up by the whole parent height over 300 ms. Its alpha does not change.
            ViewCompat.Animate(ItemView)
           .TranslationY(-ParentHeight)
           .SetDuration(300)
           .SetListener(listener)
           .Start();

        }
        /// <summary>
        /// Forwarded to the binding context, which must implement IMvxDataConsumer, or both
        /// accessors throw.
        /// </summary>
        public object DataContext
        {
            get { return ((IMvxDataConsumer)BindingContext).DataContext; }
            set { ((IMvxDataConsumer)BindingContext).DataContext = value; }
        }
        public IMvxBindingContext BindingContext { get; set; }
        
        /// <summary>
        /// This is a plain method, not a view callback. It restores the cached context only if
        /// nothing has been set since the detach.
        /// </summary>
        public virtual void OnAttachedToWindow()
        {
            if (cachedDataContext != null && DataContext == null)
            {
                DataContext = cachedDataContext;
            }
        }

        public void OnDetachedFromWindow()
        {
            // The context is cached and then cleared, so the bindings stop updating while the item
            // is off-screen.
            cachedDataContext = DataContext;
            DataContext = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clears all bindings, drops the cached context and removes the event handlers
                // added by the click setters.
                BindingContext.ClearAllBindings();
                this.cachedDataContext = null;

                if (ItemView != null)
                {
                    ItemView.Click -= OnItemViewOnClick;
                    ItemView.LongClick -= OnItemLongClick;
                }
            }

            base.Dispose(disposing);
        }
        public ICommand Click
        {
            get { return click; }
            set
            {
                // Assigning null keeps the event handler attached. ExecuteCommandOnItem then does
                // nothing.
                click = value;
                if (click != null)
                    EnsureClickOverloaded();
            }
        }
        private void EnsureClickOverloaded()
        {
            if (clickOverloaded)
                return;
            clickOverloaded = true;
            ItemView.Click += OnItemViewOnClick;
        }



        private void OnItemViewOnClick(object sender, EventArgs args)
        {
            // The command is read at click time, so a later assignment takes effect without
            // re-subscribing.
            ExecuteCommandOnItem(Click);
        }

        public ICommand LongClick
        {
            get { return longClick; }
            set
            {
                longClick = value;
                if (longClick != null)
                    EnsureLongClickOverloaded();
            }
        }

        private void EnsureLongClickOverloaded()
        {
            if (longClickOverloaded)
                return;

            longClickOverloaded = true;
            ItemView.LongClick += OnItemLongClick;
        }
        private void OnItemLongClick(object sender, View.LongClickEventArgs e)
        {
            ExecuteCommandOnItem(LongClick);
        }

        /// <summary>
        /// Runs the command with the current data context as its parameter. It does nothing when
        /// the command or the context is null, or when CanExecute refuses.
        /// </summary>
        protected virtual void ExecuteCommandOnItem(ICommand command)
        {
            if (command == null)
                return;

            var dataContext = DataContext;
            if (dataContext == null)
                return;

            if (!command.CanExecute(dataContext))
                return;

            command.Execute(dataContext);
        }
    }
}
