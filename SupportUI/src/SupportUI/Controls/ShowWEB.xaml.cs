using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using BRIVERIA.DT.CommonFolder;
using Microsoft.Win32;

namespace SupportUI.Controls
{
    /// <summary>
    /// Interaction logic for ShowWEB.xaml
    /// </summary>
    public partial class ShowWEB : Window
    {
        /// <summary>
        /// Only GetDeviceCaps, GetDC and ReleaseDC are used below; this import is not called in this
        /// class.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int GetSystemDefaultLCID();

        [DllImport("gdi32.dll")]
        static extern int GetDeviceCaps(IntPtr hdc, int Index);

        [DllImport("user32.dll")]
        static extern IntPtr GetDC(IntPtr Hwnd); 

        [DllImport("user32.dll")]
        static extern int ReleaseDC(IntPtr Hwnd, IntPtr hdc);
        /// <summary>
        /// GetDeviceCaps indexes for horizontal and vertical pixels per logical inch.
        /// </summary>
        const int LOGPIXELSX = 88;
        const int LOGPIXELSY = 90;
        public ShowWEB()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it sizes webBrowser, which exists only once
            // the XAML has loaded.
            ResizeFrame(0, 0);
            this.ShowInTaskbar = false;
            this.Topmost = true;
        }
        public void ShowWPFMessageBox()
        {
            {

                BRIVERIA.DT.CommonFolder.MultiLanguage.IniInitial("Support");
                this.Title = BRIVERIA.DT.CommonFolder.MultiLanguage.Translate("ObroDor Contact Information");  

                int open = 0;
                string keyName = @"SOFTWARE\Wow6432Node\BRIVERIA\BRIVERIA Manager";
                RegistryKey sitekey = Registry.LocalMachine.OpenSubKey(keyName);
                if (sitekey != null)
                {
                    // A missing key, or a value that is missing or not a DWORD, leaves open at 0,
                    // which selects the DT page.
                    object modelType = sitekey.GetValue("Model Type WMI");
                    if (modelType is int)
                        open = (int)modelType;
                    sitekey.Close();
                }
                // Model types 1, 2 and 3 get the MB contact page; every other value gets the DT
                // page.
                if (open == 1 || open == 2 || open == 3)
                {
                    this.webBrowser.Source = new Uri("pack://siteoforigin:,,,/Support/resource/Contact_MB/contact_256_n00.htm", UriKind.RelativeOrAbsolute);
                }
                else
                {
                    this.webBrowser.Source = new Uri("pack://siteoforigin:,,,/Support/resource/Contact_DT/contact_256_n00.htm", UriKind.RelativeOrAbsolute);
                }
            }
        
            // Modal, so the caller's click handler returns only after this window is closed.
            this.ShowDialog();
        }
        public void ResizeFrame(int valueH, int valueW)
        {
            IntPtr hdc = GetDC(IntPtr.Zero);
            double srdpi = GetDeviceCaps(hdc, LOGPIXELSX);
            double srdpiY = GetDeviceCaps(hdc, LOGPIXELSY);
            ReleaseDC(IntPtr.Zero, hdc);
            // The window shrinks as DPI rises. At 96 dpi deltaWidth is 600-625 = -25, so the width
            // stays 625. At 120 dpi deltaWidth is 750-625 = 125, so the width becomes 500.
            double deltaWidth = 625 * srdpi / 100 - 625;
            if (deltaWidth > 0)
                this.Width = 625 - deltaWidth;
            else
                this.Width = 625;
            double deltaHeight = 413 * srdpiY / 100 - 413;
            if (deltaHeight > 0)
                this.Height = 413 - deltaHeight;
            else
                this.Height = 413;
            // The browser is kept 20 wider and 40 taller than the window.
            this.webBrowser.Width = this.Width + 20;
            this.webBrowser.Height = this.Height + 40;
        }
       
    }
   
}
