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

    /// <summary>Connects (Connect stays disabled without an address), signs in with a wrong, then the right password and finds the workflow's card on the home menu.</summary>
    public void SignIn(string server, string workflow)
    {
        Driver.Navigate().GoToUrl(Address);
        var address = Until(d => d.FindElements(By.CssSelector("input")).FirstOrDefault());
        Assert.False(Driver.FindElements(By.CssSelector("button")).First(b => b.Text.Contains("Connect", StringComparison.OrdinalIgnoreCase)).Enabled);
        address.SendKeys(server);
        ClickButton("Connect");
        Until(d => d.Url.EndsWith("/login") ? d.FindElements(By.CssSelector("input")).FirstOrDefault() : null).SendKeys("anna");
        ClickButton("Sign in");
        var password = Until(d => d.FindElements(By.CssSelector("input[type=password]")).FirstOrDefault());
        password.SendKeys("wrong");
        ClickButton("Sign in");
        Until(d => d.FindElements(By.XPath("//*[contains(text(), 'Invalid user name or password')]")).FirstOrDefault(e => e.Displayed));
        Shoot("login");
        ClickButton("OK");
        password.Clear();
        password.SendKeys("secret");
        ClickButton("Sign in");
        Until(Text(workflow));
    }

    /// <summary>Saves a screenshot of the page to the temp folder.</summary>
    public void Shoot(string name) => Driver.GetScreenshot().SaveAsFile(Path.Combine(Path.GetTempPath(), $"webclient-{name}.png"));

    public void Dispose()
    {
        Driver.Quit();
        _host.Kill(true);
    }
}
