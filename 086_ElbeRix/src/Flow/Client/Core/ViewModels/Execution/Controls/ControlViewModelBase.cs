/*
 * Base class for the control view models of a step execution. It holds bindable IsEnabled and
 * WantsFullWidth flags, virtual defaults that subclasses override for labels, completeness and
 * output, and events that controls raise to ask their host to move on. Create maps a control model
 * to its view model by name: "Model" is removed from the model's class name, "ViewModel" is
 * appended, and the type is looked up in this namespace. For example, DatePicker maps to
 * DatePickerViewModel, which is built through its constructor that takes the model. An unmatched
 * name produces a TextBlockViewModel with the prompt "Error" instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Cirrious.MvvmCross.ViewModels;
using ElbeRix.Connector.Data;

namespace ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls
{
	public abstract class ControlViewModelBase : MvxNotifyPropertyChanged, IDisposable
	{
		public Guid ExecutionGuid { get; set; }
		private bool isEnabled;
		private bool wantsFullWidth;

		public virtual bool HasExternalLabel { get { return false; } }

		public virtual string ExternalLabelText { get { return null; } }

		public bool IsEnabled 
		{ 
			get { return this.isEnabled; } 
			set 
			{ 
				this.isEnabled = value;
				RaisePropertyChanged(() => this.IsEnabled);
			} 
		}

		public bool WantsFullWidth
		{
			get { return this.wantsFullWidth; }
			set
			{
				this.wantsFullWidth = value;
				RaisePropertyChanged(() => this.WantsFullWidth);
			}
		}

		public virtual bool IsComplete
		{
			get { return true; }
		}

		public virtual bool AutoStep
		{
			get { return false; }
		}

		public virtual bool IsInputControl
		{
			get { return true; }
		}

		/// <summary>
		/// The default output pairs a null key with a null value; controls that publish data
		/// override it with their target name.
		/// </summary>
		public virtual KeyValuePair<string, Trinket> Output
		{
			get { return new KeyValuePair<string, Trinket>(null, null); }
		}

		public delegate void MoveNextControlEventHandler(ControlViewModelBase invokeControl);
		public event MoveNextControlEventHandler MoveNextControl;

		public event EventHandler<string> BarcodeComplete;

		public delegate void MoveNextTaskEventHandler(ControlViewModelBase invokeControl);
		public event MoveNextTaskEventHandler MoveNextTask;

		public async virtual Task SayHello()
		{
		}

		/// <summary>
		/// The control passes itself, so one handler can serve many controls. The null check lets
		/// the call run with no subscribers.
		/// </summary>
		public void OnMoveNextControl()
		{
			if (this.MoveNextControl != null)
				this.MoveNextControl.Invoke(this);
		}

		public void OnMoveNextTask()
		{
			if (this.MoveNextTask != null)
				this.MoveNextTask.Invoke(this);
		}

		public virtual void Dispose()
		{
		}

		public static ControlViewModelBase Create(Flow.Common.Step.Controls.Control model, Guid executionGuid)
		{
			var type = Type.GetType("ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls." + model.GetType().Name.Replace("Model", "") + "ViewModel");
			if (type == null)
				return new TextBlockViewModel(new Common.Step.Controls.TextBlock { Prompt = "Error" });

			// Throws MissingMethodException when the matched type has no public constructor that
			// accepts this model.
			var vm = (ControlViewModelBase)Activator.CreateInstance(type, model);
			vm.ExecutionGuid = executionGuid;
			return vm;
		}

		public void OnBarcodeComplete(string value)
		{
			if (this.BarcodeComplete != null)
				this.BarcodeComplete(this, value);
		}
	}
}
