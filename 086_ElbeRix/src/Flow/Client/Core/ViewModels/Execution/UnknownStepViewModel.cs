/*
 * Fallback step view model that exposes only the shared base state; the factory uses it when no
 * class matches a step model.
 */
namespace ElbeRix.Flow.Client.Core.ViewModels.Execution
{
  using Cirrious.MvvmCross.ViewModels;
  using ElbeRix.Flow.Common.Step;
  using ElbeRix.Flow.Common.Step.Controls;

  public class UnknownStepViewModel : StepViewModelBase
  {
    public UnknownStepViewModel(StepModelBase model)
      : base(model)
    {
    }
  }
}
