/*
 * Shows and hides a progress overlay on the main execution activity for machine steps.
 * ShowMachineStep must come first, because it stores the overlay frame that the other methods use,
 * and it starts a 500 ms one-shot timer that makes the frame visible. AddMachinStep sets the
 * current message, starts the spinning icon and stops the hide timer. UpdateMachineStatus adds a
 * row for each step and restarts the hide timer. HideMachineStep also restarts it, and when it
 * fires it hides the overlay, clears the rows and resets the animation flag. Timer callbacks run
 * on pool threads, so all view changes go through RunOnUiThread.
 */
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using ElbeRix.Flow.Client.Android.ExecutionManager.Activities;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.MvvmCross.Services.Interfaces;
using ElbeRix.Flow.Client.Core.ViewModels.Execution;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;

namespace ElbeRix.Flow.Client.Android.Services
{
    public class AndroidMachineStepService : IMachineStepService
    {
        /// <summary>
        /// Null until ShowMachineStep finds the frame; SetStatusText and StartAnimation read it
        /// without a check.
        /// </summary>
        private FrameLayout machineLayout;
        /// <summary>
        /// Stops the Visible change from being posted again while the overlay is up; the show timer
        /// sets it and the UI thread clears it on hide.
        /// </summary>
        private bool isShowing;
        private readonly Timer showTimer;
        private readonly Timer hideTimer;
        private LinearLayout machineStepContainer;
        private bool animationStarted;
        private IMvxAndroidCurrentTopActivity topActvitiyResolver;

        public AndroidMachineStepService()
        {
            // The one-argument Timer starts idle; it only fires after RestartTimer gives it a due
            // time.
            showTimer = new Timer(_ =>
            {
                ShowMachineOverlay();
            });

            hideTimer = new Timer(_ =>
            {
                HideMachineOverlay();
            });

            // Resolved once, but Activity is read on each call, so the checks follow whichever
            // activity is on top at that moment.
            topActvitiyResolver = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
        }

        public void AddMachinStep(MachineStepViewModel machineStep)
        {
            // Steps only go to MainExecutionActivity; with any other top activity the call is
            // ignored.
            if(!(topActvitiyResolver.Activity is MainExecutionActivity activity))
            {
                return;
            }
            
            activity.RunOnUiThread(() =>
            {
                SetStatusText(machineStep.ClientMessage);
                StartAnimation();
            });

            // Stops the hide timer so the overlay stays up while a step runs, even if an earlier
            // hide was pending.
            InfiniteTimer(hideTimer);
        }

        public void UpdateMachineStatus(MachineStepViewModel machineStep)
        {
            if (!(topActvitiyResolver.Activity is MainExecutionActivity activity))
            {
                return;
            }
            
            activity.RunOnUiThread(() =>
            {
                SetStatusText("Working...");

                var inflater = (LayoutInflater)activity.GetSystemService(Context.LayoutInflaterService);
                var machineStepView = inflater.Inflate(Resource.Layout.machine_step_view, null);

                machineStepView.DoById<TextView>(Resource.Id.machineStepItemClientMessage, clientMessage =>
                {
                    clientMessage.Text = machineStep.ClientMessage;
                });

                // Only fulfilled steps get the success icon; other rows keep the icon from the
                // layout.
                if (machineStep.Status == StepStatus.Fullfilled)
                {
                    machineStepView.DoById<ImageView>(Resource.Id.machineStepItemStatusIcon, statusIcon =>
                    {
                        statusIcon.SetBackgroundResource(Resource.Drawable.SuccessIcon);
                    });
                }
                
                // Stored in a field so HideMachineOverlay can remove the rows later.
                machineStepContainer = machineLayout.FindViewById<LinearLayout>(Resource.Id.machineStepsLayout);
                machineStepContainer.AddView(machineStepView);
            });

            // The overlay hides 500 ms after the last update unless another AddMachinStep stops
            // the timer first.
            RestartTimer(hideTimer);
        }

        public void ShowMachineStep()
        {
            if (!(topActvitiyResolver.Activity is MainExecutionActivity activity))
            {
                return;
            }
            
            machineLayout = activity.FindViewById<FrameLayout>(Resource.Id.machineStepContainer);
            // Restarting pushes the show back, so three calls 200 ms apart show the overlay once,
            // 500 ms after the last call.
            RestartTimer(showTimer);
        }

        private void ShowMachineOverlay()
        {
            if (!isShowing)
            {
                if(!(topActvitiyResolver.Activity is MainExecutionActivity activity))
                {
                    return;
                }
                activity.RunOnUiThread(() =>
                {
                    machineLayout.Visibility = ViewStates.Visible;
                });

                isShowing = true;
            }
        }

        public void HideMachineStep()
        {
            RestartTimer(hideTimer);
        }

        private void HideMachineOverlay()
        {
            // If ShowMachineStep never ran there is no frame to hide.
            if (machineLayout != null)
            {
                if (!(topActvitiyResolver.Activity is MainExecutionActivity activity))
                {
                    return;
                }
                activity.RunOnUiThread(() =>
                {
                    machineLayout.Visibility = ViewStates.Gone;
                    isShowing = false;

                    // The container is only set after the first status update, so it may still be
                    // null.
                    machineStepContainer?.RemoveAllViews();

                    // Reset so that the next AddMachinStep starts the spinner again.
                    animationStarted = false;
                });
            }
        }

        private void SetStatusText(string clientMessage)
        {
            machineLayout.DoById<TextView>(Resource.Id.machineStepCurrentMessage, statusText =>
            {
                statusText.Text = clientMessage;
            });
        }

        private void StartAnimation()
        {
            // Set once per showing, so later steps do not restart the rotation.
            if (!animationStarted)
            {
                machineLayout.DoById<ImageView>(Resource.Id.machineStepCurrentIcon, stausIcon =>
                {
                    stausIcon.SetBackgroundResource(Resource.Drawable.WorkIcon);

                    // Spins 0 to 360 degrees around the icon's centre, with pivots at half its
                    // width and height.
                    var circularAnimation = new RotateAnimation(0, 360, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f);
                    // One full turn every 5000 ms at a steady speed, repeated until the view is
                    // hidden.
                    circularAnimation.Duration = 5000;
                    circularAnimation.Interpolator = new LinearInterpolator();
                    circularAnimation.RepeatCount = RotateAnimation.Infinite;
                    circularAnimation.RepeatMode = RepeatMode.Restart;

                    stausIcon.StartAnimation(circularAnimation);
                });

                animationStarted = true;


            }
        }

        private void RestartTimer(Timer timer)
        {
            // Due in 500 ms with a period of 0, so the timer fires once and does not repeat.
            timer.Change(500, 0);
        }

        private void InfiniteTimer(Timer timer)
        {
            // A due time and period of -1 (Timeout.Infinite) stops the timer without disposing it.
            timer.Change(-1, -1);
        }
    }   
}
