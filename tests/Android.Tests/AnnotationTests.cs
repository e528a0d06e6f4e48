using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Android.NG.Execution;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;
using Ids = ElbeRix.Flow.Client.Android.NG.Resource.Id;

namespace Android.Tests;

public class AnnotationTests(ServerFixture server) : IClassFixture<ServerFixture>
{
    [Fact]
    public async Task APhotoInTheGalleryIsAnnotatedAndSentChanged()
    {
        // The next lane shows the photos.
        var workflow = HandedOn("Photos",
            new FileGalleryItemTemplate("photos", null, false, TemplateString.Empty, LocalizedTemplateString.FromString("en", "Photos"),
                FileGalleryUploadMode.MultipleUploads, [], ImageSizeMode.Original, ReloadMergeStrategy.KeepMyChanges),
            w => new UserStep(w, [], false, false, 0, TemplateString.Empty, false, null,
                new FileGalleryItemTemplate("shown", new VariableUsage(WorkflowVariable.VariableType.Table, ["photos"]), false, TemplateString.Empty,
                    LocalizedTemplateString.FromString("en", "Photos"), FileGalleryUploadMode.NoUpload, [], ImageSizeMode.Original, ReloadMergeStrategy.KeepMyChanges)));
        await server.Publish(workflow);
        var home = LoginTests.LogIn(server.Address);
        Platform.Features.Add(PackageManager.FeatureCameraAny);
        var execution = HomeTests.Open(home, "Photos");

        // The gallery's add button takes a photo with the camera.
        QueueWhitePhoto();
        App.Until(() => Find(execution, Ids.NewFileButton) != null);
        Looper.Run(() => Find(execution, Ids.NewFileButton).PerformClick());
        App.Until(() => Platform.Dialogs.OfType<AlertDialog>().Any());
        Looper.Run(() => Platform.Dialogs.OfType<AlertDialog>().Last().Click(DialogButtonType.Positive));

        // A long press on its tile opens the annotation screen.
        App.Until(() => Find(execution, Ids.FileView) != null);
        AnnotateAndSend(execution, () => Find(execution, Ids.FileView).PerformLongClick());
    }

    [Fact]
    public async Task APhotoOfACameraControlIsAnnotatedFromItsPreviewAndSentChanged()
    {
        var execution = await CameraPhotoTaken("Camera");
        AnnotateAndSend(execution, () => Find(execution, Ids.cameraImage).PerformClick());
    }

    [Fact]
    public async Task MarkupDrawnBeforeTheUserLeavesTheAnnotationScreenAndReturnsIsSent()
    {
        var execution = await CameraPhotoTaken("Away");
        AnnotateAndSend(execution, () => Find(execution, Ids.cameraImage).PerformClick(), leaveAndReturn: true);
    }

    /// <summary>
    /// The next lane ends returning the photo. The control's take button takes a photo, shown in its preview;
    /// a tap on the preview opens the annotation screen.
    /// </summary>
    private async Task<Activity> CameraPhotoTaken(string title)
    {
        var workflow = HandedOn(title,
            new CameraInputItemTemplate("photo", LocalizedTemplateString.FromString("en", "Photo"), ReloadMergeStrategy.KeepMyChanges),
            w => new EndStep(w, ["photo"], Guid.Empty, Guid.Empty, null));
        await server.Publish(workflow);
        var home = LoginTests.LogIn(server.Address);
        Platform.Features.Add(PackageManager.FeatureCameraAny);
        var execution = HomeTests.Open(home, title);
        QueueWhitePhoto();
        App.Until(() => Find(execution, Ids.cameraTakeButton) != null);
        Looper.Run(() => Find(execution, Ids.cameraTakeButton).PerformClick());
        App.Until(() => ((ImageView)Find(execution, Ids.cameraImage)).Drawable != null);
        return execution;
    }

    /// <summary>Another screen over the annotation screen, as when the user leaves the app briefly.</summary>
    private class Elsewhere : Activity;

