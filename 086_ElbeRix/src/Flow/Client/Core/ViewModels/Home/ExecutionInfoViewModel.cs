/*
 * Wraps an execution record for display: most properties read or write the record directly, while
 * the icon path is resolved once through the icon service at construction. The status and task
 * status setters also announce IsInProgress, which is computed from both, and replacing the whole
 * record announces every property.
 */
namespace ElbeRix.Flow.Client.Core.ViewModels.Home
{
  using System;
  using Cirrious.MvvmCross.ViewModels;
  using ElbeRix.Flow.Client.Core.Services.Interfaces;
  using ElbeRix.Flow.Common;

  public class ExecutionInfoViewModel : MvxNotifyPropertyChanged
  {
    private ExecutionInfo model;
    private string iconPath;
    private bool isEnabled = true;

    public ExecutionInfoViewModel(ExecutionInfo model, IClientIconService clientIconService, int iconSize)
    {
      if (model == null)
      {
        throw new ArgumentNullException("model");
      }

      this.Model = model;
      // A record without an icon name gets an empty path, and the icon service is not called.
      this.IconPath = model.IconStringName != null ?
        clientIconService.GetIconPath(model.IconStringName, iconSize) :
        string.Empty;
    }

    public ExecutionInfo Model
    {
      get
      {
        return this.model;
      }

      set
      {
        this.model = value;
        // Every property reads through the record, so all of them may change when it is swapped.
        this.RaiseAllPropertiesChanged();
      }
    }

    public bool IsEnabled
    {
      get { return this.isEnabled; }
      set { this.isEnabled = value; }
    }

    public Guid Guid
    {
      get { return this.Model.Guid; }
    }

    public string WorkflowName
    {
      get { return this.Model.WorkflowName; }
    }

    public string DisplayName
    {
      get
      {
        // Falls back from display name to workflow description to workflow name, treating blank or
        // whitespace text as missing; for example, a display name of " " with a description of
        // "Nightly" shows "Nightly".
        if (!string.IsNullOrWhiteSpace(this.Model.DisplayName))
        {
          return this.Model.DisplayName;
        }

        if (!string.IsNullOrWhiteSpace(this.Model.WorkflowDescription))
        {
          return this.Model.WorkflowDescription;
        }

        return this.Model.WorkflowName;
      }
      set
      {
        this.Model.DisplayName = value;
      }
    }

    public DateTime Created
    {
      get { return this.Model.Created; }
    }

    public DateTime LastAccessed
    {
      get
      {
        return this.Model.LastAccessed;
      }
      
      set
      {
        this.Model.LastAccessed = value;
      }
    }

    public bool IsInProgress
    {
      get 
      {
        // Scheduled and running executions count as in progress, and so does a canceled one while
        // its task status is anything but None.
        return this.Status == ExecutionInfo.ExecutionStatus.ScheduledExecution ||
               this.Status == ExecutionInfo.ExecutionStatus.Running ||
               (this.Status == ExecutionInfo.ExecutionStatus.Canceled && this.TasksStatus != ExecutionInfo.TaskStatus.None);
      }
    }

    public ExecutionInfo.ExecutionStatus Status
    {
      get { return this.Model.Status; }
      set
      {
        this.Model.Status = value;
        // IsInProgress depends on Status, so it is announced along with it.
        this.RaisePropertyChanged(() => this.IsInProgress);
        this.RaisePropertyChanged(() => this.Status);
      }
    }

    public ExecutionInfo.TaskStatus TasksStatus
    {
      get { return this.Model.TasksStatus; }
      set
      {
        this.Model.TasksStatus = value;
        // IsInProgress also depends on the task status.
        this.RaisePropertyChanged(() => this.IsInProgress);
        this.RaisePropertyChanged(() => this.TasksStatus);
      }
    }

    public string IconStringName
    {
      get { return this.Model.IconStringName; }
    }

    public string IconPath
    {
       get
       {
        return this.iconPath;
       }
       
       set
       {
         this.iconPath = value;
         this.RaisePropertyChanged(() => this.IconPath);
       }
    }

    public string BackgroundColor
    {
      get
      {
        // Fixed default, used when the record's color is null or empty.
        var backgroundColor = "#f2f2f2";
        if (!string.IsNullOrEmpty(this.Model.BackgroundColor))
        {
          backgroundColor = this.Model.BackgroundColor;
        }

        return backgroundColor;
      }
    }
  }
}
