using System.Diagnostics;
using System.Text.RegularExpressions;
using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;
using OpenQA.Selenium.Chromium;
using OpenQA.Selenium.Support.UI;

namespace WebClient.Tests;

/// <summary>
/// The example host (examples/WebClient.Host, built with the solution) on a free port, shown in Debian's
/// headless chromium (chromium, chromium-driver); the Flow server stand-in's test certificate is not checked.
/// </summary>
public sealed class Browser : IDisposable
{
    private readonly Process _host;

    public ChromeDriver Driver { get; }

    public string Address { get; }

    public Browser()
    {
        var root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Elberix.slnx"))) root = Path.GetDirectoryName(root);
        _host = Process.Start(new ProcessStartInfo("dotnet", ["run", "--no-build", "--project", Path.Combine(root, "examples/WebClient.Host"),
            "--", "--urls", "http://127.0.0.1:0"]) { RedirectStandardOutput = true });
        for (string line; (line = _host.StandardOutput.ReadLine()) != null && Address == null;)
        {
            Address = Regex.Match(line, @"Now listening on: (\S+)") is { Success: true } m ? m.Groups[1].Value : null;
        }
        var options = new ChromeOptions { BinaryLocation = "/usr/bin/chromium" };
        options.AddArguments("--headless=new", "--no-sandbox", "--disable-dev-shm-usage", "--ignore-certificate-errors", "--window-size=1280,900");
        Driver = new ChromeDriver(ChromeDriverService.CreateDefaultService("/usr/bin"), options, TimeSpan.FromSeconds(60));
    }

    /// <summary>Waits (up to 60 s) for what the condition finds; a screenshot shows where it stopped.</summary>
    public T Until<T>(Func<IWebDriver, T> condition)
    {
        try
        {
            var wait = new WebDriverWait(Driver, TimeSpan.FromSeconds(60)) { PollingInterval = TimeSpan.FromMilliseconds(200) };
            // The page renders again while it is read.
            wait.IgnoreExceptionTypes(typeof(StaleElementReferenceException));
            return wait.Until(condition);
        }
        catch (WebDriverTimeoutException)
        {
            Shoot("timeout");
            throw;
        }
    }

    /// <summary>Clicks what find gives once it is there (again when the page has rendered it anew meanwhile).</summary>
    public void Click(Func<IWebDriver, IWebElement> find) => Until(d => find(d) is { } found && Clicked(found));

    private static bool Clicked(IWebElement element)
    {
        element.Click();
        return true;
    }

    public void ClickButton(string text) =>
        Click(d => d.FindElements(By.CssSelector("button")).FirstOrDefault(b => b.Displayed && b.Enabled && b.Text.Contains(text, StringComparison.OrdinalIgnoreCase)));

    public static Func<IWebDriver, IWebElement> Text(string text) => d => d.FindElements(By.XPath($"//*[text()='{text}']")).FirstOrDefault(e => e.Displayed);

    /// <summary>Saves a screenshot of the page to the temp folder.</summary>
    public void Shoot(string name) => Driver.GetScreenshot().SaveAsFile(Path.Combine(Path.GetTempPath(), $"webclient-{name}.png"));

    public void Dispose()
    {
        Driver.Quit();
        _host.Kill(true);
    }
}

public class BrowserTests(Server server, Browser browser) : IClassFixture<Server>, IClassFixture<Browser>
{
    /// <summary>Connects (Connect stays disabled without an address), signs in with a wrong, then the right password and finds the workflow's card on the home menu.</summary>
    private void SignIn(string workflow)
    {
        browser.Driver.Navigate().GoToUrl(browser.Address);
        var address = browser.Until(d => d.FindElements(By.CssSelector("input")).FirstOrDefault());
        Assert.False(browser.Driver.FindElements(By.CssSelector("button")).First(b => b.Text.Contains("Connect", StringComparison.OrdinalIgnoreCase)).Enabled);
        address.SendKeys(server.Address);
        browser.ClickButton("Connect");
        browser.Until(d => d.Url.EndsWith("/login") ? d.FindElements(By.CssSelector("input")).FirstOrDefault() : null).SendKeys("anna");
        browser.ClickButton("Sign in");
        var password = browser.Until(d => d.FindElements(By.CssSelector("input[type=password]")).FirstOrDefault());
        password.SendKeys("wrong");
        browser.ClickButton("Sign in");
        browser.Until(d => d.FindElements(By.XPath("//*[contains(text(), 'Invalid user name or password')]")).FirstOrDefault(e => e.Displayed));
        browser.Shoot("login");
        browser.ClickButton("OK");
        password.Clear();
        password.SendKeys("secret");
        browser.ClickButton("Sign in");
        browser.Until(Browser.Text(workflow));
    }

