/*
 * Starts the WPF application through a fixed chain of checks, then loads data behind a splash
 * screen before showing the main window. OnStartup applies any stored language choice and stops
 * early if the required framework is missing or another instance is running. It then hooks the
 * exception handlers and registers shared services with Workflow. ShowMainWindowAsync runs the
 * loader and opens the main window only if loading succeeds. Both exception handlers share
 * ApplicationHelper's flags: the first fatal error gets logged, sent to telemetry, shown in a
 * dialog and ends the application.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using Common;
using Gurock.SmartInspect;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Telemetry;

namespace CalsaLia
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            LanguageHelper.OnPreviewApplicatonLoading();
            if (ConfigLanguage.I.CustomLanguage != null)
            {
                // Any stored language other than English falls back to Russian, e.g.
                // Languages.English gives "en-US".
                var s = ConfigLanguage.I.CustomLanguage.Value == Languages.English ? "en-US" : "ru";
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(s);
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(s);

                // WPF elements format with "en-US" unless this default is overridden.
                // OverrideMetadata is allowed once per type and must run before any element
                // exists, so it happens ahead of the first window.
                FrameworkElement.LanguageProperty.OverrideMetadata(
                    typeof(FrameworkElement),
                    new FrameworkPropertyMetadata(
                        System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag)));
            }

            if (!DotNetVersionHelper.Is46RCOrHigher())
            {
                var x = new Hyperlink(new Run(".Net Framework 4.6"));
                x.NavigateUri = new Uri("http://www.google.com/?gws_rd=cr,ssl&ei=CJxOVuD1IYKLuwSsm4CACw#q=.net+framework+4.6");
                // Clicking the link opens the address in the default browser and ends the
                // application, since it can't run on this framework.
                x.RequestNavigate += (sender, e1) =>
                {
                    System.Diagnostics.Process.Start(e1.Uri.ToString());
                    ApplicationHelper.ShutDown();
                };
                var window = new Window
                {
                    Content = new TextBlock { FontSize = 18, Margin = new Thickness(20) }.WithInlines(new Inline[] { new Run("Please, install "), x }),
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };

                window.ShowDialog();
                // Reached when the dialog is closed without the link being used.
                Application.Current?.Shutdown();
                return;
            }

            if (!Environment.Is64BitOperatingSystem && !System.IO.Directory.Exists(Common.PgBundledServerHelper.PgsqlBinDirectory))
            {
                MessageBox.Show("32bit OS is not supported by this instanse. Please, download 32bit installer of CalsaLia");
                ApplicationHelper.ShutDown();
            }

            if (ApplicationInstanceHelper.IsAnotherInstanceExisted(5000))
            {
                MessageBox.Show("Another process of \"CalsaLia.exe\" running.");
                Application.Current.Shutdown();
                return;
            }

            // Handlers are attached before any window loads, so failures during splash loading are
            // also reported.
            this.Dispatcher.UnhandledException += OnDispatcherUnhandledException;
            UnhandledExceptionMonitor.UnhandledException += OnUnhandledException;
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += (b, c) => OnUnhandledException(c.Exception);

            Workflow.RegisterInstance<Dispatcher>(Application.Current.Dispatcher);
            Workflow.RegisterInstance<GCNotifier>(new GCNotifier(new GCLogger(), 50));

            // The splash screen is closed before the main window opens. In this mode that gap
            // doesn't end the application; it runs until Shutdown is called.
            Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            // This is async void, so exceptions after the await resume on the UI thread and reach
            // OnDispatcherUnhandledException.
            ShowMainWindowAsync();
        }

        private async void ShowMainWindowAsync()
        {
            Telemetric.TrackEvent(TeleEvents.ApplicationStarted);

            SplashScreenViewModel model = new SplashScreenViewModel();
            var splashScreen = new SplashScreen { DataContext = model };
            splashScreen.Show();

            var q = System.Diagnostics.Stopwatch.StartNew();
            ModelModule.LoadProtoMetadata();
            q.Stop();
            Telemetric.Main.TrackMetric(TeleMetrics.ConvertionFromOldTime,
                q.ElapsedMilliseconds);

            // A false result means loading failed, and the application shuts down instead of
            // showing the main window.
            var l = await ZenreVex.Loader.LoadAsync(model);
            if (l)
            {
                splashScreen.Close();

                new MainWindow { DataContext = new MainWindowViewModel() }.Show();

                return;
            }

            ApplicationHelper.ShutDown();
        }

        private void OnUnhandledException(Exception ex)
        {
            // Setting this flag makes OnDispatcherUnhandledException skip later exceptions, so
            // only one error dialog appears.
            ApplicationHelper.IsUnhandledExceptionCatched = true;

            // During shutdown the error is only logged, with no dialog or telemetry.
            if (ApplicationHelper.IsShuttingDown)
            {
                ((Session)LogSessions.Main).LogException("Unhanlded exception while shutting down in a background thread", ex);
                return;
            }

            LogSessions.Main.LogException("Unhandled exception in background thread", ex, Level.Fatal);
            Telemetric.Main.TrackException(ex, new Dictionary<string, string> { { "Is Fatal", "true" } });
            // Flushing first gets the report out before the blocking dialog and the shutdown.
            Telemetric.Main.Flush();

            // When the helper returns an operation, Wait blocks this thread until the dialog
            // closes, so shutdown follows the user's confirmation.
            DispatcherHelper.InvokeIfNotSTA(() =>
            {
                new CriticalErrorDialogWindow { DataContext = new CriticalErrorDialogViewModel(ex), Topmost = true }.ShowDialog();
            }, System.Windows.Threading.DispatcherPriority.Send)?.Wait();

            ApplicationHelper.ShutDown();
        }

        private void OnDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            Exception ex = e.Exception;

            // A fatal error has already been reported, so this one is ignored.
            if (ApplicationHelper.IsUnhandledExceptionCatched)
            {
                return;
            }
            ApplicationHelper.IsUnhandledExceptionCatched = true;

            if (ApplicationHelper.IsShuttingDown)
            {
                ((Session)LogSessions.Main).LogException("Unhanlded exception while shutting down in the main thread", ex);
                e.Handled = true;
                return;
            }

            LogSessions.Main.LogException("Unhandled exception in main thread", ex, Level.Fatal);
            Telemetric.Main.TrackException(ex, new Dictionary<string, string> { { "Is Fatal", "true" } });
            Telemetric.Main.Flush();
            // Marking the exception handled stops WPF from ending the process before the dialog is
            // shown.
            e.Handled = true;
            new CriticalErrorDialogWindow { DataContext = new CriticalErrorDialogViewModel(ex), Topmost = true }.ShowDialog();
            ApplicationHelper.ShutDown();
        }
    }
}
