/*
 * Tells subclasses whether their view is entered for the first time or rebuilt from saved state.
 * OnSaveInstanceState writes a marker flag, and OnViewStateRestored reads it back, so
 * InitializationMode gives a meaningful answer only after view state has been restored.
 */
using Android.OS;
using AndroidX.Fragment.App;
using ElbeRix.Flow.Client.Presenter;
using System;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
	public abstract class FragmentBase : Fragment
	{
		public FragmentBase()
		{
		}

		protected FragmentBase(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public FragmentBase(int contentLayoutId) : base(contentLayoutId)
		{
		}

		bool WasRecreated { get; set; }

		public override void OnSaveInstanceState(Bundle outState)
		{
			outState.PutBoolean("se.elberix.flow.ng.is_recreating_state", true);
			base.OnSaveInstanceState(outState);
		}

		public override void OnViewStateRestored(Bundle savedInstanceState)
		{
			// On first creation the bundle is null, giving false and thus EnteringView.
			WasRecreated = savedInstanceState?.GetBoolean("se.elberix.flow.ng.is_recreating_state") ?? false;
			base.OnViewStateRestored(savedInstanceState);
		}

		protected Presenter.InitializationMode InitializationMode() => WasRecreated ? Presenter.InitializationMode.RecreatingView : Presenter.InitializationMode.EnteringView;
	}
}
