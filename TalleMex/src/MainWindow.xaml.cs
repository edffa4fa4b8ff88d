/*
 * Runs the application's main window. When the window's source is initialized, it swaps in a fresh
 * MainForm, translates its labels, picks a title and logo width from a PC type code, centres
 * itself, stores its window handle in the registry and hooks a window procedure. Other processes
 * then drive the window with messages, each matched either by a fixed number from Constants or by
 * a value fetched into the m_...WM fields. These messages shut the app down, forward a value to a
 * gadget, open a gadget, toggle the mask, or start and stop a separate loading-animation process.
 * Navigation between the group list and a group's gadget page goes through ShowGadgetForm and
 * BackBtn_Click. Both refuse to act while either mask grid is visible, and both keep MainControl's
 * group index in step.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Windows.Media.Imaging;
using System.Diagnostics;
using System.Timers;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using TalleMex.Controls;

namespace TalleMex
{
	/// <summary>
	/// Holds the shared command, message, group, gadget, registry and process names. Gadget IDs are
	/// matched elsewhere as strings of the form "0x" plus four uppercase hex digits.
	/// </summary>
	internal static class Constants
    {
        public const uint CMD_START_GADGET = 0x00010001;
        public const uint CMD_SHOW_GADGET = 0x00010002;
        public const uint CMD_HIDE_GADGET = 0x00010003;
        public const uint CMD_EXIT_GADGET = 0x00010004;
        public const uint CMD_TELL_GADGET = 0x00010005;

        public const uint HWND_BROADCAST = 0xFFFF;
        public const uint WM_CLOSE = 0x0010;
        public const uint WM_USER = 0x0400;
        /// <summary>
        /// WndProc treats each of these numbers as equivalent to the matching m_...WM field, so a
        /// sender may use either the fixed number or the fetched one.
        /// </summary>
        public const uint WM_CLOSE_APPS = 0x0528;
        public const uint WM_SEND_MSG = 0x0529;
        public const uint WM_OPEN_GADGET = 0x0530;
        public const uint WM_MASK = 0x0531;
        public const uint WM_LOADING = 0x0532;

        public const string MSTR_CLOSE_APPS = "BRIVERIA Manager Msg - Close Apps";
        public const string MSTR_SEND_MSG = "BRIVERIA Manager Msg - Send Msg";
        public const string MSTR_OPEN_GADGET = "BRIVERIA Manager Msg - Open Gadget";
        public const string MSTR_MASK = "BRIVERIA Manager Msg - Mask";
        public const string MSTR_LOADING = "BRIVERIA Manager Msg - Loading";

        // the group id
        public const uint GROUP_UNKNOWN = 0x0000;
        public const uint GROUP_SYSTEM = 0x0010;
        public const uint GROUP_UPDATTE = 0x0020;
        public const uint GROUP_SECURITY = 0x0030;
        public const uint GROUP_RECOVERY = 0x0040;
        public const uint GROUP_POWER = 0x0050;
        public const uint GROUP_SETTING = 0x0060;

		//the gadget id
        public const uint GADGET_SYSTEM_INFORMATION = 0x0101;
		public const uint GADGET_SUPPORT = 0x0605;
        public const uint GADGET_BIOS_UPDATE = 0x0210;
        public const uint GADGET_DRIVER_UPDATE = 0x0202;
        public const uint GADGET_AP_UPDATE = 0x0203;
        public const uint GADGET_PC_CLEANUP = 0x0301;
        public const uint GADGET_USB_LOCK = 0x0302;
        public const uint GADGET_RECOVERY = 0x0401;
        public const uint GADGET_SYSTEM_PROTECTION = 0x0402;
        public const uint GADGET_RECOVERY_Drive = 0x0403;
        public const uint GADGET_AI_CHARGER = 0x0501;
        public const uint GADGET_POWER_MANAGER = 0x0502;
        public const uint GADGET_FAMILY_SAFETY = 0x0503;
        public const uint GADGET_AI_BOOTING = 0x0601;
        public const uint GADGET_LIGHTING = 0x0602;
        public const uint GADGET_NFC = 0x0604;
		public const uint GADGET_MYLOGO = 0x0606;
        public const uint GADGET_SYNC_UP = 0x0610;

        /// <summary>
        /// This subkey is opened under HKEY_LOCAL_MACHINE with write access by SaveHandleToRegKey
        /// and SetLoading. If the open returns null, both methods log the failure and return false.
        /// </summary>
        public const string BASE_SUB_KEY = "SOFTWARE\\BRIVERIA\\BRIVERIA Manager";

        /// <summary>
        /// Holds the main window handle, stored as a 32-bit integer.
        /// </summary>
        public const string MATRIX_HANDLE_KEY_NAME = "Common - Matrix Handle";
        public const string OS_TYPE_KEY_NAME = "Common - OS Type";
        /// <summary>
        /// SetLoading writes 1 here when the loading animation starts and 0 when it stops.
        /// </summary>
        public const string LOADING_KEY_NAME = "Common - Loading";

        public const string PC_TYPE_KEY_NAME = "PC Type";
        public const string BIOS_RELEASE_DATE_KEY_NAME = "Common - BIOS Release Date";
        public const string BIOS_VERSION_KEY_NAME = "Common - BIOS Version";

        public const string MATRIX_PROCESS_NAME = "BRIVERIA Manager";
        public const string MATRIX_CAPTION_NAME = "BRIVERIA Manager";

        /// <summary>
        /// The loading exe is launched from MainControl's RootPath. When loading stops, the caption
        /// is searched first and the process name is the fallback for finding the window to close.
        /// </summary>
        public const string LOADING_EXE_NAME = "LoadingAnimationWindow.exe";
        public const string LOADING_PROCESS_NAME = "LoadingAnimationWindow";
        public const string LOADING_CAPTION_NAME = "BRIVERIA Manager Loading Animation";
    };

    public partial class MainWindow : Window
    {
        FrameworkElement _title;

        /// <summary>
        /// Stays null until SourceInitialize configures it. SetLoading(true) before that point
        /// throws, and the exception is caught and reported as false.
        /// </summary>
        Process m_loadingProcess;
        /// <summary>
        /// The message numbers stay zero until SourceInitialize fetches them, which happens before
        /// WndProc is hooked.
        /// </summary>
        uint m_closeAppsWM;
        uint m_sendMsgWM;
        uint m_openGadgetWM;
        uint m_maskWM;
        uint m_loadingWM;

        /// <summary>
        /// A one-shot timer that defers command-line handling until shortly after the window source
        /// exists.
        /// </summary>
        System.Timers.Timer m_initDelayTimer;

        [DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("user32.dll")]
        static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, UIntPtr wParam, IntPtr lParam);
        [DllImport("User32.dll")]
        static extern bool SetWindowText(IntPtr hWnd, String windowName);

	#region 原有控制項(關閉,跳轉...)

        /// <summary>
        /// DragMove needs the left button held down, which is guaranteed here because the handler
        /// is attached to MouseLeftButtonDown on the template's title part.
        /// </summary>
        private void Window_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            DragMove();//此程式可以拖動窗口
        }


		/// <summary>
		/// The application shuts down only if DestroyAllGadgets reports success. If any gadget
		/// refuses to be destroyed, the window stays open.
		/// </summary>
		private void MainCloseBtn_Click(object sender, RoutedEventArgs e)
        {
            if (DestroyAllGadgets())
            {
                System.Windows.Application.Current.Shutdown();
            }
        }


        private void MainSmallBtn_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void LeftBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        private void RightBtn_Click(object sender, RoutedEventArgs e)
        {
        }
		/// <summary>
		/// CommonTools.RootWindow is assigned before InitializeComponent, so ShowGadgetForm,
		/// BackBtn_Click and anything else reading it later find this window.
		/// </summary>
		public MainWindow()
		{
			CommonTools.RootWindow = this;
			InitializeComponent();

			this.MatrixVersion.Text = MainControl.Instance().MatrixVersion;

			// FindName returns null when the template has no PART_Title. In that case no drag
			// handler is attached and the window cannot be dragged by its title.
			this._title = (FrameworkElement)this.Template.FindName("PART_Title", this);
			if (null != this._title)
				this._title.MouseLeftButtonDown += Window_MouseLeftButtonDown_1;
			m_loadingProcess = null;
			m_closeAppsWM = m_sendMsgWM = m_openGadgetWM = m_maskWM = m_loadingWM = 0;

            // The native window handle does not exist yet in the constructor, so the handle, hook,
            // registry and timer setup are deferred to SourceInitialized.
            SourceInitialized += SourceInitialize;
		}

        private void SourceInitialize(object sender, EventArgs e)
        {
            MainForm m = new MainForm();
            // Replaces the MainForm declared in XAML with a new one. Main_Menu is nulled so it no
            // longer refers to the removed control.
            this.MainFormContainerGrid.Children.Clear();
            this.Main_Menu = null;
            this.MainFormContainerGrid.Children.Add(m);

            // Each header's current text serves as the translation key and is replaced by its
            // translation.
            System.Windows.Controls.TextBlock tb = m.MainListView.ListViewTitleNameTbk;
            tb.Text = Gadgets.CommonFolder.MultiLanguage.Translate(tb.Text);
            tb = m.MainListView.ListViewTitleVersionTbk;
            tb.Text = Gadgets.CommonFolder.MultiLanguage.Translate(tb.Text);
            tb = m.MainListView.ListViewTitleHotKeyTbk;
            tb.Text = Gadgets.CommonFolder.MultiLanguage.Translate(tb.Text);


            //Get PC Type(2019.5.8)
            uint pcType = CommonFunction.GetPCType();

            //Change Title and Icon
            Uri uri = new Uri("pack://siteoforigin:,,,/resource/Icon/AppIcon.ico", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(uri);
            // Codes 1 and anything unrecognised use a logo width of 84 and a translated title.
            // Codes 2 and 3 use 125 and the same untranslated title. For example, pcType 0 falls
            // to the last branch and shows the translated "BRIVERIA Manager".
            if (1 == pcType)//1-BRIVERIA Business Manager
            {
                LogoIconGrid.Width = 84;
                LogoTitleTbk.Text = "BRIVERIA Business Manager";
                LogoTitleTbk.Text = Gadgets.CommonFolder.MultiLanguage.Translate(LogoTitleTbk.Text);
                this.Title = LogoTitleTbk.Text;
            }
            else if (2 == pcType)//2-BRIVERIA Command
            {
                LogoIconGrid.Width = 125;
                LogoTitleTbk.Text = "BRIVERIA Command";
                this.Title = LogoTitleTbk.Text;
            }
            else if (3 == pcType)//3-COLORFUL Command 
            {
                LogoIconGrid.Width = 125;
                LogoTitleTbk.Text = "BRIVERIA Command";
                this.Title = LogoTitleTbk.Text;
            }
            else
            {
                LogoIconGrid.Width = 84;
                LogoTitleTbk.Text = "BRIVERIA Manager";
                LogoTitleTbk.Text = Gadgets.CommonFolder.MultiLanguage.Translate(LogoTitleTbk.Text);
                this.Title = LogoTitleTbk.Text;
            }

            //Cneter the window
            this.Left = (SystemParameters.PrimaryScreenWidth - this.Width) / 2;
            this.Top = (SystemParameters.PrimaryScreenHeight - this.Height) / 2;

            //Get WM
            m_closeAppsWM = CommonFunction.GetCloseAppsWM();
            m_sendMsgWM = CommonFunction.GetSendMsgWM();
            m_openGadgetWM = CommonFunction.GetOpenGadgetWM();
            m_maskWM = CommonFunction.GetMaskWM();
            m_loadingWM = CommonFunction.GetLoadingWM();

            //Obtain and Save Matrix Window Handle
            IntPtr matrixHandle = (new WindowInteropHelper(this)).Handle;
            HwndSource.FromHwnd(matrixHandle).AddHook(WndProc);
            if (false == SaveHandleToRegKey(matrixHandle))
            {
                Logger.log_error("SaveHandleToRegKey(hwnd) failed...", -1, this.Name, "SourceInitialize");
            }

            //Init Loading
            m_loadingProcess = new Process();
            m_loadingProcess.StartInfo.FileName = MainControl.Instance().RootPath + "\\" + Constants.LOADING_EXE_NAME;
            m_loadingProcess.StartInfo.WorkingDirectory = MainControl.Instance().RootPath;

            // AutoReset false makes the timer fire once, 200 ms after Start. Its Elapsed handler
            // runs on a thread-pool thread, not the UI thread.
            m_initDelayTimer = new System.Timers.Timer(200);
            m_initDelayTimer.Enabled = false;
            m_initDelayTimer.AutoReset = false;
            m_initDelayTimer.Elapsed += new ElapsedEventHandler(this.InitDelayTimer_Elapsed);
            m_initDelayTimer.Stop();
            m_initDelayTimer.Start();
        }

        /// <summary>
        /// Any exception from the command-line handling is logged. This runs on a thread-pool
        /// thread, so the log names the class rather than reading this.Name.
        /// </summary>
        private void InitDelayTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // run -open when exist input command
                if (false == CommonTools.CommandLineHandler(Environment.GetCommandLineArgs()))
                {
                    Logger.log_error("CommonTools.CommandLineHandler(Environment.GetCommandLineArgs()) failed...", -1, "MainWindow", "SourceInitialize");
                }
            }
            catch (Exception err)
            {
                Logger.log_error("Exception: " + err.ToString(), -1, "MainWindow", "InitDelayTimer_Elapsed");
            }
        }
        // retrieve the WndProc
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                if (Constants.WM_CLOSE_APPS == msg || m_closeAppsWM == msg)
                {
                    Logger.log_info("got WM_CLOSE_APPS msg", this.Name, "WndProc");
                    System.Windows.Application.Current.Shutdown();
                }
                else if (Constants.WM_SEND_MSG == msg || m_sendMsgWM == msg)
                {
                    // COM send msg to gadget
                    string gadgetId = "0x" + wParam.ToString("X4");
                    // ToInt32 throws OverflowException for a 64-bit value outside the int range.
                    // That exception is caught below and logged.
                    int value = lParam.ToInt32();
                    Logger.log_info("send msg to gadget " + gadgetId, this.Name, "WndProc");
                    if (false == MainControl.Instance().SendMsg(gadgetId, value))
                    {
                        Logger.log_error("MainControl.Instance().SendMsg(wParam,lParam) failed...", -1, this.Name, "WndProc");
                    }
                }
                else if (Constants.WM_OPEN_GADGET == msg || m_openGadgetWM == msg)
                {
                    // COM open gadget ID
                    string gadgetId = "0x" + wParam.ToString("X4");
                    Logger.log_info("open gadget " + gadgetId, this.Name, "WndProc");
                    if (false == this.JumpToGadget(gadgetId))
                    {
                        Logger.log_error("-open " + gadgetId + " failed...", -1, this.Name, "WndProc");
                    }
                }
                else if (Constants.WM_MASK == msg || m_maskWM == msg)
                {
                    // COM way to mask matrix
                    string para = wParam.ToString();
                    bool enable = (para.CompareTo("1") == 0);
                    if (false == this.SetMask(enable))
                    {
                        Logger.log_error("-mask " + para + " failed...", -1, this.Name, "WndProc");
                    }
                }
                else if (Constants.WM_LOADING == msg || m_loadingWM == msg)
                {
                    // COM way to control the loading animation
                    string para = wParam.ToString();
                    bool enable = (para.CompareTo("1") == 0);
                    // lParam becomes the animation type, passed to the loading exe as "-t"
                    // followed by the number.
                    int type = lParam.ToInt32();
                    if (false == this.SetLoading(enable, type))
                    {
                        Logger.log_error("-loading " + para + " failed...", -1, this.Name, "WndProc");
                    }
                }
            }
            catch (Exception err)
            {
                Logger.log_error("Exception: " + err.ToString(), -1, this.Name, "WndProc");
            }
            return IntPtr.Zero;
        }
        /// <summary>
        /// Returns false when the key cannot be opened for writing or the write throws. ToInt32
        /// throws for a handle outside the int range, and that case is also caught and reported as
        /// false.
        /// </summary>
        private bool SaveHandleToRegKey(IntPtr matrixHandle)
        {
            RegistryKey regBaseKey = null;
            try
            {
                regBaseKey = Registry.LocalMachine.OpenSubKey(Constants.BASE_SUB_KEY, true);
                if (null == regBaseKey)
                {
                    Logger.log_error("Registry.LocalMachine.OpenSubKey(BASE_SUB_KEY, true) failed...", -1, this.Name, "SaveHandleToRegKey");
                    return false;
                }
                regBaseKey.SetValue(Constants.MATRIX_HANDLE_KEY_NAME, matrixHandle.ToInt32());
                // On the early-return path the key is null, so the only paths needing Close are
                // success and the catch below.
                regBaseKey.Close();
            }
            catch (Exception err)
            {
                Logger.log_error("Exception : " + err.ToString(), -1, this.Name, "SaveHandleToRegKey");
                if (null != regBaseKey)
                    regBaseKey.Close();
                return false;
            }
            return true;
        }
        /// <summary>
        /// MaskGrid's visibility is the state that ShowGadgetForm and BackBtn_Click check, so an
        /// enabled mask blocks navigation. Both branches show a new TransparentWindow.
        /// </summary>
        public bool SetMask(bool enable)
        {
            try
            {
                if (enable)
                {
                    this.MaskGrid.Visibility = Visibility.Visible;
                    new TransparentWindow().Show();
                }
                else
                {
                    this.MaskGrid.Visibility = Visibility.Collapsed;
                    new TransparentWindow().Show();
                }
            }
            catch (Exception err)
            {
                Logger.log_error("Exception: " + err.ToString(), -1, this.Name, "SetMask");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Enabling turns the mask on, sets the registry flag to 1 and starts the loading exe with
        /// the type. Disabling waits 200 ms on the calling thread, turns the mask off, clears the
        /// flag, releases the Process object and sends WM_CLOSE to the loading window. Any
        /// exception closes the key and yields false.
        /// </summary>
        public bool SetLoading(bool enable, int type)
        {
            RegistryKey regBaseKey = null;
            try
            {
                regBaseKey = Registry.LocalMachine.OpenSubKey(Constants.BASE_SUB_KEY, true);
                if (null == regBaseKey)
                {
                    Logger.log_error("Registry.LocalMachine.OpenSubKey(BASE_SUB_KEY, true) failed...", -1, this.Name, "SetLoading");
                    return false;
                }
                if (enable)
                {
                    this.SetMask(true);
                    regBaseKey.SetValue(Constants.LOADING_KEY_NAME, 1);
                    m_loadingProcess.StartInfo.Arguments = "-t " + type.ToString();
                    m_loadingProcess.Start();
                }
                else
                {
                    Thread.Sleep(200);
                    this.SetMask(false);
                    regBaseKey.SetValue(Constants.LOADING_KEY_NAME, 0);
                    if (null != m_loadingProcess)
                    {
                        // Process.Close frees the component's resources but does not end the
                        // external process. That is why the window is found and sent WM_CLOSE
                        // below.
                        m_loadingProcess.Close();
                    }
                    // The window is looked up by caption first. If that fails, the main window
                    // handle of the first process with the loading name is used. For example, with
                    // two such processes and no caption match, only p[0]'s window is closed.
                    IntPtr loadingHandle = FindWindow(null, Constants.LOADING_CAPTION_NAME);
                    Process[] p = Process.GetProcessesByName(Constants.LOADING_PROCESS_NAME);
                    if (IntPtr.Zero == loadingHandle)
                    {
						loadingHandle = (p.Length > 0) ? p[0].MainWindowHandle : IntPtr.Zero;
                    }
					if (IntPtr.Zero != loadingHandle)
                    {
                        SendMessage(loadingHandle, Constants.WM_CLOSE, UIntPtr.Zero, IntPtr.Zero);
                    }
                }
                regBaseKey.Close();
            }
            catch (Exception err)
            {
                Logger.log_error("Exception: " + err.ToString(), -1, this.Name, "SetLoading");
                if (null != regBaseKey)
                    regBaseKey.Close();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Searches groups and gadgets in order, with i and j tracking the group and in-group
        /// positions of the gadget whose Id string equals gadgetId. Returns false when no gadget
        /// matches, when leaving the current gadget page is refused, or on an exception.
        /// </summary>
        public bool JumpToGadget(string gadgetId, bool bNeedToRestore = true)
        {
            try
            {
                int i, j;
                i = 0;
                foreach (GroupControl groupControl in MainControl.Instance().GroupControls)
                {
                    j = 0;
                    foreach (GadgetControl gadgetControl in groupControl.GadgetControls)
                    {
                        if (gadgetControl.Id.CompareTo(gadgetId) == 0)
                        {
                            this.Visibility = Visibility.Visible;
                            if (bNeedToRestore)
                            {
                                // Setting Minimized and then Normal leaves the window in the
                                // Normal state, whether it was minimized or not.
                                this.WindowState = System.Windows.WindowState.Minimized;
                                this.WindowState = System.Windows.WindowState.Normal;
                            }
                            // If the target is already the open gadget, no navigation happens. A
                            // groupIndex of -1, set by BackBtn_Click, never matches because i
                            // starts at 0.
                            if (i == MainControl.Instance().groupIndex && j == MainControl.Instance().GroupControls[i].gadgetIndex)
                            {
                                return true;
                            }
                            // A hidden container means a gadget page is open, so the window goes
                            // back to the group list before opening the target's group.
                            if (Visibility.Visible != this.MainFormContainerGrid.Visibility)
                            {
                                this.BackBtn_Click(null, null);
                                // BackBtn_Click leaves the group page up when it is refused; the
                                // current gadget then stays shown and the jump fails.
                                if (Visibility.Visible != this.MainFormContainerGrid.Visibility)
                                {
                                    return false;
                                }
                            }
                            // Records the target's position within its group before that group's
                            // page is opened.
                            groupControl.gadgetIndex = j;
                            this.ShowGadgetForm(i);
                            return true;
                        }
                        j++;
                    }
                    i++;
                }
            }
            catch (Exception err)
            {
                Logger.log_error("Exception: " + err.ToString(), -1, this.Name, "JumpToGadget");
            }
            // Reached both when no gadget matches and after a caught exception, so an exception is
            // followed by this "not found" entry too.
            Logger.log_error("target gadget(" + gadgetId + ") not found...", -1, this.Name, "JumpToGadget");
            return false;
        }
        /// <summary>
        /// Stops at the first gadget whose Destroy returns false. Gadgets before it stay destroyed,
        /// and those after it are not attempted.
        /// </summary>
        protected bool DestroyAllGadgets()
        {
            try
            {
                MainControl mainCtrl = MainControl.Instance();
                foreach (GroupControl groupCtrl in mainCtrl.GroupControls)
                {
                    foreach (GadgetControl gadgetCtrl in groupCtrl.GadgetControls)
                    {
                        if (false == gadgetCtrl.Destroy())
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Logger.log_error("Exception: " + err.ToString(), -1, this.Name, "DestroyAllGadgets");
                return false;
            }
            return true;
        }
    #endregion

        public void ShowGadgetForm(int groupIndex)
        {
            bool bCheckFlag = true;
            // Dispatcher.Invoke runs the delegate synchronously and returns only after it has set
            // bCheckFlag. Navigation is refused if either TransparentMaskGrid or MaskGrid is not
            // collapsed.
            this.Dispatcher.Invoke(new Action(delegate()
            {
                bCheckFlag = (Visibility.Collapsed == CommonTools.RootWindow.TransparentMaskGrid.Visibility) && (Visibility.Collapsed == CommonTools.RootWindow.MaskGrid.Visibility);
            }), null);
            if (false == bCheckFlag)
            {
                Logger.log_info("Matrix is loading or busy...", this.Name, "GadgetButtonExecute");
                return;
            }


            // Hides the group list and app header, then shows the gadget menu, back button and
            // translated group name.
            this.MainFormContainerGrid.Visibility = Visibility.Collapsed;
            this.AppNameImg.Visibility = Visibility.Collapsed;
            this.MatrixVersion.Visibility = Visibility.Collapsed;

            this.GadgetMenu.Visibility = Visibility.Visible;
            this.BackBtn.Visibility = Visibility.Visible;
            this.NowGroupName.Visibility = Visibility.Visible;

            MainControl mainCtrl = MainControl.Instance();
            // The open group's index is recorded before the menu shows it. BackBtn_Click and
            // JumpToGadget read this value.
            mainCtrl.groupIndex = groupIndex;
            String groupName = mainCtrl.GroupControls[groupIndex].Caption;
            this.NowGroupName.Text = Gadgets.CommonFolder.MultiLanguage.Translate(groupName);

            this.GadgetMenu.ShowGadgetGroup(groupIndex);
        }
        private void BackBtn_Click(object sender, RoutedEventArgs e)
        {
            bool bCheckFlag = true;
            this.Dispatcher.Invoke(new Action(delegate()
            {
                bCheckFlag = (Visibility.Collapsed == CommonTools.RootWindow.TransparentMaskGrid.Visibility) && (Visibility.Collapsed == CommonTools.RootWindow.MaskGrid.Visibility);
            }), null);
            if (false == bCheckFlag)
            {
                Logger.log_info("Matrix is loading or busy...", this.Name, "GadgetButtonExecute");
                return;
            }

            
            MainControl mainCtrl = MainControl.Instance();
            // Uses the group recorded by ShowGadgetForm. This handler is reached either from the
            // back button, which is visible only on a gadget page, or from JumpToGadget when the
            // container is hidden.
            GroupControl groupCtrl = mainCtrl.GroupControls[mainCtrl.groupIndex];
            // If HideGadget refuses, the gadget page stays up. JumpToGadget detects this through
            // the still-hidden container.
            if (false == CommonTools.RootGadgetForm.HideGadget(mainCtrl.groupIndex, groupCtrl.gadgetIndex))
            {
                Logger.log_info("HideGadget() return false...", this.Name, "BackBtn_Click");
                return;
            }
            // -1 marks that no group page is open.
            mainCtrl.groupIndex = -1;

            this.MainFormContainerGrid.Visibility = Visibility.Visible;
            
            this.AppNameImg.Visibility = Visibility.Visible;
            this.MatrixVersion.Visibility = Visibility.Visible;

            this.GadgetMenu.Visibility = Visibility.Collapsed;
            this.BackBtn.Visibility = Visibility.Collapsed;
            this.NowGroupName.Visibility = Visibility.Collapsed;

            // FindResource throws if the "FormGridFadeIn" key is missing. The storyboard replays
            // each time the list page returns.
            Storyboard OutStoryboard = (Storyboard)FindResource("FormGridFadeIn");
            OutStoryboard.Begin();
        }

    }
}
