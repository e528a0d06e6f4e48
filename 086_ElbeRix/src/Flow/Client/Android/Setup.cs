/*
 * Configures MvvmCross startup on Android. CreateApp registers the error, progress and dialog
 * services as singletons and only then creates the core App, so they are in the container before
 * App exists. The framework also takes its trace sink and view presenter from the factory
 * overrides here. FillTargetFactories adds named custom binding targets after the framework's
 * defaults.
 */
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Bindings.Target;
using Cirrious.MvvmCross.Binding.Bindings.Target.Construction;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Target;
using Cirrious.MvvmCross.Droid.Platform;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.Android.Services;
using ElbeRix.Flow.Client.Core.Services.Interfaces;

namespace ElbeRix.Flow.Client.Android
{
    public class Setup : MvxAndroidSetup
    {
		public Setup (Context applicationContext) : base(applicationContext)
		{
		}
		
   		protected override IMvxApplication CreateApp ()
        {
			// Each service is registered as one shared instance, created here, so every resolve of
			// the interface returns that same object.
			Mvx.RegisterSingleton(typeof (IErrorService), new AndroidErrorService ());
			Mvx.RegisterSingleton(typeof (IProgressService), new AndroidProgressService ());
			Mvx.RegisterSingleton(typeof (IDialogService), new AndroidDialogService ());
			return new ElbeRix.Flow.Client.Core.App ();
		}

        protected override IMvxTrace CreateDebugTrace()
        {
            // Trace output goes to DebugTrace, which discards it.
            return new DebugTrace();
        }

        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
			return new AndroidViewPresenter ();
        }

		protected override void FillTargetFactories (IMvxTargetBindingFactoryRegistry registry)
		{
			// The base call registers the standard targets first; each call below maps a binding
			// name to a factory that builds the binding for a view of the given type.
			base.FillTargetFactories (registry);

				// Long Click
				registry.RegisterFactory(new MvxCustomBindingFactory<View>("LongClick", (view) =>
				{
					// LongClick and LongClick2 both build a LongClickEventBinding, so a single
					// view can bind two long-click targets under different names.
					return new LongClickEventBinding(view);
				}));

				// Long Click
				registry.RegisterFactory(new MvxCustomBindingFactory<View>("LongClick2", (view) =>
				{
					return new LongClickEventBinding(view);
				}));


	            //// Click
	            registry.RegisterFactory(new MvxCustomBindingFactory<View>("Click", (view) =>
	            {
	                // Click and Click2 both build a ClickEventBinding, mirroring the long-click
	                // pair above.
	                return new ClickEventBinding(view);
	            }));

	            // Click 2
	            registry.RegisterFactory(new MvxCustomBindingFactory<View>("Click2", (view) =>
	            {
	                return new ClickEventBinding(view);
	            }));
				
				// ImageBytes
				registry.RegisterFactory(new MvxCustomBindingFactory<ImageView>("ImageBytes", (view) =>
				{
					// The type argument is ImageView, so ImageBytes applies to image views, while
					// most names here take any View.
					return new ImageBytesBinding(view);
				}));
				
				// Background
				registry.RegisterFactory(new MvxCustomBindingFactory<View>("BackgroundId", (view) =>
				{
					// BackgroundId and BackgroundColor are separate names with separate binding
					// classes for the same View type.
					return new BackgroundBinding(view);
				}));		

				// Background
				registry.RegisterFactory(new MvxCustomBindingFactory<View>("BackgroundColor", (view) =>
				{
					return new BackgroundColorBinding(view);
				}));
				
				// IsEnabled
				registry.RegisterFactory(new MvxCustomBindingFactory<View>("IsEnabledColor", (view) =>
				{
					return new IsEnabledColorBinding(view);
				}));	

				// IsEnabled
				registry.RegisterFactory(new MvxCustomBindingFactory<TextView>("IsEnabledTextColor", (view) =>
				{
					// Registered for TextView, unlike IsEnabledColor above, which takes any View.
					return new IsEnabledTextColorBinding(view);
				}));
				
				// IsSelected
				registry.RegisterFactory(new MvxCustomBindingFactory<View>("IsSelectedColor", (view) =>
				{
					return new IsSelectedColorBinding(view);
				}));		
				
				// IsVisible
				registry.RegisterFactory(new MvxCustomBindingFactory<ImageView>("IsVisible", (view) =>
				{
					// IsVisible is registered for ImageView only, not for View in general.
					return new IsVisibleBinding(view);
				}));
		}
        	
    }

}
