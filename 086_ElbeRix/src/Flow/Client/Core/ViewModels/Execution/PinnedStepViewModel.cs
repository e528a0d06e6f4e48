/*
 * Observable holder for a step's identity guids, a visibility flag and a list of control view
 * models, raising change notifications so bound views update.
 */
namespace ElbeRix.Flow.Client.Core.ViewModels.Execution
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Cirrious.MvvmCross.ViewModels;
  using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;
  using ElbeRix.Flow.Common.Step.Controls;

  public class PinnedStepViewModel : MvxNotifyPropertyChanged
  {
    private bool visible;
    private List<ControlViewModelBase> controls = new List<ControlViewModelBase>();

    /// <summary>
    /// The guids are fixed after construction, and the Controls list starts out empty.
    /// </summary>
    public PinnedStepViewModel(IEnumerable<Control> controls, Guid stepGuid, Guid stepInstanceGuid)
    {
      this.StepGuid = stepGuid;
      this.StepInstanceGuid = stepInstanceGuid;
    }

    public Guid StepGuid { get; private set; }

    public Guid StepInstanceGuid { get; private set; }

    public bool Visible
    {
      get { return this.visible; }
      set
      {
        this.visible = value;
        this.RaisePropertyChanged(() => this.Visible);
      }
    }

    public IEnumerable<ControlViewModelBase> Controls
    {
      get
      {   
        return this.controls;
      }
      
      // Null is rejected, and the input is copied with ToList so later changes to the source
      // sequence do not alter the bound list.
      private set
      {
        if (value == null)
        {
          throw new ArgumentNullException("value");
        }

        this.controls = value.ToList();
        this.RaisePropertyChanged(() => this.Controls);
      }
    }
  }
}
