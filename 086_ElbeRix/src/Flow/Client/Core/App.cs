/*
 * Sets up the app and chooses its first screen. Initialize registers services, subscribes to
 * lost-session messages and registers AppStart. AppStart.Start then broadcasts a configuration
 * request and opens either EnterViewModel, with any MDM configuration, or HomeViewModel restored
 * from the saved session state. A lost-session message, whenever it arrives, reports the error,
 * clears navigation history and returns the user to EnterViewModel.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.IoC;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Views;
using ElbeRix.Flow.Client.Core.Services.Interfaces;
using ElbeRix.Flow.Common;
using ElbeRix.Flow.Client.Core.Messages;
using ElbeRix.Flow.Client.Core.ViewModels;
using Newtonsoft.Json;
using ElbeRix.Flow.Client.Core.PresentationHints;
using ElbeRix.Flow.Common.Exceptions;


namespace ElbeRix.Flow.Client.Core
{
    public class App : MvxApplication
    {
        System.IDisposable lostSessionSubscription;

        public override async void Initialize()
        {
            // register services
            this.CreatableTypes()
                .EndingWith("Service")
                .AsInterfaces()
                .RegisterAsLazySingleton();

            // subscribe to lost session messages
            this.lostSessionSubscription = Mvx.Resolve<IMvxMessenger>().SubscribeOnMainThread<LostSessionMessage>((msg) => {
                var viewDispatcher = (IMvxViewDispatcher)MvxSingleton<IMvxMainThreadDispatcher>.Instance;
                viewDispatcher.RequestMainThreadAction(async () => {
                    await Mvx.Resolve<IErrorService>().ReportError(null,
                                                                   new InvalidSessionException(msg.Token),
                                                                   "Someone has logged in with the same user name on another device. You will now be logged out.",
                                                                   null,
                                                                   null,
                                                                   null);
                    // History is cleared before EnterViewModel is shown, so back navigation cannot
                    // return to screens of the lost session.
                    viewDispatcher.ChangePresentation(new ClearHistoryPresentationHint());
                    viewDispatcher.ShowViewModel(new MvxViewModelRequest(typeof(EnterViewModel), null, null, null));
                });
            });
            // register app start hint
            RegisterAppStart(new AppStart());
        }
    }

    public class AppStart : MvxNavigatingObject, IMvxAppStart
    {
        public AppStart()
        {
        }

        public async void Start(object hint = null)
        {
            // send broadcast message to flow manager requesting the configuration
            var msg = new Intent("se.elberix.flow.CONFIG_REQUEST");
            msg.AddFlags(ActivityFlags.NewTask);
            // IncludeStoppedPackages lets the broadcast reach receivers in apps that are installed
            // but stopped.
            msg.AddFlags(ActivityFlags.IncludeStoppedPackages);
            global::Android.App.Application.Context.SendBroadcast(msg);

            var clientService = Mvx.Resolve<IFlowClientService>();

            // check if the client has saved state
            if (await clientService.HasSavedState() == false) {
                // check if there is an MDM configuration
                if (await clientService.HasMDMConfiguration()) {
                    // if there is, pass it on to the enter view
                    var config = await clientService.ReadMDMConfiguration();
                    ShowViewModel<EnterViewModel>(new MvxBundle(config), null);
                } else {
                    ShowViewModel<EnterViewModel>();
                }
            } else {
                Tuple<Session, bool> state;
                try {
                    state = await clientService.GetSavedState();
                } catch {
                    ShowViewModel<EnterViewModel>();
                    return;
                }
                // isOffline travels as "True" or "False". The session is serialized with
                // TypeNameHandling.Objects, so type names are written and the receiver can rebuild
                // the concrete types.
                var sessionBundle = new MvxBundle(new Dictionary<string, string> {
                    { "isOffline", state.Item2.ToString() },
                    { "session", JsonConvert.SerializeObject(state.Item1, new JsonSerializerSettings {
                        TypeNameHandling = TypeNameHandling.Objects
                    }) }
                });
                ShowViewModel<HomeViewModel>(
                    sessionBundle
                );
            }
        }
    }
}