    [Fact]
    public async Task StartsAWorkflowFromTheMenuAndFillsItsStepToTheEnd()
    {
        await server.Publish(ExecutionTests.Form());
        var driver = browser.Driver;
        SignIn("Form");
        browser.Click(Browser.Text("Form"));
        var inputs = browser.Until(d => d.FindElements(By.CssSelector("input")) is { Count: 8 } found ? found : null);
        inputs[0].SendKeys("Ada");
        inputs[1].SendKeys("42");
        // The date picker's own text box takes a date on change (typing into it reformats it key by key).
        driver.ExecuteScript("arguments[0].value = '12/24/2026'; arguments[0].dispatchEvent(new Event('change', { bubbles: true }))", inputs[2]);
        inputs[5].Clear();
        inputs[5].SendKeys("pink" + Keys.Tab);
        browser.Click(d => d.FindElements(By.CssSelector(".listSelectionContainer button")).FirstOrDefault(b => b.Text.Contains("green")));
        browser.Shoot("step");
        browser.ClickButton("Send");
        browser.Until(_ => server.State.Events.Any(e => e.Kind == "RegisterEndWorkflowEvent" && e.Body.Contains("Ada") && e.Body.Contains("42")
            && e.Body.Contains("2026-12-24") && e.Body.Contains("green") && e.Body.Contains("pink")));
        browser.Shoot("end");
    }

    [Fact]
    public async Task QueuesAStartOfflineAndSendsItOnline()
    {
        await server.Publish(OfflineTests.OfflineForm());
        SignIn("Offline form");
        var sent = server.State.Executions.Count();
        // The browser goes offline (navigator.onLine): the start is queued and the page goes back home.
        browser.Driver.NetworkConditions = new ChromiumNetworkConditions { IsOffline = true };
        browser.Click(Browser.Text("Offline form"));
        browser.Until(d => d.Url.TrimEnd('/') == browser.Address.TrimEnd('/') && d.FindElements(By.XPath("//*[text()='Offline form']")).Any(e => e.Displayed));
        Assert.Equal(sent, server.State.Executions.Count());
        browser.Driver.NetworkConditions = new ChromiumNetworkConditions { IsOffline = false };
        browser.Until(_ => server.State.Executions.Count() > sent);
        browser.Shoot("offline");
    }

    [Fact]
    public async Task ListsAHandedOverExecutionInTheInboxAndTakesItToTheEnd()
    {
        await server.Publish(InboxTests.Relay());
        SignIn("Relay");
        browser.Click(Browser.Text("Relay"));
        // Handed over to the next lane, the execution shows in the home's inbox card (its title opens it).
        browser.Click(Browser.Text("Inbox"));
        browser.Until(d => d.FindElements(By.CssSelector("[id^=inbox-item-]")).FirstOrDefault(e => e.Displayed && e.Text.Contains("Relay", StringComparison.OrdinalIgnoreCase)));
        browser.Shoot("inbox");
        browser.Click(d => d.FindElements(By.CssSelector("[id^=inbox-item-]")).FirstOrDefault(e => e.Text.Contains("Relay", StringComparison.OrdinalIgnoreCase)));
        browser.Until(d => d.FindElements(By.CssSelector("input")).FirstOrDefault(e => e.Displayed)).SendKeys("Grace");
        browser.ClickButton("Send");
        browser.Until(_ => server.State.Events.Any(e => e.Kind == "RegisterEndWorkflowEvent" && e.Body.Contains("Grace")));
    }
}
