/*
 * Keeps widget and interface members referenced from compiled code. Each method subscribes to an
 * event, or reads and writes a property, on a type that MvvmCross binding reaches by reflection,
 * and the Xamarin linker keeps only members it sees referenced. None of these methods is called in
 * the code shown.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;
using Android.App;
using Android.Text;
using Android.Widget;
using Cirrious.CrossCore.IoC;
using Cirrious.MvvmCross.Droid.Views;

namespace ElbeRix.Flow.Client.Android
{
	public class LinkerPleaseInclude
	{
		public void Include (Button button)
		{
			// Appending an empty string touches both the getter and the setter of Text without
			// changing the value.
			button.Click += (s, e) => button.Text = button.Text + "";
		}

		public void Include (CheckBox checkBox)
		{
			checkBox.CheckedChange += (sender, args) => checkBox.Checked = !checkBox.Checked;
		}

		public void Include (Switch @switch)
		{
			@switch.CheckedChange += (sender, args) => @switch.Checked = !@switch.Checked;
		}

		public void Include (global::Android.Views.View view)
		{
			view.Click += (s, e) => view.ContentDescription = view.ContentDescription + "";
		}

		public void Include (TextView text)
		{
			text.TextChanged += (sender, args) => text.Text = text.Text + "";
			// Hint gets the same getter-and-setter touch as Text, but outside the handler, so it
			// runs when the method itself runs.
			text.Hint = text.Hint + "";
		}

		public void Include (CheckedTextView text)
		{
			text.TextChanged += (sender, args) => text.Text = text.Text + "";
			text.Hint = text.Hint + "";
		}

		public void Include (CompoundButton cb)
		{
			cb.CheckedChange += (sender, args) => cb.Checked = !cb.Checked;
		}

		public void Include (SeekBar sb)
		{
			// An integer has no no-op append, so adding 1 is what references both the Progress
			// getter and setter.
			sb.ProgressChanged += (sender, args) => sb.Progress = sb.Progress + 1;
		}

		public void Include (MvxActivity act)
		{
			act.Title = act.Title + "";
		}

        public void Include(INotifyCollectionChanged changed)
        {
            // The formatted string is thrown away; reading each event-args property is what keeps
            // it referenced.
            changed.CollectionChanged += (s, e) =>
                                         string.Format("{0}{1}{2}{3}{4}", e.Action, e.NewItems, e.NewStartingIndex, e.OldItems,
                                                       e.OldStartingIndex);
        }
		
		public void Include (ICommand command)
        {
      		// Subscribing to CanExecuteChanged and calling CanExecute and Execute keeps all three
      		// ICommand members referenced.
      		command.CanExecuteChanged += (s, e) =>
            {
                if (command.CanExecute (null)) {
					command.Execute (null);
				}
            };
		}
		
		public void Include (MvxPropertyInjector injector)
		{
			// Constructing the injector references its parameterless constructor; the assignment
			// to the parameter has no effect outside this method.
			injector = new MvxPropertyInjector ();
		}
		
		public void Include (INotifyPropertyChanged changed)
        {
			changed.PropertyChanged += (s, e) => {
				var s2 = e.PropertyName + "";
			};
		}
	}
}
