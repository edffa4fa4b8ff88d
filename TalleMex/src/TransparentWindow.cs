using System;
using System.Windows;
using System.Windows.Media;

namespace TalleMex
{
    /// <summary>
    /// Borderless and transparent over the main window; it closes itself as soon as it has been
    /// shown and hands activation back to the main window.
    /// </summary>
    public class TransparentWindow : Window
    {
        public TransparentWindow()
        {
            this.WindowStyle = WindowStyle.None;
            this.AllowsTransparency = true;
            this.Background = Brushes.Transparent;
            this.ShowInTaskbar = false;
            this.Owner = CommonTools.RootWindow;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.Width = this.Owner.ActualWidth;
            this.Height = this.Owner.ActualHeight;

            this.ContentRendered += delegate (object sender, EventArgs e)
            {
                this.Close();
                CommonTools.RootWindow.Activate();
            };
        }
    }
}
