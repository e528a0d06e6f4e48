/*
 * Login screen view model: navigation supplies a user name, environment and language, which are
 * used to load the available credentials. The login command authenticates with these values and,
 * on success, clears navigation history, opens the home view with the serialized session and then
 * closes itself. Errors go through the error service, whose non-null result marks a failure. The
 * same three values are written to and read back from the saved state bundle so the screen can be
 * rebuilt.
 */
namespace ElbeRix.Flow.Client.Core.ViewModels
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Cirrious.MvvmCross.ViewModels;
  using ElbeRix.Flow.Client.Core.PresentationHints;
  using ElbeRix.Flow.Client.Core.Services.Interfaces;
  using ElbeRix.Flow.Client.Core.ViewModels.Helpers;
  using ElbeRix.Flow.Client.Core.ViewModels.Home;
  using ElbeRix.Flow.Common;
  using Newtonsoft.Json;

  public class LoginViewModel : MvxViewModel
  {
    private readonly IFlowClientService flowClientService;
    private readonly IErrorService errorService;
    private readonly IProgressService progressService;
    private string userName;
    private string environment;
    private string language;

    private IMvxCommand loginCommand;
    private IMvxCommand cancelCommand;

    private List<Credential> credentials = new List<Credential>();

    public LoginViewModel(IFlowClientService flowClientService, IErrorService errorService, IProgressService progressService)
    {
      if (flowClientService == null)
      {
        throw new ArgumentException("flowClientService");
      }

      if (errorService == null)
      {
        throw new ArgumentException("errorService");
      }

      if (progressService == null)
      {
        throw new ArgumentException("progressService");
      }

      this.flowClientService = flowClientService;
      this.errorService = errorService;
      this.progressService = progressService;
    }

    public List<Credential> Credentials
    {
      get { return this.credentials; }
      set
      {
        this.credentials = value;
        RaisePropertyChanged(() => this.Credentials);
      }
    }

    public IMvxCommand LoginCommand
    {
      get
      {
        // Created on first access and then reused, so its busy flag covers every binding to it.
        return this.loginCommand ??
          (this.loginCommand = new AsyncCommand(
              () => this.errorService.ReportOnError(this, async() =>
                {
                  // The progress service shows the message while the authentication task runs;
                  // Authenticate is called once here and its task is awaited twice below.
                  var sessionTask = this.progressService.WaitFor(
                    this.flowClientService.Authenticate(this.userName, this.environment, this.language, this.credentials), 
                    "Authenticating...");

                  var e = await this.errorService.ReportOnError(this, () => sessionTask);
                  // A reported error keeps the user on this screen and skips all navigation.
                  if (e != null)
                  {
                    return;
                  }

                  this.ChangePresentation(new ClearHistoryPresentationHint());
                  // The task has already completed at this point, so this await only takes its
                  // result.
                  var session = await sessionTask;
                  // TypeNameHandling.All writes type names into the JSON so the receiving view
                  // model can rebuild the session's concrete types.
                  this.ShowViewModel<HomeViewModel>(
                    new
                                    {
                                      session = JsonConvert.SerializeObject(
                                      session, 
                                      new JsonSerializerSettings()
                                        {
                                          TypeNameHandling = TypeNameHandling.All
                                        })
                                    });
                  // The login screen closes only after the home view has been requested.
                  this.Close(this);
                })));
      }
    }

    public IMvxCommand CancelCommand
    {
      get
      {
        return this.cancelCommand ??
          (this.cancelCommand = new MvxCommand(() => this.Close(this)));
      }
    }

    protected override async void InitFromBundle(IMvxBundle parameters)
    {
      this.userName = parameters.Data["userName"];
      this.environment = parameters.Data["environment"];
      this.language = parameters.Data["language"];

      var e = await this.errorService.ReportOnError(this, async() =>
      {
        // The credentials list is replaced as a whole through the property so the bound list is
        // notified.
        this.Credentials = (await this.flowClientService.GetCredentials(this.userName, this.environment)).ToList();
      });

      // If loading fails, the screen closes instead of showing an empty credentials list.
      if (e != null)
      {
        this.Close(this);
      }
    }

    /// <summary>
    /// Restoring repeats the full load, including the credentials request.
    /// </summary>
    protected override void ReloadFromBundle(IMvxBundle state)
    {
      this.InitFromBundle(state);
    }

    protected override void SaveStateToBundle(IMvxBundle bundle)
    {
      // These keys must match the ones read in InitFromBundle, or a restored screen gets missing
      // values.
      bundle.Data["userName"] = this.userName;
      bundle.Data["environment"] = this.environment;
      bundle.Data["language"] = this.language;
    }
  }
}
