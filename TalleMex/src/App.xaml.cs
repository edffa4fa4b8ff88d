/*
 * Keeps one running instance and brackets the application's lifetime with logging and main-control
 * setup. The static constructor runs before any instance member and creates a semaphore named
 * after the assembly. If that name already exists, it forwards the command-line arguments through
 * CommonTools.CommandLineHandler to the running instance and exits with -1. Otherwise OnStartup
 * opens the log before initializing MainControl, and OnExit destroys MainControl before closing
 * the log, so failures at either end can still be logged.
 */
using System.Windows;
using System;
using System.Reflection;
using System.Threading;

namespace TalleMex
{
    public partial class App : Application
    {
        /// <summary>
        /// Held in a static field so the semaphore object, and with it the claimed name, stays
        /// reachable for the whole process lifetime.
        /// </summary>
        static readonly Semaphore singleInstanceWatcher_;
        static readonly bool createdNew_;
        static App()
        {
            // only one instance is allow for each User
            singleInstanceWatcher_ = new Semaphore(0, 1, Assembly.GetExecutingAssembly().GetName().Name, out createdNew_);
            if (!createdNew_)
            {
                // send message to prime instance by command line's args
                if (!TalleMex.CommonTools.CommandLineHandler(System.Environment.GetCommandLineArgs()))
                {
                    Logger.log_error("CommandLineHandler(Environment.GetCommandLineArgs()) failed...", -1, "App", "SourceInitialize");
                }
                // only one instance is allow for each User
                System.Environment.Exit(-1);
            }
        }
        protected override void OnStartup(StartupEventArgs e)
        {
            Logger.init("BRIVERIA Manager", AppDomain.CurrentDomain.BaseDirectory + "Log");
            Logger.enable(-1);
            Logger.log_info("App is starting", typeof(App).Name, "OnStartup");

            if (!Controls.MainControl.Instance().Initialize())
            {
                Logger.log_error("MainControl.Instance().Initialize() failed...", -1, "App", "OnStartup");
            }            
            // Startup continues even when MainControl initialization failed; the failure is only
            // logged.
            base.OnStartup(e);
        }

        protected override void OnExit(ExitEventArgs e)
        {            
            if (!Controls.MainControl.Instance().Destroy())
            {
                Logger.log_error("MainControl.Instance().Destroy() failed...", -1, "App", "OnExit");
            }
            Logger.log_info("App is closing", typeof(App).Name, "OnExit");
            // Closed after the last log call, since nothing can be logged once the logger is
            // closed.
            Logger.close();
            base.OnExit(e);
        }
    }
}
