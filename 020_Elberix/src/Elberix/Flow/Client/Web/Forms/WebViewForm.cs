/*
 * Windows Forms window that hosts the Blazor App component in a WebView2 control. The constructor
 * first builds the designer layout, then wires a service provider into the control. That provider
 * holds configuration from an optional JSON file and the registrations made by Startup. The wiring
 * also sets the host page and mounts App at "#app". Once WebView2 finishes initializing, browser
 * accelerator keys are turned off and camera and geolocation requests are granted. Closing the
 * window ends the process.
 */
using Microsoft.AspNetCore.Components.WebView.WindowsForms;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Web.WebView2.Core;
using ElbeRix.Flow.Client.SharedWebComponents.Misc.Link;
using ElbeRix.Framework.Util;
namespace Elberix.Flow.Client.Web.Forms;

public class WebViewForm : Form {
    private System.ComponentModel.IContainer components = null;
    private BlazorWebView blazorWebView1;

    public WebViewForm(bool isDev = false) {
        // Must come before SetupServices, which dereferences the blazorWebView1 created here.
        InitializeComponent();
        SetupServices(isDev);
        this.FormClosed += (_, _) => {
            // Exit(0) ends the whole process when the window closes, not just this form.
            Environment.Exit(0);
        };
    }


    private void SetupServices(bool isDev = false) {
        try {
            IConfigurationBuilder builder = new ConfigurationBuilder()
                .AddJsonFile("wwwroot/appsettings.json", optional: true);

            IConfiguration config = builder.Build();

            var services = new ServiceCollection();
            services.AddScoped<IConfiguration>(_ => config);

            services.AddWindowsFormsBlazorWebView();

            Startup startup = new Startup(Actually.No<ExecutionWebLink>());

            // Every registration has to be made before BuildServiceProvider, because services
            // added after the build would not be seen by the provider.
            startup.ConfigureServices(services, this, isDev);
            var serviceProvider = services.BuildServiceProvider();

            blazorWebView1.Services = serviceProvider;

            blazorWebView1.HostPage = "wwwroot/index.html";
            blazorWebView1.RootComponents.Add<App>(
                "#app", 
                parameters: null);

            blazorWebView1.WebView.CoreWebView2InitializationCompleted += (sender, e) => {
                // Settings are applied only when initialization succeeded. On failure the handler
                // does nothing.
                if (e.IsSuccess) {
                    blazorWebView1.WebView.CoreWebView2.Settings.AreBrowserAcceleratorKeysEnabled = false;

                    blazorWebView1.WebView.CoreWebView2.PermissionRequested += (sender, args) => {
                        // Only these two kinds are set to Allow. Any other permission request
                        // keeps its default state.
                        if (args.PermissionKind == CoreWebView2PermissionKind.Camera ||
                            args.PermissionKind == CoreWebView2PermissionKind.Geolocation) {

                            args.State = CoreWebView2PermissionState.Allow;
                        }
                    };
                }
            };
        } catch (Exception e) {
            // Exceptions from setup are only written to the console and not rethrown, so the form
            // is still shown.
            Console.WriteLine(e);
        }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
        if (disposing && (components != null)) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebViewForm));
        this.blazorWebView1 = new BlazorWebView();
        this.SuspendLayout();
        // 
        // blazorWebView1
        // 
        this.blazorWebView1.Dock = DockStyle.Fill;
        this.blazorWebView1.Location = new Point(0, 0);
        this.blazorWebView1.Name = "blazorWebView1";
        this.blazorWebView1.Size = new Size(800, 450);
        this.blazorWebView1.TabIndex = 0;
        this.blazorWebView1.Text = "blazorWebView1";
        // 
        // WebViewForm
        // 
        this.AutoScaleDimensions = new SizeF(7F, 15F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.ClientSize = new Size(800, 450);
        this.Controls.Add(this.blazorWebView1);
        this.Icon = (Icon?)resources.GetObject("elberix-icon-app");
        this.MinimumSize = new Size(600, 450);
        this.Name = "WebViewForm";
        this.Text = "Flow Classic - Windows Client";
        this.WindowState = FormWindowState.Maximized;
        this.ResumeLayout(false);
    }

    #endregion
}
