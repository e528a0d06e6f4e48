/*
 * Wraps a workflow record, together with the view models of its executions, for display. The
 * shorter constructor copies the executions into an observable collection and stores the record.
 * The longer one also resolves an icon path through the icon service, so a view model built with
 * the shorter one alone has a null path.
 */
namespace ElbeRix.Flow.Client.Core.ViewModels.Home
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using Cirrious.MvvmCross.ViewModels;
  using ElbeRix.Flow.Client.Core.Services.Interfaces;
  using ElbeRix.Flow.Common;

  public class WorkflowInfoViewModel : MvxNotifyPropertyChanged
  {
    private ObservableCollection<ExecutionInfoViewModel> executions;

    private string iconPath;
    private bool isEnabled = true;

    public WorkflowInfoViewModel(WorkflowInfo model, IEnumerable<ExecutionInfoViewModel> executions)
    {
      if (model == null)
      {
        throw new ArgumentNullException("model");
      }
      
      // The sequence is copied into a new collection, so a null sequence throws and later changes
      // to the source are not reflected here.
      this.executions = new ObservableCollection<ExecutionInfoViewModel>(executions);
      this.Model = model;
    }

    public WorkflowInfoViewModel(WorkflowInfo model, IClientIconService clientIconService, int iconSize, IEnumerable<ExecutionInfoViewModel> executions)
      : this(model, executions)
    {
      // A record without an icon name gets an empty path and no icon service call.
      this.IconPath = model.IconStringName != null ?
        clientIconService.GetIconPath(model.IconStringName, iconSize) :
        string.Empty;
    }

    public ObservableCollection<ExecutionInfoViewModel> Executions
    {
      get
      {
        return this.executions;
      }

      // Replacing the collection also announces ExecutionsCount, which is read from it.
      set
      {
        this.executions = value;
        this.RaisePropertyChanged(() => this.Executions);
        this.RaisePropertyChanged(() => this.ExecutionsCount);
      }
    }

    public int ExecutionsCount
    {
      get
      {
        return this.Executions.Count;
      }
    }

    public WorkflowInfo Model
    {
      get; 
      private set;
    }

    public bool IsEnabled
    {
      get { return this.isEnabled; }
      set { this.isEnabled = value; }
    }

    public string Category
    {
      get { return this.Model.Category; }
    }

    public string Title
    {
      get { return this.Model.Title; }
    }

    public string Description
    {
      get
      {
        if (!string.IsNullOrWhiteSpace(this.Model.Description))
        {
          return this.Model.Description;
        }

        // A blank or whitespace description falls back to the workflow path.
        return this.Model.Path;
      }
    }

    public string BackgroundColor
    {
      get
      {
        var backgroundColor = "#f2f2f2";
        if (!string.IsNullOrEmpty(this.Model.BackgroundColor))
        {
          backgroundColor = this.Model.BackgroundColor;
        }

        return backgroundColor;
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

    /// <summary>
    /// Re-announces the unchanged path so bindings read it again.
    /// </summary>
    public void RefreshWorkflowIcon()
    {
      this.RaisePropertyChanged(() => this.IconPath);
    }

    public string InstanceRule
    {
      get { return this.Model.InstanceRule; }
    }
  }
}
