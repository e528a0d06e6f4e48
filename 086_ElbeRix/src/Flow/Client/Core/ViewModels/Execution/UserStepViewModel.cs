/*
 * Presents one user step as a list of control view models built from the step model, and keeps
 * step-level state in sync with them. The Controls setter wires each control's events. Property
 * changes bubble up as IsComplete and WantsFullWidth notifications, MoveNextControl moves
 * selection past text blocks and headers, and BarcodeComplete feeds the scan routing. Scanning
 * walks an index over the selectable controls and gives scan focus to one at a time.
 * InitBarcodeScanning only acts once IsEnabled is true, and a scan into the last input control
 * moves on to the next task.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;
using ElbeRix.Flow.Common.Step;
using ElbeRix.Flow.Common.Step.Controls;

namespace ElbeRix.Flow.Client.Core.ViewModels.Execution
{
    public class UserStepViewModel : StepViewModelBase
	{
        public UserStepViewModel(UserStepModel model) : base(model)
		{
            // Assigning through the private setter rather than the field is what subscribes the
            // created controls' events.
            Controls = new ObservableCollection<ControlViewModelBase>(
                model.Controls.Select(c =>
                    ControlViewModelBase.Create(c, model.ExecutionGuid)));

            IsLastUserStep = model.IsLastUserStep;
            VisiblePinnedUserSteps = model.VisiblePinnedUserSteps;

			// ScannableControls must be filled before any scan method runs, because
			// CurrentScanControlOrNull reads its count.
			SetScanControls();
        }

        public bool WantsFullWidth
        {
            get { return Controls.Any(c => c.WantsFullWidth); }
        }

        private ObservableCollection<ControlViewModelBase> controls = new ObservableCollection<ControlViewModelBase>();
        public ObservableCollection<ControlViewModelBase> Controls
        {
	        get { return controls; }
	        private set
	        {
				if (value == null) throw new ArgumentNullException("value");
				// For the same instance, nothing is done, so handlers are never attached twice.
				if (controls == value) return;

				// Handlers are detached from the old controls before the swap so that they no
				// longer drive this step.
				foreach (var control in controls)
				{
					control.PropertyChanged -= ControlViewModelOnPropertyChanged;
					control.MoveNextControl -= SelectNextControl;
					control.BarcodeComplete -= BarcodeComplete;
				}
				controls.CollectionChanged -= ControlsOnCollectionChanged;

		        controls = value;
				controls.CollectionChanged += ControlsOnCollectionChanged;

				foreach (var control in controls)
				{
					control.PropertyChanged += ControlViewModelOnPropertyChanged;
					control.MoveNextControl += SelectNextControl;
					control.BarcodeComplete += BarcodeComplete;
				}

				RaisePropertyChanged(() => Controls);
	        }
        }

	    private void BarcodeComplete(object sender, string value)
	    {
		    HandleBarcodeScanned(value);
	    }

	    public List<Guid> VisiblePinnedUserSteps { get; private set; }

		private bool isEnabled;
	    public bool IsEnabled
	    {
			get { return isEnabled; }
			set
			{
				isEnabled = value;
				foreach (var control in Controls)
				{
					control.IsEnabled = value;
					var selectable = control as SelectableControlViewModelBase;
					// Disabling the step also clears scan focus. Enabling does not restore it,
					// which is left to InitBarcodeScanning.
					if (selectable != null && !isEnabled && selectable.HasScanFocus)
						selectable.HasScanFocus = false;
				}
				RaisePropertyChanged(() => IsEnabled);
			}
	    }

		public bool IsComplete { 
			get { return Controls.All(x => x.IsComplete); }
		}
		public bool IsBarcodeComplete { get { return true; } } 
		public bool IsLastUserStep { get; private set; }

	    private void ControlsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
	    {
		    if (notifyCollectionChangedEventArgs.OldItems != null)
		    {
			    // Controls added later get only the PropertyChanged relay here. ScannableControls
			    // is then rebuilt from the new contents.
			    foreach (var item in notifyCollectionChangedEventArgs.OldItems.Cast<ControlViewModelBase>())
			    {
					item.PropertyChanged -= ControlViewModelOnPropertyChanged;
				}
		    }

		    if (notifyCollectionChangedEventArgs.NewItems != null)
		    {
				foreach (var item in notifyCollectionChangedEventArgs.NewItems.Cast<ControlViewModelBase>())
				{
					item.PropertyChanged += ControlViewModelOnPropertyChanged;
			    }
		    }

			RaisePropertyChanged(() => IsComplete);
		    SetScanControls();
	    }
		
		private void ControlViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
	    {
		    if (propertyChangedEventArgs.PropertyName == "IsComplete")
			    RaisePropertyChanged(() => IsComplete);

			// A finished scan ends the step's input only when the current scan control is the last
			// input control.
			if (propertyChangedEventArgs.PropertyName == "ScanComplete" && CurrentScanControlOrNull == Controls.LastOrDefault(vm => vm.IsInputControl))
				CurrentScanControlOrNull.OnMoveNextTask();

			if (propertyChangedEventArgs.PropertyName == "WantsFullWidth")
				RaisePropertyChanged(() => WantsFullWidth);
		}

		public void SelectFirstControl(ControlViewModelBase invokeControl)
	    {
		    SelectNextControl(0, invokeControl);
	    }

		private void SelectNextControl(ControlViewModelBase invokeControl)
		{
			// For a control not in the list, IndexOf gives -1, so the search starts at 0.
			int index = Controls.IndexOf(invokeControl) + 1;
			SelectNextControl(index, invokeControl);
		}
		
		/// <summary>
		/// Skips text block and header controls and selects the first selectable one, stopping at
		/// any other kind. With three controls and the invoker at index 2, startIndex is 3 and the
		/// loop never runs, so the invoker moves to the next task. If instead the invoker is at 1
		/// and index 2 is a header, index reaches 3 but startIndex is 2, so nothing happens.
		/// </summary>
		private void SelectNextControl(int startIndex, ControlViewModelBase invokeControl)
		{
			int index = startIndex;
		    while (index != -1 && index < Controls.Count)
		    {
				var selectable = Controls[index] as SelectableControlViewModelBase;
			    if (selectable != null)
			    {
				    selectable.SelectControl(invokeControl);
				    return;
			    }
			    if (Controls[index] is TextBlockViewModel || Controls[index] is HeaderViewModel)
			    {
				    index++;
			    }
			    else break;
		    }

			if (index != -1 && index == Controls.Count && Controls.Count == startIndex)
				invokeControl.OnMoveNextTask();
		}

		private void SetScanControls()
		{
			ScannableControls = Controls.Where(c => c is SelectableControlViewModelBase).Cast<SelectableControlViewModelBase>().ToList();
		}

		private SelectableControlViewModelBase CurrentScanControlOrNull
		{
			get
			{
				// An index of -1, or one past the end of the list, yields null.
				if (currentScanControlIndex < 0 || currentScanControlIndex >= ScannableControls.Count())
					return null;
				return ScannableControls[currentScanControlIndex];
			}
		}
		
		List<SelectableControlViewModelBase> ScannableControls { get; set; }

		int currentScanControlIndex;
		public void SetCurrentScanControl(SelectableControlViewModelBase viewModel)
		{
			if (CurrentScanControlOrNull != null && CurrentScanControlOrNull != viewModel)
				CurrentScanControlOrNull.HasScanFocus = false;
			// A null control, or one not in ScannableControls, sets the index to -1, so no control
			// is current.
			currentScanControlIndex = ScannableControls.IndexOf(viewModel);
			if (viewModel != null)
				viewModel.HasScanFocus = true;
		}

		public void InitBarcodeScanning()
		{
			if(isEnabled)
			{
				// Scanning restarts at the first selectable control.
				currentScanControlIndex = 0;
				if (CurrentScanControlOrNull != null)
					CurrentScanControlOrNull.HasScanFocus = true;
			}
		}

		public void HandleBarcodeScanned(string value)
		{
			if (CurrentScanControlOrNull != null)
			{
				CurrentScanControlOrNull.HandleBarcodeScanned(value);
				// After the value is handed over, the step either finishes its input or passes
				// scan focus to the next selectable control.
				if (CurrentScanControlOrNull == Controls.LastOrDefault(vm => vm.IsInputControl))
					CurrentScanControlOrNull.OnMoveNextTask();
				else
					SetNextScanControl();
			}
		}

		private void SetNextScanControl()
		{
			// Only reached when a current control exists. Stepping past the last control leaves
			// the index out of range, so later scans are ignored until the index is reset.
			CurrentScanControlOrNull.HasScanFocus = false;
			currentScanControlIndex++;
			if (CurrentScanControlOrNull != null)
				CurrentScanControlOrNull.HasScanFocus = true;
		}
    }
}
