/*
 * Step view model that adds the model's client message, copied once at construction, to the shared
 * step state.
 */
namespace ElbeRix.Flow.Client.Core.ViewModels.Execution
{
  using ElbeRix.Flow.Common.Step;

  public class MachineStepViewModel : StepViewModelBase
  {
    public MachineStepViewModel(MachineStepModel model)
      : base(model)
    {
      this.ClientMessage = model.ClientMessage;
    }

    public string ClientMessage { get; private set; }
  }
}
