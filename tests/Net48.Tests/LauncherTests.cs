using System.Diagnostics;
using System.IO.Compression;
using System.Windows.Forms;
using Elberix.Flow.Studio.Launcher;

namespace Net48.Tests;

/// <summary>
/// The studio launcher (054) run on a UI thread of the test against the Flow server stand-in, with a feed
/// folder holding the studio stand-in (stubs/Studio) as 6.5.0 and 6.5.1; Windows Forms under Xvfb (run.sh).
/// </summary>
public class LauncherTests : IDisposable
{
    // one UI thread, its message loop running, for every launcher in turn: Mono's Windows Forms posts the awaits'
    // continuations to its first UI thread
    private static readonly Control ui = UiThread();
    private readonly string home = Path.Combine(Path.GetTempPath(), "launcher-" + Guid.NewGuid().ToString("N"));
    private readonly Process server;
    private readonly string address;
    private LauncherContext launcher;
    private Form form;

    public LauncherTests()
    {
        Assert.True(feedWritten);
        address = AdminServer.Start($"\"{Portal.Root}/stubs/FlowServer/bin/Debug/net10.0/FlowServer.dll\" --urls http://127.0.0.1:0 --Users:0:Login=anna --Users:0:Password=secret", out server);

        // the launcher's folders (server list, installed studios) are under the application data
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);

        ui.Invoke(new Action(() =>
        {
            launcher = new LauncherContext(null);
            form = launcher.MainForm;
            form.Show();
        }));
        // shown with the server list bound and the feed read (the Install tab enabled)
        try
        {
            Until(() => form?.IsHandleCreated == true && On(() => Find("installLabel").Enabled && Input("userTextBox").DataBindings.Count > 0));
        }
        catch
        {
            server.Kill();
            throw;
        }
    }

    // the feed, written once
    private static readonly bool feedWritten = WriteFeed();

    private static bool WriteFeed()
    {
        // the launcher's default form: the folder "studio-feed" in the working folder
        Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "launcher-feed-" + Guid.NewGuid().ToString("N"))).FullName;
        var feed = Directory.CreateDirectory("studio-feed").FullName;
        foreach (var version in new[] { "6.5.0", "6.5.1" })
        {
            using var package = ZipFile.Open(Path.Combine(feed, $"ElbeRix.Flow.Designer.{version}.nupkg"), ZipArchiveMode.Create);
            using (var nuspec = new StreamWriter(package.CreateEntry("ElbeRix.Flow.Designer.nuspec").Open()))
                nuspec.Write($"<package><metadata><id>ElbeRix.Flow.Designer</id><version>{version}</version><authors>t</authors><description>t</description></metadata></package>");
            package.CreateEntryFromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "studio.exe"), "studio.exe");
        }
        // App.config's appSettings read this file: the launcher's feed
        File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "launcher.config"), $"<appSettings><add key=\"NugetAddress\" value=\"studio-feed\" /></appSettings>");
        return true;
    }

    private static Control UiThread()
    {
        var made = new TaskCompletionSource<Control>();
        var thread = new Thread(() =>
        {
            var control = new Control();
            control.CreateControl();
            made.SetResult(control);
            Application.Run();
        }) { IsBackground = true };
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        return made.Task.Result;
    }

    public void Dispose()
    {
        On(() => { Application.OpenForms.Cast<Form>().ToList().ForEach(f => f.Close()); return 0; });
        server.Kill();
    }

    private static void Until(Func<bool> done)
    {
        for (var i = 0; i < 300 && !done(); i++)
            Thread.Sleep(100);
        Assert.True(done());
    }

    private T On<T>(Func<T> func) => (T)form.Invoke(func);

    private Control Find(string name) => form.Controls.Find(name, true)[0];

    private Control Input(string name) => ((ElbeRix.Controls.TextBoxControls.StyledControl)Find(name)).GetControl();

    /// <summary>Fills the form in, presses Login and gives the message box that follows (its caption and text).</summary>
    private (Form box, string text) LogIn(string user, string password)
    {
        // BeginInvoke: the click shows a modal message box before it returns
        form.BeginInvoke(new Action(() =>
        {
            Input("serverComboBox").Text = address;
            foreach (var (name, value) in new[] { ("userTextBox", user), ("passwordTextBox", password) })
            {
                Input(name).Text = value;
                Input(name).DataBindings[0].WriteValue();
            }
            ((Button)Find("loginButton")).PerformClick();
        }));
        return MessageBox();
    }

    private (Form box, string text) MessageBox()
    {
        Form box = null;
        Until(() => (box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm")) != null);
        return (box, On(() => (string)box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box)));
    }

    private void Answer(Form box, DialogResult result)
    {
        On(() => box.DialogResult = result);
        Until(() => On(() => !Application.OpenForms.Cast<Form>().Contains(box)));
    }

    [Fact]
    public void StartsAndShowsItsLoginForm()
    {
        Assert.True(On(() => form.Visible));
        Assert.Equal("Elberix Flow Classic Launcher", form.Text);
    }

    [Fact]
    public void AnEmptyUserNameIsCaughtByTheForm()
    {
        var (box, text) = LogIn("", "secret");
        Assert.Equal(("Login error", "User name cannot be empty"), (box.Text, text));
        Answer(box, DialogResult.OK);
    }

    [Fact]
    public void AWrongPasswordIsRefused()
    {
        var (install, _) = LogIn("anna", "wrong");
        Answer(install, DialogResult.Yes);
        var (box, text) = MessageBox();
        Assert.Equal("Error", box.Text);
        Assert.StartsWith("Studio was installed successfully, but the following problem occurred:", text);
        Assert.Empty(Directory.GetFiles(home, "started.txt", SearchOption.AllDirectories));
        Answer(box, DialogResult.OK);
        Assert.True(On(() => form.Enabled));
    }

    [Fact]
    public void LogsInThenInstallsTheNewestStudioAndStartsIt()
    {
        var (install, text) = LogIn("anna", "secret");
        Assert.Equal("Studio 6.5 is not installed. Do you want to install it now and run afterwards?", text);
        Answer(install, DialogResult.Yes);

        string[] Found(string name) => Directory.GetFiles(home, name, SearchOption.AllDirectories);
        Until(() => Found("started.txt").Any(f => File.ReadAllText(f).Length > 0));
        Assert.EndsWith(" " + address, File.ReadAllText(Found("started.txt")[0]));
        Assert.Contains("\"6.5.1.0\"", File.ReadAllText(Found("installed.json")[0]));
        Assert.False(On(() => form.Visible));
    }
}
