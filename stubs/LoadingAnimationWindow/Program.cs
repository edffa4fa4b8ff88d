using System;
using System.Windows;
using System.Windows.Controls;

namespace LoadingAnimationWindow
{
    /// <summary>
    /// Stand-in for the suite's LoadingAnimationWindow.exe. MainWindow.SetLoading starts it from
    /// RootPath with "-t type" and closes it with WM_CLOSE, finding it by its caption: a small
    /// topmost window that says that it is loading, with the type it was given.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            string type = "";
            for (int index = 0; index + 1 < args.Length; index++)
            {
                if ("-t" == args[index])
                {
                    type = args[index + 1];
                }
            }

            Window window = new Window();
            window.Title = "BRIVERIA Manager Loading Animation";
            window.Width = 300;
            window.Height = 120;
            window.Topmost = true;
            window.ResizeMode = ResizeMode.NoResize;
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            window.Content = new TextBlock()
            {
                Text = "Loading... (type " + type + ")",
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            new Application().Run(window);
        }
    }
}