    /// <summary>
    /// Two lanes: the user's step asks with the control, Send hands it over, and the next lane's step uses
    /// the photo (so the hand-over sends it).
    /// </summary>
    private static FlowWorkflow HandedOn(string title, InteractionItemTemplate ask, Func<FlowWorkflow, WorkflowStep> next)
    {
        var workflow = new FlowWorkflow(title, false, false, [], Guid.NewGuid(), Guid.NewGuid(), [new Lane(LaneMode.OnlineOnly), new Lane(LaneMode.OnlineOnly)]);
        var start = workflow.AddEntryPoint(new UserEntryPoint(workflow));
        var step = new UserStep(workflow, [], false, false, 0, TemplateString.Empty, false, null, ask);
        var handover = new HandoverStep(workflow, [], false, null, null, null, null) { Lane = workflow.Lanes.Last() };
        start.Connection = new Connection(step);
        step.Connections.Add(new UserStepConnection(LocalizedTemplateString.FromString("en", "Send"), TemplateString.Empty, handover, true, false));
        var used = next(workflow);
        used.Lane = workflow.Lanes.Last();
        handover.Connection = new Connection(new PickupStep(workflow) { Lane = workflow.Lanes.Last(), Connection = new Connection(used) });
        return workflow;
    }

    private static View Find(Activity activity, int id) => App.Tree(activity.ContentView).FirstOrDefault(v => v.Id == id);

    /// <summary>The camera takes its next photo of a white scene.</summary>
    private static void QueueWhitePhoto()
    {
        var white = Bitmap.CreateBitmap(8, 8, Bitmap.Config.Argb8888);
        white.EraseColor(Color.White);
        lock (CameraActivity.Queued) CameraActivity.Queued.Enqueue(white);
    }

    /// <summary>
    /// The open action shows the annotation screen, where a finger draws a line across (then, if asked, the
    /// user leaves the screen and returns) and the menu's item saves it; back on the execution, Send hands it over. The server keeps the annotated photo: the line
    /// is red across the white.
    /// </summary>
    private void AnnotateAndSend(Activity execution, Action open, bool leaveAndReturn = false)
    {
        var before = Directory.GetFiles(server.TreasureFolder);
        var sent = server.State.Executions.Count();
        Looper.Run(open);
        App.Until(() => Platform.Top is AnnotationActivity a && a.OptionsMenu != null && ((ViewGroup)Find(a, Ids.fragment_container)).ChildCount > 0);
        var annotation = Platform.Top;
        Looper.Run(() =>
        {
            var editor = ((ViewGroup)Find(annotation, Ids.fragment_container)).GetChildAt(0);
            foreach (var (action, x) in new[] { (MotionEventActions.Down, 0f), (MotionEventActions.Move, 4f), (MotionEventActions.Up, 7f) })
                editor.OnTouchEvent(new MotionEvent(action, x, 3));
        });
        if (leaveAndReturn)
        {
            Looper.Run(() => annotation.StartActivity(new Intent(annotation, typeof(Elsewhere))));
            App.Until(() => Platform.Top is Elsewhere);
            Looper.Run(() => Platform.Top.Finish());
            App.Until(() => Platform.Top == annotation);
        }
        Looper.Run(() => annotation.OnOptionsItemSelected(annotation.OptionsMenu.FindItem(Ids.clear)));
        App.Until(() => Platform.Top == execution);
        Looper.Run(() => App.Text(execution, "Send").PerformClick());

        App.Until(() => server.State.Executions.Count() > sent);
        var stored = BitmapFactory.DecodeFile(Directory.GetFiles(server.TreasureFolder).Except(before).Single());
        Assert.Equal([Color.Red, Color.Red, Color.White], new[] { stored.GetPixel(0, 3), stored.GetPixel(7, 3), stored.GetPixel(7, 4) }.Select(p => new Color(p)));
        Assert.Empty(App.Crashes);
    }
}
