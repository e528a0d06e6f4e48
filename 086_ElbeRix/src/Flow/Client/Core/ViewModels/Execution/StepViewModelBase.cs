/*
 * Common base for step view models: identity, name and end-of-flow data are read straight from the
 * wrapped step model, while status and error message are held here and announced to bindings on
 * change. The static Create picks the concrete view model from the model's class name, so each
 * step model type maps to a view model class in this namespace, with a fallback for unmatched
 * types.
 */
namespace ElbeRix.Flow.Client.Core.ViewModels.Execution
{
  using System;
  using Cirrious.MvvmCross.ViewModels;
  using ElbeRix.Flow.Common.Step;
  using ElbeRix.Flow.Common.Step.Controls;

  public abstract class StepViewModelBase : MvxNotifyPropertyChanged
  {
    private StepModelBase model;

    private StepStatus stepStatus;
    private string errorMessage;

    protected StepViewModelBase(StepModelBase model)
    {
      this.model = model;
    }

    public bool IsStatusRunning
    {
      get { return this.Status == StepStatus.Running; }
    }

    public bool IsStatusDeferred
    {
      get { return  this.Status == StepStatus.Deferred; }
    }

    public bool IsStatusFaulted
    {
      get { return this.Status == StepStatus.Faulted; }
    }

    public bool IsStatusCompleted
    {
      get { return this.Status == StepStatus.Completed; }
    }

    public StepStatus Status
    {
      get
      {
        return this.stepStatus;
      }

      set
      {
        this.stepStatus = value;
        
        // property changed.
        this.RaisePropertyChanged(() => this.Status);
        // IsReversible and the four IsStatus flags are computed from the status, so each must be
        // re-announced here or bound views keep stale values.
        this.RaisePropertyChanged(() => this.IsReversible);
        this.RaisePropertyChanged(() => this.IsStatusRunning);
        this.RaisePropertyChanged(() => this.IsStatusDeferred);
        this.RaisePropertyChanged(() => this.IsStatusFaulted);
        this.RaisePropertyChanged(() => this.IsStatusCompleted);
      }
    }

    public Guid StepGuid
    {
      get { return this.model.Guid; }
    }

    public Guid StepInstanceGuid
    {
      get { return this.model.InstanceGuid; }
    }

    public string Name
    {
      get { return this.model.Name; }
    }

    public bool IsEOF
    {
      get { return this.model.IsEOF; }
    }

    public bool IsReversible
    {
      // A step is reversible when its model says so, and also whenever it has faulted or been
      // deferred, whatever the model flag.
      get { return this.model.IsReversible || this.stepStatus == StepStatus.Faulted || this.stepStatus == StepStatus.Deferred; }
    }

    public string ErrorMessage
    {
      get
      {
        return this.errorMessage;
      }
      
      set
      {
        this.errorMessage = value;
        this.RaisePropertyChanged(() => this.ErrorMessage);
      }
    }

    public static StepViewModelBase Create(StepModelBase stepModel)
    {
      // The type name is built from the model's class name: MachineStepModel becomes MachineStep,
      // then MachineStepViewModel in this namespace, and every occurrence of Model in the name is
      // removed. Without an assembly name, Type.GetType searches only the calling assembly and the
      // core library.
      var type = Type.GetType("ElbeRix.Flow.Client.Core.ViewModels.Execution." + stepModel.GetType().Name.Replace("Model", "") + "ViewModel");
      if (type == null)
      {
        // A model with no matching class gets a generic view model instead of an error.
        return new UnknownStepViewModel(stepModel);
      }

      // The found type needs a public constructor that takes the model, or CreateInstance throws.
      return (StepViewModelBase)Activator.CreateInstance(type, new object[] { stepModel });
    }
  }
}
