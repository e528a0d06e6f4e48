/*
 * Publishes a two-lane gallery workflow and signs in through the browser. It uploads a 64×64 white
 * PNG that the browser itself generates, draws a horizontal stroke in the annotation editor,
 * saves, and sends. It then waits for the uploaded file to appear in the server's treasure folder.
 * The browser decodes that file and reads back its middle row, which must contain both red and
 * white pixels.
 */
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Model.UI;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Text;
using OpenQA.Selenium;
using OpenQA.Selenium.Interactions;
using FlowWorkflow = ElbeRix.Flow.Engine.Model.Workflow;

namespace WebClient.Tests;

/// <summary>
/// Server and Browser are class fixtures, so this class's tests share one host process and one
/// driver.
/// </summary>
public class AnnotationTests(Server server, Browser browser) : IClassFixture<Server>, IClassFixture<Browser>
{
    /// <summary>A step with a file gallery; Send hands the execution over (uploading its files) to the next lane, which shows them.</summary>
    private static FlowWorkflow Gallery()
    {
        var workflow = new FlowWorkflow("Gallery", false, false, [], Guid.NewGuid(), Guid.NewGuid(),
            [new Lane(LaneMode.OnlineOnly), new Lane(LaneMode.OnlineOnly)]);
        var start = workflow.AddEntryPoint(new UserEntryPoint(workflow));
        var ask = new UserStep(workflow, [], false, false, 0, TemplateString.Empty, false, null,
            new FileGalleryItemTemplate("photos", null, false, TemplateString.Empty, LocalizedTemplateString.FromString("en", "Photos"),
                FileGalleryUploadMode.MultipleUploads, [], ImageSizeMode.Original, ReloadMergeStrategy.KeepMyChanges));
        var handover = new HandoverStep(workflow, [], false, null, null, null, null) { Lane = workflow.Lanes.Last() };
        var pickup = new PickupStep(workflow) { Lane = workflow.Lanes.Last() };
        // The second lane's gallery reads the photos table and allows no upload, so it only shows
        // the handed-over files.
        var show = new UserStep(workflow, [], false, false, 0, TemplateString.Empty, false, null,
            new FileGalleryItemTemplate("shown", new VariableUsage(WorkflowVariable.VariableType.Table, ["photos"]), false, TemplateString.Empty,
                LocalizedTemplateString.FromString("en", "Photos"), FileGalleryUploadMode.NoUpload, [], ImageSizeMode.Original, ReloadMergeStrategy.KeepMyChanges)) { Lane = workflow.Lanes.Last() };
        var end = new EndStep(workflow, [], Guid.Empty, Guid.Empty, null) { Lane = workflow.Lanes.Last() };
        start.Connection = new Connection(ask);
        ask.Connections.Add(new UserStepConnection(LocalizedTemplateString.FromString("en", "Send"), TemplateString.Empty, handover, true, false));
        handover.Connection = new Connection(pickup);
        pickup.Connection = new Connection(show);
        show.Connections.Add(new UserStepConnection(LocalizedTemplateString.FromString("en", "Done"), TemplateString.Empty, end, true, false));
        return workflow;
    }

    [Fact]
    public async Task AnnotatesAnImageInTheGalleryAndSendsTheAnnotatedFile()
    {
        await server.Publish(Gallery());
        var driver = browser.Driver;
        browser.SignIn(server.Address, "Gallery");
        // A white picture, made by the browser.
        var picture = Path.Combine(Directory.CreateTempSubdirectory("webclient-annotation").FullName, "white.png");
        // toDataURL returns "data:image/png;base64,<data>"; the Split below keeps the part after
        // the comma.
        var white = (string)driver.ExecuteScript("const c = document.createElement('canvas'); c.width = c.height = 64; const g = c.getContext('2d');"
            + " g.fillStyle = 'white'; g.fillRect(0, 0, 64, 64); return c.toDataURL('image/png');");
        File.WriteAllBytes(picture, Convert.FromBase64String(white.Split(',')[1]));
        browser.Click(Browser.Text("Gallery"));

        // Sending a file path to a file input selects that file for upload.
        browser.Until(d => d.FindElements(By.CssSelector("input[type=file]")).FirstOrDefault()).SendKeys(picture);
        // Returns null until an edit button is displayed, so Click keeps polling until one
        // appears.
        browser.Click(d => d.FindElements(By.CssSelector(".fileGalleryFileEditButton button")).FirstOrDefault(b => b.Displayed));
        // A stroke across the opened picture (the editor's pen draws red), then the editor's Save.
        var canvas = browser.Until(d => d.FindElements(By.CssSelector("canvas")).FirstOrDefault(c => c.Displayed && c.GetAttribute("width") == "64"));
        // Selenium offsets here are measured from the element's centre: at a shown width of 64,
        // the pointer goes down at x=16 and is released at x=48, across the middle.
        new Actions(driver).MoveToElement(canvas, -canvas.Size.Width / 4, 0).ClickAndHold().MoveByOffset(canvas.Size.Width / 2, 0).Release().Perform();
        browser.Shoot("annotation");
        browser.Click(d => d.FindElements(By.Id("FlowAnnotationSave")).FirstOrDefault(b => b.Displayed));
        // Waits until no canvas is visible, meaning the editor has closed, before pressing Send.
        browser.Until(d => d.FindElements(By.CssSelector("canvas")).All(c => !c.Displayed));
        browser.ClickButton("Send");

        // The stand-in keeps the uploaded file under its treasure's id; the browser reads the picture's middle row back.
        var stored = browser.Until(_ => Directory.GetFiles(server.TreasureFolder).SingleOrDefault());
        // arguments[0] is the file's base64 and arguments[1] the async callback; getImageData(0,
        // 32, 64, 1) reads row 32 as RGBA bytes.
        var middle = (string)driver.ExecuteAsyncScript("const done = arguments[1]; const image = new Image(); image.onload = () => {"
            + " const c = document.createElement('canvas'); c.width = c.height = 64; const g = c.getContext('2d'); g.drawImage(image, 0, 0);"
            + " done(Array.from(g.getImageData(0, 32, 64, 1).data).join(',')); }; image.src = 'data:image/png;base64,' + arguments[0];",
            Convert.ToBase64String(File.ReadAllBytes(stored)));
        // Chunk(4) groups the bytes into one RGBA array per pixel, 64 in all.
        var pixels = middle.Split(',').Select(int.Parse).Chunk(4).ToList();
        Assert.Contains(pixels, p => p[0] > 200 && p[1] < 100);
        // A white pixel must remain too, so the stroke did not cover the whole row.
        Assert.Contains(pixels, p => p[0] > 200 && p[1] > 200);
    }
}
