/*
 * Starts the connector service program as a separate dotnet process for a test. It runs in a new
 * temporary folder holding copies of the settings files found next to the tests, on a loopback
 * port picked at start. The constructor collects both output streams into output.log and blocks
 * until the service reports it is listening and logs its initial admin password. Dispose stops the
 * whole process tree and deletes the folder. Eventually lets tests poll a condition the service
 * reaches later.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;

/// <summary>
/// The connector service program (074) started as its README says, in a fresh working folder with
/// its appsettings.xml, on a free local port; reads the admin password it logs.
/// </summary>
public sealed class ConnectorService : IDisposable
{
    private readonly Process process;
    /// <summary>
    /// Read completes these from the process's output threads. Running continuations asynchronously
    /// keeps waiting code off those threads.
    /// </summary>
    private readonly TaskCompletionSource<string> password = new(TaskCreationOptions.RunContinuationsAsynchronously);
    private readonly TaskCompletionSource listening = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public ConnectorService(params string[] settings) : this(typeof(Elberix.Connector.Service.Core.Program).Assembly, settings)
    {
    }

    /// <summary>A connector service program (074 or one built on it) with its own settings files.</summary>
    public ConnectorService(System.Reflection.Assembly program, params string[] settings)
    {
        Folder = Directory.CreateTempSubdirectory("connector").FullName;
        foreach (var file in new[] { "appsettings.xml", "uisettings.json" }.Where(f => File.Exists(Path.Combine(AppContext.BaseDirectory, f))))
            File.Copy(Path.Combine(AppContext.BaseDirectory, file), Path.Combine(Folder, file));
        // Binding port 0 lets the system choose a free port. The listener is stopped right away so
        // the service can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Address = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
        listener.Stop();
        var start = new ProcessStartInfo("dotnet") { WorkingDirectory = Folder, RedirectStandardOutput = true, RedirectStandardError = true };
        // Extra settings follow the fixed arguments on the command line.
        foreach (var argument in new[] { program.Location, "--urls", Address,
                     "--ServiceInformation:HostingAddresses:HostingAddress:0:Url", Address }.Concat(settings))
            start.ArgumentList.Add(argument);
        process = Process.Start(start)!;
        process.OutputDataReceived += (_, e) => Read(e.Data);
        process.ErrorDataReceived += (_, e) => Read(e.Data);
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        // Waits at most 60 seconds; a timeout returns without throwing. AdminPassword then blocks
        // on the password task until it is set.
        Task.WaitAll(new[] { listening.Task, password.Task }, TimeSpan.FromSeconds(60));
        Client = new HttpClient { BaseAddress = new Uri(Address) };
    }

    public string Folder { get; }
    public string Address { get; }
    public HttpClient Client { get; }
    public string AdminPassword => password.Task.Result;

    private void Read(string line)
    {
        if (line == null)
            return;
        // Output and error lines arrive on separate threads; the lock keeps their appends to the
        // log from overlapping.
        lock (process)
            File.AppendAllLines(Path.Combine(Folder, "output.log"), new[] { line });
        // Takes the run of non-space characters between "initial password " and ". Change". For
        // "initial password x1y2. Change it", that gives "x1y2".
        var match = Regex.Match(line, @"initial password (\S+)\. Change");
        if (match.Success)
            password.TrySetResult(match.Groups[1].Value);
        if (line.Contains("Now listening on"))
            listening.TrySetResult();
    }

    /// <summary>
    /// Runs the probe every 250 ms until done accepts the value or the time runs out. The last
    /// value is returned either way, so callers must check it themselves.
    /// </summary>
    public static async Task<T> Eventually<T>(Func<Task<T>> probe, Func<T, bool> done, int seconds = 40)
    {
        var until = DateTime.UtcNow.AddSeconds(seconds);
        while (true)
        {
            var value = await probe();
            if (done(value) || DateTime.UtcNow > until)
                return value;
            await Task.Delay(250);
        }
    }

    public void Dispose()
    {
        Client.Dispose();
        // Kills the whole tree, not just the dotnet host, then waits for the exit before deleting
        // the folder the service writes to.
        process.Kill(entireProcessTree: true);
        process.WaitForExit();
        process.Dispose();
        Directory.Delete(Folder, true);
    }
}
