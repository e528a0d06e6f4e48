using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Views;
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
        var workflow = new FlowWorkflow("Photos", false, false, [], Guid.NewGuid(), Guid.NewGuid(), [new Lane(LaneMode.OnlineOnly), new Lane(LaneMode.OnlineOnly)]);
        var start = workflow.AddEntryPoint(new UserEntryPoint(workflow));
        var ask = new UserStep(workflow, [], false, false, 0, TemplateString.Empty, false, null,
            new FileGalleryItemTemplate("photos", null, false, TemplateString.Empty, LocalizedTemplateString.FromString("en", "Photos"),
                FileGalleryUploadMode.MultipleUploads, [], ImageSizeMode.Original, ReloadMergeStrategy.KeepMyChanges));
        var handover = new HandoverStep(workflow, [], false, null, null, null, null) { Lane = workflow.Lanes.Last() };
        start.Connection = new Connection(ask);
        ask.Connections.Add(new UserStepConnection(LocalizedTemplateString.FromString("en", "Send"), TemplateString.Empty, handover, true, false));
        // The next lane shows the photos, so the hand-over sends them.
        var show = new UserStep(workflow, [], false, false, 0, TemplateString.Empty, false, null,
            new FileGalleryItemTemplate("shown", new VariableUsage(WorkflowVariable.VariableType.Table, ["photos"]), false, TemplateString.Empty,
                LocalizedTemplateString.FromString("en", "Photos"), FileGalleryUploadMode.NoUpload, [], ImageSizeMode.Original, ReloadMergeStrategy.KeepMyChanges)) { Lane = workflow.Lanes.Last() };
        handover.Connection = new Connection(new PickupStep(workflow) { Lane = workflow.Lanes.Last(), Connection = new Connection(show) });
        await server.Publish(workflow);
        var home = LoginTests.LogIn(server.Address);
        Platform.Features.Add(PackageManager.FeatureCameraAny);
        var execution = HomeTests.Open(home, "Photos");
        View Find(Activity activity, int id) => App.Tree(activity.ContentView).FirstOrDefault(v => v.Id == id);

        // The gallery's add button takes a photo of a white scene with the camera.
        var white = Bitmap.CreateBitmap(8, 8, Bitmap.Config.Argb8888);
        white.EraseColor(Color.White);
        lock (CameraActivity.Queued) CameraActivity.Queued.Enqueue(white);
        App.Until(() => Find(execution, Ids.NewFileButton) != null);
        Looper.Run(() => Find(execution, Ids.NewFileButton).PerformClick());
        App.Until(() => Platform.Dialogs.OfType<AlertDialog>().Any());
        Looper.Run(() => Platform.Dialogs.OfType<AlertDialog>().Last().Click(DialogButtonType.Positive));

        // A long press on its tile opens the annotation screen, where a finger draws a line across; the menu's item saves it.
        App.Until(() => Find(execution, Ids.FileView) != null);
        Looper.Run(() => Find(execution, Ids.FileView).PerformLongClick());
        App.Until(() => Platform.Top is AnnotationActivity a && a.OptionsMenu != null && ((ViewGroup)Find(a, Ids.fragment_container)).ChildCount > 0);
        var annotation = Platform.Top;
        Looper.Run(() =>
        {
            var editor = ((ViewGroup)Find(annotation, Ids.fragment_container)).GetChildAt(0);
            foreach (var (action, x) in new[] { (MotionEventActions.Down, 0f), (MotionEventActions.Move, 4f), (MotionEventActions.Up, 7f) })
                editor.OnTouchEvent(new MotionEvent(action, x, 3));
            annotation.OnOptionsItemSelected(annotation.OptionsMenu.FindItem(Ids.clear));
        });
        App.Until(() => Platform.Top == execution);
        Looper.Run(() => App.Text(execution, "Send").PerformClick());

        // The server keeps the annotated photo: the line is red across the white.
        App.Until(() => server.State.Executions.Any());
        var stored = BitmapFactory.DecodeFile(Directory.GetFiles(server.TreasureFolder).Single());
        Assert.Equal([Color.Red, Color.Red, Color.White], new[] { stored.GetPixel(0, 3), stored.GetPixel(7, 3), stored.GetPixel(7, 4) }.Select(p => new Color(p)));
        Assert.Empty(App.Crashes);
    }
}
