/*
 * Lays out an execution's steps, bound through StepAdapter, which picks a template from the
 * wrapped step's type and raises DataSetChanged after each notification. Views built with the
 * user-step template are reported as page breaks to the base HeadTailLayout.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Cirrious.MvvmCross.Binding.Droid.Views;
using ElbeRix.Flow.Client.Core.ViewModels.Execution;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
    public class StepsLinearLayout : HeadTailLayout
    {
        public class StepAdapter : MvxAdapter, IMvxAdapterWithChangedEvent
        {
            public StepAdapter(Context context)
                : base(context)
            {
            }

            public StepAdapter(Context context, Cirrious.MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext bindingContext)
                : base(context, bindingContext)
            {
            }

            public event System.EventHandler<System.Collections.Specialized.NotifyCollectionChangedEventArgs> DataSetChanged;

            /// <summary>
            /// The parameterless form becomes a Reset notification, so both overloads raise
            /// DataSetChanged.
            /// </summary>
            public override void NotifyDataSetChanged()
            {
                this.NotifyDataSetChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
            }

            public override void NotifyDataSetChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
            {
                // Base handling runs before the event is raised.
                base.NotifyDataSetChanged(e);
                var handler = this.DataSetChanged;
                if (handler != null)
                {
                    handler(this, e);
                }
            }

            protected override View GetBindableView(View convertView, object source, int templateId)
            {
                // Every source must be a WithCommand<StepViewModelBase>, or the hard cast throws.
                // Steps that are neither user nor machine steps get the generic step layout.
                var item = ((Core.ViewModels.Helpers.WithCommand<StepViewModelBase>)source).Item;
                if (item is UserStepViewModel)
                {
                    templateId = Resource.Layout.list_item_step_user;
                }
                else if (item is MachineStepViewModel)
                {
                    templateId = Resource.Layout.list_item_step_machine;
                }
                else
                {
                    templateId = Resource.Layout.list_item_step;
                }

                return base.GetBindableView(convertView, source, templateId);
            }
        }

        public StepsLinearLayout(Context context, IAttributeSet attrs)
            : base(context, attrs, new StepAdapter(context))
        {
        }

        public StepsLinearLayout(Context context, IAttributeSet attrs, IMvxAdapterWithChangedEvent adapter)
            : base(context, attrs, adapter)
        {
        }

        protected override bool IsPageBreakView(View view)
        {
            // Assumes each child is an MvxListItemView; any other view makes the as-cast yield
            // null, and the TemplateId access then throws.
            return (view as Cirrious.MvvmCross.Binding.Droid.Views.MvxListItemView).TemplateId == Resource.Layout.list_item_step_user;
        }
    }
}
