/*
 * A linear layout that holds a flattened CheckListSubTaskView and hands it the sub-task view model
 * from its own wrapper view model.
 */
using System;

using Android.App;
using Android.Content;
using Android.Util;

using Cirrious.MvvmCross.Binding.Droid.Views;

using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;


namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls.Subtasks
{
	public class CheckListSubTaskWrapperView : MvxLinearLayout
	{
		CheckListSubTaskView _subTaskView;

		public CheckListSubTaskWrapperView(Activity activity, IAttributeSet attrs)
			: base(activity, attrs)
		{
			// Passing true makes the fragment inflate the CheckListItemDetails layout instead of
			// SubTaskItemDetails.
			_subTaskView = new CheckListSubTaskView(true);
			throw new NotImplementedException("Implemenent subflow rendering");
		}

		protected override void OnFinishInflate()
		{
			base.OnFinishInflate();
		}

		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();
			// ViewModel must be assigned before the view is attached, since its SubTaskViewModel
			// is read here.
			_subTaskView.ViewModel = ViewModel.SubTaskViewModel;
		}

		public CheckListSubTaskWrapperViewModel ViewModel { get; set; }
	}
}
