/*
 * Runs the launcher as a WinForms application context that tracks running studio processes. Each
 * process is keyed by a GUID sitting key and tied to a server URL, a login and a version. A launch
 * first fills a single pending session. The started process then moves it into the session
 * dictionary by registering with its key; if it does not register in time, a 30-second timeout
 * turns it into a retry prompt. A keep-alive timer pings each registered studio and offers to
 * relaunch unreachable ones, and it asks the application to exit once no session, no pending
 * launch and no visible login form remain. One reader-writer lock guards both the dictionary and
 * the pending session, and a mutex keeps the heartbeat pass and crash handling apart.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Client;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.DotNet.Log;
using ElbeRix.Framework.WinForms;
using Elberix.Flow.Studio.Launcher.Extensions;

namespace Elberix.Flow.Studio.Launcher;

public class LauncherContext : ApplicationContext
{
    private static readonly INcLogger logger = new Log4NetLogger();
    /// <summary>
    /// Running studios by sitting key. Entries are added by RegisterStudio or RestoreStudio and
    /// removed after a crash, a failed heartbeat or a call to RemoveSession.
    /// </summary>
    private readonly Dictionary<Guid, (string ServerUrl, string Login, NcAssemblyVersion Version)> sessions = new();
    /// <summary>
    /// Guards both sessions and pendingSession. It is created with default settings, so it does not
    /// allow recursion: a thread that holds one mode of it cannot enter it again in a way it does
    /// not allow, which is why several methods release it before calling another locking method.
    /// </summary>
    private readonly ReaderWriterLockSlim sessionLock = new();
    private readonly Elberix.Flow.Studio.Launcher.Communication.LauncherHost host;
    private readonly Elberix.Flow.Studio.Launcher.Forms.LoginForm form;
    private readonly Elberix.Flow.Studio.Launcher.Forms.SplashScreen splashScreen;
    private readonly Elberix.Flow.Studio.Launcher.Installer.VersionManager versionManager;
    /// <summary>
    /// Held for a whole heartbeat pass and for a whole crash dialog, so the two never prompt about
    /// sessions at the same time. A mutex belongs to the thread that took it, so each holder
    /// releases it on that same thread.
    /// </summary>
    private readonly Mutex crashMutex = new();
    /// <summary>
    /// At most one launch is in progress at a time. OpenLoginForm sets only the URL and workflow,
    /// and LaunchStudio sets or completes the rest. It is cleared on registration, on a failed
    /// start, on a declined retry or by FocusStudio.
    /// </summary>
    private PendingSession pendingSession;
    /// <summary>
    /// A WinForms timer, so its Tick handler runs on the UI thread.
    /// </summary>
    private readonly System.Windows.Forms.Timer studioStartupTimeout;
    private readonly System.Windows.Forms.Timer keepAliveTimer;
    /// <summary>
    /// Milliseconds between heartbeat passes, that is 10 seconds.
    /// </summary>
    private const int TIMER_INTERVAL = 10000;

    public LauncherContext(Elberix.Flow.Studio.Common.Communication.StartParameters startParameters)
    {
        // The endpoint is the configured base address plus the current Windows user name, so each
        // user gets a separate address, for example base B and user u give B/u.
        host = new Elberix.Flow.Studio.Launcher.Communication.LauncherHost(
          this,
          new Uri($"{Elberix.Flow.Studio.Launcher.Properties.Settings.Default.HostBaseAddress}/{Environment.UserName}")
        );
        host.Open();
        var appDataPath = System.IO.Path.Combine(
          Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
          @"ElbeRix\Studio"
        );
        // The version manager is given IsStudioVersionOpened as a callback, so it can ask whether
        // a studio of a given minor version is running.
        versionManager = new Elberix.Flow.Studio.Launcher.Installer.VersionManager(
          appDataPath,
          IsStudioVersionOpened
        );
        form = new Elberix.Flow.Studio.Launcher.Forms.LoginForm(
          this,
          versionManager
        )
        {
            BackgroundImage = Elberix.Flow.Studio.Launcher.Properties.Resources.background_2248x1741,
            BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch
        };
        // Deferred until the form is shown, because OpenLoginForm calls BeginInvoke on the form,
        // which needs a created window handle.
        form.Shown += (sender, args) => OpenLoginForm(startParameters);
        form.WindowState = System.Windows.Forms.FormWindowState.Maximized;
        // As MainForm, closing this form ends the application context's message loop.
        MainForm = form;
        studioStartupTimeout = new()
        {
            Interval = 30000
        };
        studioStartupTimeout.Tick += StudioStartupTimedOut;
        keepAliveTimer = new()
        {
            Interval = TIMER_INTERVAL
        };
        keepAliveTimer.Tick += KeepAliveTimerOnTick;
        splashScreen = new();
    }
    /// <summary>
    /// This is an async void timer handler. It stops the timer so passes cannot overlap while the
    /// pings run on a thread-pool thread, and it starts the timer again at the end.
    /// </summary>
    private async void KeepAliveTimerOnTick(object o, EventArgs eventArgs)
    {
        keepAliveTimer.Stop();
        Action finallyAction = null;
        await Task.Run(() =>
        {
            try
            {
                crashMutex.WaitOne();
                sessionLock.EnterUpgradeableReadLock();
                // An empty launcher with no pending launch and a hidden login form asks the
                // application to exit.
                if (!sessions.Any() && pendingSession == null && !form.Visible)
                {
                    CloseApplication();
                }
                // Unreachable sessions are collected during the ping loop and prompted for only
                // after every studio has been pinged.
                var failedSessions = new List<KeyValuePair<Guid, (string ServerUrl, string Login, NcAssemblyVersion Version)>>();
                foreach (var session in sessions)
                {
                    try
                    {
                        // A new client is created for each sitting key, and any exception from
                        // HeartBeat counts as a failure.
                        var client = new Elberix.Flow.Studio.Launcher.Communication.StudioClient(session.Key);
                        client.HeartBeat();
                    }
                    catch (Exception)
                    {
                        failedSessions.Add(session);
                    }
                }

                foreach (var session in failedSessions)
                {
                    // The session may have been removed since it was pinged, so it is checked
                    // again before prompting.
                    if (sessions.ContainsKey(session.Key))
                    {
                        if (System.Windows.Forms.MessageBox.Show(
                            $"There was error trying to contact studio for login {session.Value.Login} on server {session.Value.ServerUrl}.\r\nDo you want to relaunch?",
                            "Studio connection failed",
                            System.Windows.Forms.MessageBoxButtons.YesNo,
                            System.Windows.Forms.MessageBoxIcon.Stop
                        ) == System.Windows.Forms.DialogResult.Yes)
                        {
                            finallyAction = () =>
                            {
                                // The entry is dropped without exiting and relaunched with the
                                // same key, server, login and version.
                                RemoveSession(session.Key, false);
                                LaunchStudio(session);
                            };
                        }
                        else
                        {
                            // On a declined relaunch the session is dropped, and the application
                            // exits if it was the last one.
                            finallyAction = () => RemoveSession(session.Key, true);
                        }
                    }
                }
            }
            finally
            {
                sessionLock.ExitUpgradeableReadLock();
                crashMutex.ReleaseMutex();
            }
        });
        // Runs after the locks are released, back on the UI thread: invoking it while still
        // holding the upgradeable lock would have LaunchStudio ask for the write lock inside a
        // lock it does not allow to be re-entered.
        finallyAction?.Invoke();
        keepAliveTimer.Start();
    }

    /// <summary>
    /// Fires 30 seconds after LaunchStudio if RegisterStudio has not stopped the timer first.
    /// </summary>
    private void StudioStartupTimedOut(object sender, EventArgs args)
    {
        studioStartupTimeout.Stop();
        try
        {
            sessionLock.EnterReadLock();
            var session = pendingSession;
            if (session?.SittingKey == null)
            {
                throw new ProgrammerSanityException("Cannot have timer running without pending sitting key");
            }
        }
        finally
        {
            sessionLock.ExitReadLock();
        }
        StudioStartupFailed("Studio did not respond in a timely manner");
    }
    /// <summary>
    /// Handles start parameters. If a launch is pending, nothing happens. If a running session's
    /// server matches the URL, that studio opens the workflow, and if it cannot be reached it is
    /// dropped and relaunched. Otherwise a pending session holding only the URL and workflow is
    /// recorded for LaunchStudio to complete after login. In the cases that do not return early,
    /// the login form is then shown.
    /// </summary>
    public void OpenLoginForm(Elberix.Flow.Studio.Common.Communication.StartParameters parameters)
    {
        try
        {
            sessionLock.EnterUpgradeableReadLock();
            if (pendingSession != null)
            {
                return;
            }
            if (parameters != null)
            {
                // When nothing matches, FirstOrDefault on the dictionary gives a default pair
                // whose key is Guid.Empty, which is what the next check relies on.
                var existingSession = sessions.FirstOrDefault(s => s.Value.ServerUrl.CompareUrl(parameters.Url));
                if (existingSession.Key != Guid.Empty)
                {
                    try
                    {
                        var client = new Elberix.Flow.Studio.Launcher.Communication.StudioClient(existingSession.Key);
                        client.OpenWorkflow(parameters.Workflow, true);
                        return;
                    }
                    catch (Exception)
                    {
                        sessionLock.EnterWriteLock();
                        sessions.Remove(existingSession.Key);
                        sessionLock.ExitWriteLock();
                        LaunchStudio(existingSession);
                        return;
                    }
                }
                else
                {
                    // A thread holding the upgradeable read lock may take the write lock.
                    sessionLock.EnterWriteLock();
                    pendingSession = new PendingSession
                    {
                        ServerUrl = parameters.Url,
                        WorkflowId = parameters.Workflow
                    };
                    sessionLock.ExitWriteLock();
                }
            }
        }
        finally
        {
            // The write lock is released here when an exception left it held between entering and
            // exiting it.
            if (sessionLock.IsWriteLockHeld)
            {
                sessionLock.ExitWriteLock();
            }
            sessionLock.ExitUpgradeableReadLock();
        }
        // Heartbeat passes pause while the login form is in use. FocusStudio and LaunchStudio
        // start the timer again.
        keepAliveTimer.Stop();
        // Marshalled to the form's UI thread, since this method can be reached from a thread other
        // than the form's.
        MainForm.BeginInvoke(() =>
        {
            if (parameters != null)
            {
                form.SetServerUrl(parameters.Url);
            }
            if (!MainForm.Visible)
            {
                MainForm.FocusForm();
            }
        });
    }

    /// <summary>
    /// Removes a session if present. When exitIfNoSessions is true and the dictionary ends up
    /// empty, it asks the application to exit on a thread-pool thread after the lock is released.
    /// </summary>
    internal void RemoveSession(Guid id, bool exitIfNoSessions)
    {
        sessionLock.EnterUpgradeableReadLock();
        if (sessions.ContainsKey(id))
        {
            sessionLock.EnterWriteLock();
            sessions.Remove(id);
            sessionLock.ExitWriteLock();
        }
        bool shouldExit = exitIfNoSessions && !sessions.Any();
        sessionLock.ExitUpgradeableReadLock();
        if (shouldExit)
        {
            Task.Run(CloseApplication);
        }
    }

    private void CloseApplication()
    {
        Application.Exit();
    }

    /// <summary>
    /// Does nothing if no launch is pending. Otherwise it shows a retry prompt on the UI thread.
    /// Yes relaunches with the pending details, and No clears the pending launch and exits if no
    /// sessions remain.
    /// </summary>
    private void StudioStartupFailed(string message)
    {
        try
        {
            sessionLock.EnterReadLock();
            if (pendingSession == null)
            {
                return;
            }
        }
        finally
        {
            sessionLock.ExitReadLock();
        }
        form.BeginInvoke(() =>
        {
            // Stopped here as well, because this method is also reached from StudioCrashed while
            // the timeout may still be running.
            studioStartupTimeout.Stop();
            var result = MessageBox.Show(
                message + "\r\nDo you want to try again?",
                "Studio startup failed",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question
            );
            try
            {
                sessionLock.EnterUpgradeableReadLock();
                if (result == DialogResult.Yes && pendingSession != null)
                {
                    // pendingSession is cleared before LaunchStudio. A pending session without a
                    // workflow ID would make LaunchStudio throw, while a null one makes it create
                    // a fresh pending session.
                    var session = pendingSession;
                    pendingSession = null;
                    // The same sitting key is reused, so the relaunched process registers under
                    // the original key.
                    LaunchStudio(session.ServerUrl!, session.Login, session.SittingKey.Value, session.ServerVersion);
                }
                else
                {
                    pendingSession = null;
                    if (!sessions.Any())
                    {
                        CloseApplication();
                    }
                }
            }
            finally
            {
                // Released also when the relaunch fails to start the designer.
                sessionLock.ExitUpgradeableReadLock();
            }
        });
    }
    /// <summary>
    /// Handles a crash report for a key. A crash of the pending launch is treated as a startup
    /// failure, and an unknown key is ignored. For a registered session, the user is asked on the
    /// UI thread whether to restart it.
    /// </summary>
    internal void StudioCrashed(Guid id, string message)
    {
        bool pending = false;
        try
        {
            sessionLock.EnterReadLock();
            if (pendingSession?.SittingKey == id)
            {
                pending = true;
                return;
            }
            if (!sessions.ContainsKey(id))
            {
                return;
            }
        }
        finally
        {
            sessionLock.ExitReadLock();
            if (pending)
            {
                // Called only after the read lock is released, because StudioStartupFailed takes
                // the read lock itself.
                StudioStartupFailed(message);
            }
        }
        form.BeginInvoke(() =>
        {
            bool exitIfNoSessions = false;
            try
            {
                crashMutex.WaitOne();
                // The mutex is taken before the upgradeable lock here, in the same order as the
                // heartbeat pass.
                sessionLock.EnterUpgradeableReadLock();
                // Checked again after taking the mutex, since a heartbeat pass may have removed
                // the session in the meantime.
                if (!sessions.ContainsKey(id))
                {
                    return;
                }
                if (MessageBox.Show(
                    message,
                    "Studio crashed",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question
                ) == DialogResult.Yes)
                {
                    if (sessions.ContainsKey(id))
                    {
                        // The entry is read before removal so that its details survive, and the
                        // relaunch reuses the id as the sitting key.
                        var session = sessions[id];
                        sessionLock.EnterWriteLock();
                        sessions.Remove(id);
                        sessionLock.ExitWriteLock();
                        LaunchStudio(session.ServerUrl, session.Login, id, session.Version);
                    }
                    else
                    {
                        MessageBox.Show(
                            "There was en error restaring studio. Please login again",
                            "Error",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error
                        );
                        exitIfNoSessions = true;
                    }
                }
                else
                {
                    exitIfNoSessions = true;
                }
            }
            finally
            {
                sessionLock.ExitUpgradeableReadLock();
                if (exitIfNoSessions)
                {
                    // RemoveSession is called after the upgradeable lock is released, because it
                    // enters that lock itself.
                    RemoveSession(id, true);
                }
                crashMutex.ReleaseMutex();
            }
        });
    }
    /// <summary>
    /// Matches server and login by plain string equality, not by CompareUrl.
    /// </summary>
    internal bool IsSessionOpened(string server, string login)
    {
        return GetOpenedSessionId(server, login).HasValue;
    }

    private Guid? GetOpenedSessionId(string server, string login)
    {
        var session = GetOpenedSession(server, login);
        if (!session.HasValue)
        {
            return null;
        }
        return session.GetValueOrDefault().Id;
    }

    private (Guid Id, NcAssemblyVersion Version)? GetOpenedSession(string server, string login)
    {
        KeyValuePair<Guid, (string ServerUrl, string Login, NcAssemblyVersion Version)> session;
        try
        {
            sessionLock.EnterReadLock();
            // Any and First run under the same read lock, so First finds the entry that Any saw.
            if (!sessions.Any(s => s.Value.Login == login && s.Value.ServerUrl == server))
            {
                return null;
            }
            session = sessions.First(s => s.Value.Login == login && s.Value.ServerUrl == server);
            return (session.Key, session.Value.Version);
        }
        finally
        {
            sessionLock.ExitReadLock();
        }
    }
    /// <summary>
    /// Compares only the minor part of the versions. For example, a request for 4.7 matches a
    /// running 3.7, because both have minor 7.
    /// </summary>
    private bool IsStudioVersionOpened(Version version)
    {
        return sessions.Any(x => x.Value.Version.Minor.Equals(version.Minor));
    }
    /// <summary>
    /// A null or empty URL returns every session. Otherwise only sessions whose URL passes
    /// CompareUrl are returned.
    /// </summary>
    internal IEnumerable<(string ServerUrl, string Login, NcAssemblyVersion Version)> GetOpenedSessions(string serverUrl)
    {

        try
        {
            sessionLock.EnterReadLock();
            return !string.IsNullOrEmpty(serverUrl) ?
                sessions.Select(s => s.Value).Where(s => s.ServerUrl.CompareUrl(serverUrl)) :
                sessions.Select(s => s.Value);
        }
        finally
        {
            sessionLock.ExitReadLock();
        }
    }
    /// <summary>
    /// Brings an existing session forward. It opens the pending workflow if there is one, or else
    /// brings the studio to the front, and then clears the pending launch. On any failure the
    /// session is dropped and relaunched with its own key. Afterwards heartbeats resume and the
    /// login form hides.
    /// </summary>
    internal void FocusStudio(string server, string login)
    {
        var session = GetOpenedSession(server, login);
        if (session == null)
        {
            throw new ProgrammerSanityException("Invoked only when session exisis!");
        }
        try
        {
            var client = new Elberix.Flow.Studio.Launcher.Communication.StudioClient(session.Value.Id);
            sessionLock.EnterUpgradeableReadLock();
            if (pendingSession?.WorkflowId != null)
            {
                client.OpenWorkflow(pendingSession.WorkflowId.Value, true);
            }
            else
            {
                client.BringToFront();
            }
            sessionLock.EnterWriteLock();
            pendingSession = null;
            sessionLock.ExitWriteLock();
        }
        catch (Exception)
        {
            sessionLock.EnterWriteLock();
            sessions.Remove(session.Value.Id);
            sessionLock.ExitWriteLock();
            LaunchStudio(server, login, session.Value.Id, session.Value.Version);
        }
        finally
        {
            if (sessionLock.IsUpgradeableReadLockHeld)
            {
                sessionLock.ExitUpgradeableReadLock();
            }
        }
        keepAliveTimer.Start();
        MainForm.Hide();
    }
    internal void LaunchStudio(KeyValuePair<Guid, (string ServerUrl, string Login, NcAssemblyVersion Version)> session) => LaunchStudio(session.Value.ServerUrl, session.Value.Login, session.Key, session.Value.Version);
    /// <summary>
    /// Either creates a pending session or completes one that OpenLoginForm created with a
    /// workflow. A pending session without a workflow means another launch is under way, so the
    /// method throws. It then starts the process, starts both timers, hides the login form and
    /// shows the splash screen.
    /// </summary>
    internal void LaunchStudio(string server, string login, Guid sittingKey, NcAssemblyVersion serverVersion)
    {
        logger.LogDebug("[LaunchStudio_Context] Entering write lock...");
        sessionLock.EnterWriteLock();
        if (pendingSession == null)
        {
            logger.LogDebug("[LaunchStudio_Context] Trying to create new pending session...");
            pendingSession = new PendingSession
            {
                Login = login,
                ServerUrl = server,
                SittingKey = sittingKey,
                ServerVersion = serverVersion
            };
        }
        else if (pendingSession.WorkflowId != null)
        {
            logger.LogDebug("[LaunchStudio_Context] Workflow ID has value...");
            pendingSession.SittingKey = sittingKey;
            pendingSession.Login = login;
            pendingSession.ServerUrl = server;
            pendingSession.ServerVersion = serverVersion;
        }
        else
        {
            logger.LogDebug("[LaunchStudio_Context] FAILURE - pendind session has no workflow ID!");
            sessionLock.ExitWriteLock();
            throw new ProgrammerSanityException("Cannot have pending session without workflow ID at this stage");
        }

        logger.LogDebug("[LaunchStudio_Context] Exiting write lock...");
        sessionLock.ExitWriteLock();


        // The executable is chosen by the version manager from the server version.
        var executable = versionManager.StudioPath(serverVersion.ToVersion());
        logger.LogDebug($"[LaunchStudio_Context] Set Studio EXE path: {executable}");
        try
        {
            logger.LogDebug($"[LaunchStudio_Context] Process start...");

            Process.Start(GetProcessStartInfo(sittingKey, server, executable));
        }
        catch (Win32Exception w32ex)
        {
            logger.LogDebug($"[LaunchStudio_Context] FAILURE - WIN32 Exception {w32ex.NativeErrorCode.ToString()} {w32ex.Message}");
            // pendingSession is cleared when start fails, so later launch requests are handled
            // again.
            sessionLock.EnterWriteLock();
            pendingSession = null;
            sessionLock.ExitWriteLock();
            // The message names the version as Major.Minor, for example 4.7.
            throw new FlowClientUserMessageException($"There was en error opening studio in version {serverVersion.Major}.{serverVersion.Minor}. Try reinstalling it");
        }
        logger.LogDebug($"[LaunchStudio_Context] Starting keep alive timer...");

        keepAliveTimer.Start();
        logger.LogDebug($"[LaunchStudio_Context] Starting Studio startup timeout...");

        // RegisterStudio stops this timeout when the process registers with its key. Otherwise
        // StudioStartupTimedOut fires.
        studioStartupTimeout.Start();
        logger.LogDebug($"[LaunchStudio_Context] Hiding MainForm...");

        MainForm.Hide();
        logger.LogDebug($"[LaunchStudio_Context] Showing splash...");

        ShowSplash();
    }
    private static ProcessStartInfo GetProcessStartInfo(Guid sittingKey, string server, string path)
    {
        logger.LogDebug($"[GetProcessStartInfo_Context] Setting dir...");
        // The working directory is the folder that holds the executable.
        var directoryFullName = new FileInfo(path).DirectoryName;
        return new ProcessStartInfo
        {
            Arguments = $"{sittingKey} \"{server}\"",
            WorkingDirectory = directoryFullName,
            FileName = path
        };
    }

    /// <summary>
    /// Registers an already running studio directly, without a pending launch, and with no workflow
    /// to open. It returns null when the id or the server and login pair is already known.
    /// </summary>
    public Elberix.Flow.Studio.Common.Communication.RegisterResponse RestoreStudio(Guid id, string server, string login, NcAssemblyVersion version)
    {
        // Looked up before taking the upgradeable lock, because GetOpenedSession enters the read
        // lock, which the lock would refuse as recursion while the upgradeable lock is held.
        bool existingSession = GetOpenedSession(server, login).HasValue;
        try
        {
            sessionLock.EnterUpgradeableReadLock();
            if (sessions.ContainsKey(id) || existingSession)
            {
                return null;
            }
            var response = new Elberix.Flow.Studio.Common.Communication.RegisterResponse
            {
                SittingKey = id,
                WorkflowId = null
            };
            sessionLock.EnterWriteLock();
            sessions.Add(id, (server, login, version));
            sessionLock.ExitWriteLock();

            return response;
        }
        finally
        {

            sessionLock.ExitUpgradeableReadLock();
        }
    }
    /// <summary>
    /// Accepts only the key of the pending launch, and returns null for any other key. It moves the
    /// pending details into sessions and returns the key and workflow ID, which may be null, to the
    /// registering studio.
    /// </summary>
    public Elberix.Flow.Studio.Common.Communication.RegisterResponse RegisterStudio(Guid id)
    {
        try
        {
            sessionLock.EnterReadLock();
            if (pendingSession?.SittingKey != id)
            {
                return null;
            }
        }
        finally
        {
            sessionLock.ExitReadLock();
        }
        // Stopped before moving the session, so the startup timeout no longer fires for a studio
        // that has registered.
        studioStartupTimeout.Stop();

        var response = new Elberix.Flow.Studio.Common.Communication.RegisterResponse
        {
            SittingKey = pendingSession.SittingKey.Value,
            WorkflowId = pendingSession.WorkflowId
        };
        sessionLock.EnterWriteLock();
        sessions.Add(id, (pendingSession.ServerUrl!, pendingSession.Login!, pendingSession.ServerVersion!));
        pendingSession = null;
        sessionLock.ExitWriteLock();

        return response;
    }
    /// <summary>
    /// Returns at once if the splash screen is already visible. Otherwise it shows it, switching to
    /// the splash screen's own thread through Invoke when called from another thread.
    /// </summary>
    private void ShowSplash()
    {
        if (splashScreen.Visible)
        {
            return;
        }
        if (splashScreen.InvokeRequired)
        {
            splashScreen.Invoke(() => splashScreen.Show());
            return;
        }
        splashScreen.Show();
    }
    public void HideSplash()
    {
        if (splashScreen.Visible)
        {
            splashScreen.Invoke(() => splashScreen.Hide());
        }
    }
}
