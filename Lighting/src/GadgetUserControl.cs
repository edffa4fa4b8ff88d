/*
 * Drives a desktop light panel through native device calls and picks one of two screens at
 * construction from a queried status: a classic screen with fixed brightness modes, or a
 * three-zone colour screen. Both screens load their last state from Mode.ini and let the user edit
 * it in the UI. On Apply they write to the device and save to the INI; the classic screen also
 * sends a message to a separate window. Colour-zone data sits in parallel lists indexed by
 * SelectedColorSetBtn, and every INI read goes through the shared temp buffer. The host controls
 * visibility and shutdown through Command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Lighting.Controls;
using Multi_Language = Gadgets.CommonFolder.MultiLanguage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Lighting
{
    public partial class GadgetUserControl : UserControl
    {
        #region "Light definition"
        /// <summary>
        /// Device ID that SetMode uses for the classic screen. It stays 0 until init_Lighting picks
        /// one of its two IDs, so SetMode is only meaningful after that has run.
        /// </summary>
        private uint BIOS_ID = 0;
        /// <summary>
        /// One 255-character buffer shared by every GetPrivateProfileString call. Each read
        /// overwrites it, so its text must be taken with ToString before the next read.
        /// </summary>
        private System.Text.StringBuilder temp = new StringBuilder(255);
        /// <summary>
        /// Holds both the classic "LightingMode" section and the per-zone colour sections, whose
        /// names start with "UserDefined_" or "Default_".
        /// </summary>
        private string LightingINI = System.AppDomain.CurrentDomain.BaseDirectory + @"Lighting\Mode.ini";
        private string AppSetupINI = System.AppDomain.CurrentDomain.BaseDirectory + @"Lighting\AppSetup.ini";
        /// <summary>
        /// Folder that picture names such as PIC_OFF.png are appended to on the classic screen.
        /// init_Lighting switches it to Lighting_Mode_01 when its first status query returns 0.
        /// </summary>
        private string LightingPICmode = System.AppDomain.CurrentDomain.BaseDirectory + @"Lighting\resource\Lighting_Mode_02\";
        /// <summary>
        /// Set by Command 65537. Command 65538 runs 65537 first while this is still false.
        /// </summary>
        private bool initIF = false;
        /// <summary>
        /// Zero handle passed as the last argument of every SendMessage call in Applybtn_Click.
        /// </summary>
        private IntPtr tempZerohWnd = new System.IntPtr(0);
        /// <summary>
        /// Looked up again by FindWindow on every Apply, so a window that appears later is still
        /// found.
        /// </summary>
        private IntPtr hWnd = new System.IntPtr(0);
        /// <summary>
        /// Name of the radio button that matches the mode last loaded or applied.
        /// RadioButton_CheckedChanged compares against it to decide whether Apply needs enabling.
        /// It stays null when the stored mode is not "0" to "4", and then any radio enables Apply.
        /// </summary>
        private string LightingMode = null;

        #endregion

        #region ColorfulLighting definition
        /// <summary>
        /// Device IDs for the colour writes, indexed by zone 0 to 2 in the same order as
        /// ColorfulLightingDataList.
        /// </summary>
        public uint[] ColorfulLightingRGBBIOS_ID = { 0xC00D0000, 0xC00E0000, 0xC00C0000 };
        public uint[] ColorfulLightingOnOffBIOS_ID = { 0xC0700000, 0xC0600000, 0xC0500000 };
        
        /// <summary>
        /// One entry per zone, created by init_ColorfulLighting. Entry 0 drives the right-area
        /// gradient stop, 1 the left and 2 the bottom.
        /// </summary>
        List<ColorfulLightingData> ColorfulLightingDataList = new List<ColorfulLightingData>();
        /// <summary>
        /// Tab0 to Tab2 in zone order, so TabList[SelectedColorSetBtn] is the tab for the current
        /// zone.
        /// </summary>
        List<RadioButton> TabList = new List<RadioButton>();
        /// <summary>
        /// Current zone, expected to be 0 to 2. It indexes both lists, so any other value makes the
        /// indexing throw; the callers catch and log that.
        /// </summary>
        public int SelectedColorSetBtn;
        /// <summary>
        /// Drag flag. Press sets it; release, leaving outside the ring and entering the null area
        /// clear it. MouseMove samples colours only while it is set.
        /// </summary>
        bool IsMouseDown = false;
        /// <summary>
        /// Reused buffer that receives one sampled 32-bit wheel pixel.
        /// </summary>
        byte[] pix = new byte[4];
        /// <summary>
        /// False while init_ColorfulLighting loads values, so slider changes caused by loading do
        /// not write back into zone data.
        /// </summary>
        private bool Initok = false;
        #endregion
        #region "light BIOS"
        /// <summary>
        /// Native device interface. AsWMI_Open is called in the constructor before any query, and
        /// AsWMI_Close only through Command 65540.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ACPIWMI.dll")]
        internal extern static bool AsWMI_Open();
        [System.Runtime.InteropServices.DllImport("ACPIWMI.dll")]
        internal extern static bool AsWMI_Close();
        [System.Runtime.InteropServices.DllImport("ACPIWMI.dll")]
        internal extern static bool AsWMI_DeviceControl(uint dwID, uint dwAction);
        [System.Runtime.InteropServices.DllImport("ACPIWMI.dll")]
        internal extern static bool AsWMI_GetDeviceStatus(uint dwID, ref uint dwResult);
        #endregion

        /// <summary>
        /// Used only by Applybtn_Click to find the window that is told about the chosen mode.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, UIntPtr wParam, IntPtr lParam);

        #region "import　ini file"
        /// <summary>
        /// INI helpers. Every call here passes the absolute paths built from the application base
        /// directory.
        /// </summary>
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        private static extern uint GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
        #endregion

        /// <summary>
        /// init_common runs before either screen is set up, so logging, translation setup and the
        /// version text are in place first. A status of 1 selects the colour grid; any other value
        /// selects the classic screen, including a 0 left unchanged because the query wrote
        /// nothing.
        /// </summary>
        public GadgetUserControl()
        {
            InitializeComponent();
            uint lightingStatus = 0;
            // The device interface is opened before the first status query and stays open until
            // Command 65540.
            AsWMI_Open();
            // The reply starts at 0, so a query that writes nothing is treated like any value
            // other than 1.
            AsWMI_GetDeviceStatus(0xC00F0000, ref lightingStatus);
            init_common();
            if (lightingStatus == 1)
            {
                init_ColorfulLighting();
                ColorLightingMainGrid.Visibility = Visibility.Visible;
            }
            else
            {
                init_Lighting();
                lighting.Visibility = Visibility.Visible;
            }

        }


        #region Common function
        /// <summary>
        /// Interface between the host application and the gadget
        /// </summary>
        /// <param name="commandid"></param>
        /// <param name="initData"></param>
        /// <returns></returns>
        public bool Command(uint commandid, object initData = null)
        {
            try
            {
                // Host protocol: 65537 only marks the gadget initialised, 65538 shows it
                // (initialising first if needed), 65539 hides it and 65540 closes the device
                // interface. Unknown IDs return false.
                switch (commandid)
                {
                    case 65537:
                        initIF = true;
                        return true;
                    case 65538:
                        {
                            // Recursing through 65537 keeps the flag logic in one place, so
                            // showing without a prior init still sets initIF.
                            if (!initIF) this.Command(65537, initData);
                            this.Visibility = Visibility.Visible;
                        }
                        return true;
                    case 65539:
                        {
                            this.Visibility = Visibility.Hidden;
                        }
                        return true;
                    case 65540:
                        {
                            // After this the native calls made by later clicks run without an open
                            // interface. The host is expected to send 65540 only when the gadget
                            // is finished.
                            AsWMI_Close();
                        }
                        return true;
                    default:
                        return false;
                }
            }
            catch (System.Exception)
            {
                // Any exception from the visibility changes or the native close is reported to the
                // host as false instead of propagating.
                return false;
            }
        }
        
        //init
        private void init_common()
        {
            // Every step is best effort: if logging, language setup or the INI read throws, the
            // remaining steps are skipped silently and the version fields keep their XAML text.
            try
            {
                //load log
                Logger.init("Lighting_Log", System.AppDomain.CurrentDomain.BaseDirectory + @"\Lighting\");
                Logger.enable(1);
                //Multi language
                Multi_Language.IniInitial("Lighting");
                //Ini load
                GetPrivateProfileString("Setup", "Version", "-.--.--", temp, 255, AppSetupINI);
                // "-.--.--" is the fallback when AppSetup.ini has no Setup/Version key. Both
                // screens show the same version text.
                GadgetVersion.Text = temp.ToString();
                GadgetVersionColorful.Text = temp.ToString();
            }
            catch (Exception)
            {
            }
        }

        private void init_Lighting()
        {
            try
            {
                // First query: a result of 0 selects the Lighting_Mode_01 picture set; any other
                // value keeps the Lighting_Mode_02 default set in the field initialiser.
                uint GpuMux = 0;
                AsWMI_GetDeviceStatus(0xC000B000, ref GpuMux);
                if (GpuMux == 0)
                {
                    LightingPICmode = System.AppDomain.CurrentDomain.BaseDirectory + @"Lighting\resource\Lighting_Mode_01\";
                }

                uint DeviceStatus = 0;
                // A reply of all ones (0xffffffff) switches to a two-choice on/off layout that
                // uses the other device ID. Any other reply keeps the five-choice layout on
                // 0xC0007000.
                AsWMI_GetDeviceStatus(0xC0007000, ref DeviceStatus);
                if (DeviceStatus == 0xffffffff)
                {
                    BIOS_ID = 0xC0006000;
                    GadgetIntroduction01.Text = Multi_Language.Translate("Controls the light of your desktop by turn off or on the light.");
                    T_Off.Text = Multi_Language.Translate("Off");
                    T_Dim.Text = Multi_Language.Translate("On");


                    // Only Off and the relabelled Dim ("On") remain visible in the two-choice
                    // layout, so these margins move them into the freed space. Default, Bright,
                    // Neutral and the info texts are hidden.
                    R_OffBtn.Margin = new System.Windows.Thickness(104, 312, 0, 0);
                    R_DimBtn.Margin = new System.Windows.Thickness(104, 242, 0, 0);
                    InfoPIC.Visibility = Visibility.Hidden;
                    R_DefaultBtn.Visibility = Visibility.Hidden;
                    R_BrightBtn.Visibility = Visibility.Hidden;
                    R_NeutralBtn.Visibility = Visibility.Hidden;
                    GadgetInfo01.Visibility = Visibility.Hidden;
                    GadgetInfo02.Visibility = Visibility.Hidden;
                    GadgetInfo03.Visibility = Visibility.Hidden;
                    GadgetInfo04.Visibility = Visibility.Hidden;
                }
                else
                {
                    BIOS_ID = 0xC0007000;
                    GadgetIntroduction01.Text = Multi_Language.Translate("Lighting setting allows you to control the desired brightness. You can also disable this setting if you wish.");
                    GadgetInfo01.Text = Multi_Language.Translate("Default");
                    GadgetInfo02.Text = Multi_Language.Translate("When you insert an external device, the light flashes as a feedback and return to neutral brightness afterwards. When the keyboard and mouse are idle for 2 minutes, the light will dim down.");
                    GadgetInfo03.Text = Multi_Language.Translate("Off") + "/" + Multi_Language.Translate("Dim") + "/" + Multi_Language.Translate("Neutral") + "/" + Multi_Language.Translate("Bright");
                    GadgetInfo04.Text = Multi_Language.Translate("Provides 3 level of static lighting to choose from or OFF. If option is enabled, “Default” setting will be disabled.");
                    T_Default.Text = Multi_Language.Translate("Default");
                    T_Off.Text = Multi_Language.Translate("Off");
                    T_Dim.Text = Multi_Language.Translate("Dim");
                    T_Neutral.Text = Multi_Language.Translate("Neutral");
                    T_Bright.Text = Multi_Language.Translate("Bright");
                }
                // Shared by both layouts.
                Applybtn.Content = Multi_Language.Translate("Apply");
                GadgetName.Text = Multi_Language.Translate("Lighting");

                //read Light ini
                GetPrivateProfileString("LightingMode", "Mode", "0", temp, 255, LightingINI);
                // The stored Mode maps "0" Off, "1" Dim, "2" Neutral, "3" Bright, "4" Default.
                // Default reuses the Neutral picture because Apply drives the device at level 2
                // for both. Any other text checks no radio and leaves LightingMode null.
                if (temp.ToString().Equals("0"))
                {
                    LightingPIC.Source = new BitmapImage(new Uri(LightingPICmode + "PIC_OFF.png", UriKind.Absolute));
                    R_OffBtn.IsChecked = true;
                    LightingMode = "R_OffBtn";
                }
                else if (temp.ToString().Equals("1"))
                {
                    LightingPIC.Source = new BitmapImage(new Uri(LightingPICmode + "PIC_Dim.png", UriKind.Absolute));
                    R_DimBtn.IsChecked = true;
                    LightingMode = "R_DimBtn";
                }
                else if (temp.ToString().Equals("2"))
                {
                    LightingPIC.Source = new BitmapImage(new Uri(LightingPICmode + "PIC_ON_Default_Neutral.png", UriKind.Absolute));
                    R_NeutralBtn.IsChecked = true;
                    LightingMode = "R_NeutralBtn";
                }
                else if (temp.ToString().Equals("3"))
                {
                    LightingPIC.Source = new BitmapImage(new Uri(LightingPICmode + "PIC_Bright.png", UriKind.Absolute));
                    R_BrightBtn.IsChecked = true;
                    LightingMode = "R_BrightBtn";
                }
                else if (temp.ToString().Equals("4"))
                {
                    LightingPIC.Source = new BitmapImage(new Uri(LightingPICmode + "PIC_ON_Default_Neutral.png", UriKind.Absolute));
                    R_DefaultBtn.IsChecked = true;
                    LightingMode = "R_DefaultBtn";
                }

                // Setting IsChecked above can run the radio handler before LightingMode is
                // assigned, which enables Apply. Disabling it here keeps Apply off until the user
                // picks a different mode.
                Applybtn.IsEnabled = false;

            }
            catch (Exception)
            {
            }
        }
        //event
        private void RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            try
            {

                // The cast assumes only RadioButtons raise this event; anything else throws and is
                // silently ignored.
                RadioButton rb = (RadioButton)sender;
                // Apply is enabled when the radio differs from the applied mode, but selecting the
                // applied mode again does not disable it.
                if (!rb.Name.Equals(LightingMode))
                {
                    Applybtn.IsEnabled = true;
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// open close function
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        private bool SetMode(int mode)
        {
            try
            {
                // Stays 0 if the status query writes nothing, and 0 matches only mode 0.
                uint devStatus = 0;
                // The return values of the native calls are ignored. Success is judged only by
                // reading the status back and comparing it with the requested mode, e.g.
                // SetMode(3) is true only when the device then reports 3.
                AsWMI_DeviceControl(BIOS_ID, Convert.ToUInt32(mode));
                AsWMI_GetDeviceStatus(BIOS_ID, ref devStatus);
                if (mode == devStatus)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Only one branch runs, the first checked radio in Off, Dim, Neutral, Bright, Default
        /// order. The picture, the INI and LightingMode are updated only when SetMode confirms the
        /// device accepted the level, so a rejected mode leaves the stored mode unchanged.
        /// </summary>
        private void Applybtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The handle is looked up fresh each time. If no matching window exists it is
                // zero, and the later SendMessage goes to that zero handle.
                hWnd = FindWindow("#32770", "BRIVERIA_Manager Lighting");
                if (R_OffBtn.IsChecked == true)
                {
                    if (SetMode(0))
                    {
                        LightingPIC.Source = new BitmapImage(new Uri(LightingPICmode + "PIC_OFF.png", UriKind.Absolute));
                        WritePrivateProfileString("LightingMode", "Mode", "0", LightingINI);
                        // close
                        UIntPtr CommandID = new System.UIntPtr(0x0401);
                        // Each mode sends its own command ID (0x0401, 0x0402, 0x0403, 0x0411,
                        // 0x0405) with a zero last argument.
                        SendMessage(hWnd, 0x0111, CommandID, tempZerohWnd);
                        LightingMode = "R_OffBtn";
                    }
                }
                else if (R_DimBtn.IsChecked == true)
                {
                    if (SetMode(1))
                    {
                        LightingPIC.Source = new BitmapImage(new Uri(LightingPICmode + "PIC_Dim.png", UriKind.Absolute));
                        WritePrivateProfileString("LightingMode", "Mode", "1", LightingINI);
                        UIntPtr CommandID = new System.UIntPtr(0x0402);
                        SendMessage(hWnd, 0x0111, CommandID, tempZerohWnd);
                        LightingMode = "R_DimBtn";
                    }
                }
                else if (R_NeutralBtn.IsChecked == true)
                {
                    if (SetMode(2))
                    {
                        LightingPIC.Source = new BitmapImage(new Uri(LightingPICmode + "PIC_ON_Default_Neutral.png", UriKind.Absolute));
                        WritePrivateProfileString("LightingMode", "Mode", "2", LightingINI);
                        UIntPtr CommandID = new System.UIntPtr(0x0403);
                        SendMessage(hWnd, 0x0111, CommandID, tempZerohWnd);
                        LightingMode = "R_NeutralBtn";
                    }
                }
                else if (R_BrightBtn.IsChecked == true)
                {
                    if (SetMode(3))
                    {
                        LightingPIC.Source = new BitmapImage(new Uri(LightingPICmode + "PIC_Bright.png", UriKind.Absolute));
                        WritePrivateProfileString("LightingMode", "Mode", "3", LightingINI);
                        UIntPtr CommandID = new System.UIntPtr(0x0411);
                        SendMessage(hWnd, 0x0111, CommandID, tempZerohWnd);
                        LightingMode = "R_BrightBtn";
                    }
                }
                else if (R_DefaultBtn.IsChecked == true)
                {
                    // Default drives the device at the same level 2 as Neutral but stores "4", so
                    // init_Lighting restores the Default radio rather than Neutral.
                    if (SetMode(2))
                    {
                        LightingPIC.Source = new BitmapImage(new Uri(LightingPICmode + "PIC_ON_Default_Neutral.png", UriKind.Absolute));
                        WritePrivateProfileString("LightingMode", "Mode", "4", LightingINI);
                        UIntPtr CommandID = new System.UIntPtr(0x0405);
                        SendMessage(hWnd, 0x0111, CommandID, tempZerohWnd);
                        LightingMode = "R_DefaultBtn";
                    }
                }
                // Runs whether or not SetMode succeeded, so a failed apply also needs a new radio
                // change to re-enable the button.
                Applybtn.IsEnabled = false;
            }
            catch (Exception)
            {
            }
        }
        #endregion
        //============================================================================================
        #region ColorfulLighting
        #region IniFunction
        private void init_ColorfulLighting()
        {
            // Any failure is logged and leaves Initok false, which keeps the lightness slider from
            // writing into zone data afterwards.
            try
            {
                //ColorfulLightingDataList init
                for (int i = 0; i < 3; i++)
                {
                    // Builds the three zones in order so list index, tab name suffix and device ID
                    // index all line up.
                    ColorfulLightingData CD = new ColorfulLightingData();
                    ColorfulLightingDataList.Add(CD);
                    RadioButton RD = ColorLightingMainGrid.FindName("Tab" + i.ToString()) as RadioButton;
                    TabList.Add(RD);
                }
                // Each zone previews its colour through one named gradient stop in the grid. A
                // missing name yields null, and colour assignment to that zone then throws.
                ColorfulLightingDataList[0].LightingAreaColor = ColorLightingMainGrid.FindName("LightRightAreaColor_G20Mode") as GradientStop;
                ColorfulLightingDataList[1].LightingAreaColor = ColorLightingMainGrid.FindName("LightLeftAreaColor_G20Mode") as GradientStop;
                ColorfulLightingDataList[2].LightingAreaColor = ColorLightingMainGrid.FindName("LightBottomAreaColor1_G20Mode") as GradientStop;
                //Get last setting from INI
                GetIniDataAndSet("UserDefined_");
                // Pushing loaded values into the controls raises the slider's ValueChanged while
                // Initok is still false, which enables the buttons. The four assignments below
                // must come after this call to reset them.
                SetSelectedColorLightingUI();

                ColorApplybtn.IsEnabled = false;
                LastSavingbtn.IsEnabled = false;
                SyncColorbtn.IsEnabled = false;
                Defaultbtn.IsEnabled = true;
                ColorApplybtn.Content = Multi_Language.Translate("Apply");
                GadgetNameColorful.Text = Multi_Language.Translate("Lighting");
                Tab0.Content = Multi_Language.Translate("Zone 1");
                Tab1.Content = Multi_Language.Translate("Zone 2");
                Tab2.Content = Multi_Language.Translate("Zone 3");
                SyncColorbtn.Content = Multi_Language.Translate("Sync");
                LastSavingbtn.Content = Multi_Language.Translate("Back");
                Defaultbtn.Content = Multi_Language.Translate("Default");

                Text_BreatheLight.Text = Multi_Language.Translate("Breath lighting effect");
                // From here on, slider changes write into the selected zone's Lightness.
                Initok = true;

            }
            catch (Exception)
            {
                Logger.log_error();
            }
        }
        #endregion

        #region FunctionSetUI
        /// <summary>
        /// Copies the selected zone's saved state into the shared controls: tab, slider, marker
        /// position and centre colour. It uses the same +50 and +35 offsets (minus 7) as the mouse
        /// handlers, so a restored marker lands where it was clicked.
        /// </summary>
        private void SetSelectedColorLightingUI()
        {
            try
            {
                TabList[SelectedColorSetBtn].IsChecked = true;
                // This assignment raises LightnessSlider_ValueChanged when the value changes.
                // After init that rewrites the same zone's Lightness as an int and enables the
                // action buttons.
                SliderForLightness.Value = ColorfulLightingDataList[SelectedColorSetBtn].Lightness;
                ColorPick.Margin = new Thickness(ColorfulLightingDataList[SelectedColorSetBtn].PointAtColorWheel.X + 50 - 7, ColorfulLightingDataList[SelectedColorSetBtn].PointAtColorWheel.Y + 35 - 7, 0, 0);
                // The stored RGB array is in R, G, B order. The marker centre shows the raw
                // colour, not the lightness-scaled preview colour.
                ColorPick_center.Fill = new SolidColorBrush(System.Windows.Media.Color.FromRgb(ColorfulLightingDataList[SelectedColorSetBtn].ColorRGB[0], ColorfulLightingDataList[SelectedColorSetBtn].ColorRGB[1], ColorfulLightingDataList[SelectedColorSetBtn].ColorRGB[2]));
                HSVbarColor.Background = ColorPick_center.Fill;
            }
            catch (Exception)
            {
                Logger.log_error();
            }
        }
        #endregion

        #region UI_Event
        /// <summary>
        /// Samples the wheel image under the pointer and, inside the coloured ring, stores that
        /// colour for the current zone. The drag flag is set even outside the ring, so a press in
        /// the hole followed by a move into the ring still picks colours.
        /// </summary>
        private void Color_Wheel_MouseDown(object sender, MouseButtonEventArgs e)//MouseButtonEventArgs
        {
            try
            {
                IsMouseDown = true;
                // The wheel source must be a BitmapSource; any other source makes bit null, and
                // the pixel mapping then throws and is logged.
                BitmapSource bit = (Img_Color_Wheel.Source) as BitmapSource;
                Point p = e.GetPosition(Img_Color_Wheel);
                ColorfulLightingDataList[SelectedColorSetBtn].PointAtColorWheel = p;
                // Maps layout coordinates to bitmap pixels, e.g. with ActualWidth 210 and
                // PixelWidth 420, p.X 105 becomes pixel 210.
                int x = (int)(p.X / Img_Color_Wheel.ActualWidth * bit.PixelWidth);
                int y = (int)(p.Y / Img_Color_Wheel.ActualHeight * bit.PixelHeight);
                // Ring test around the centre (105,105): the squared distance must lie between 54²
                // (2916) and 105² (11025). For example, (105,30) gives 75² = 5625 and is accepted,
                // while the centre itself gives 0 and is rejected.
                if (((p.X - 105) * (p.X - 105) + (p.Y - 105) * (p.Y - 105) < 11025) && ((p.X - 105) * (p.X - 105) + (p.Y - 105) * (p.Y - 105) > 2916))
                {
                    ColorApplybtn.IsEnabled = true;
                    LastSavingbtn.IsEnabled = true;
                    SyncColorbtn.IsEnabled = true;
                    Defaultbtn.IsEnabled = true;
                    // The marker is placed with the same offsets that SetSelectedColorLightingUI
                    // applies to the stored point.
                    ColorPick.Margin = new Thickness(p.X + 50 - 7, p.Y + 35 - 7, 0, 0);
                    CroppedBitmap cb = new CroppedBitmap(bit, new Int32Rect(x, y, 1, 1));
                    // Reads the single pixel into pix with a 4-byte stride. The code then treats
                    // bytes 2, 1, 0 as red, green, blue.
                    cb.CopyPixels(pix, 4, 0);
                    ColorPick_center.Fill = new SolidColorBrush(System.Windows.Media.Color.FromRgb(pix[2], pix[1], pix[0]));
                    HSVbarColor.Background = ColorPick_center.Fill;

                    ColorfulLightingDataList[SelectedColorSetBtn].ColorRGB[0] = pix[2];
                    ColorfulLightingDataList[SelectedColorSetBtn].ColorRGB[1] = pix[1];
                    ColorfulLightingDataList[SelectedColorSetBtn].ColorRGB[2] = pix[0];
                    //right
                    if (SelectedColorSetBtn != 2)
                    {
                        // Zones 0 and 1 preview at full alpha (255) and zone 2 at alpha 80. In
                        // every case the colour is scaled by the current slider value.
                        ColorfulLightingDataList[SelectedColorSetBtn].LightingAreaColor.Color = ColorToHSV_ForLightnessChange(ColorfulLightingDataList[SelectedColorSetBtn].ColorRGB, SliderForLightness.Value, 255);
                    }
                    else
                    {
                        ColorfulLightingDataList[SelectedColorSetBtn].LightingAreaColor.Color = ColorToHSV_ForLightnessChange(ColorfulLightingDataList[SelectedColorSetBtn].ColorRGB, SliderForLightness.Value, 80);
                    }
                }
                // Marks the press handled so it does not route further up the tree.
                e.Handled = true;
            }
            catch (Exception)
            {
                Logger.log_error();
            }
        }

        /// <summary>
        /// Same sampling as MouseDown, but only while the drag flag is set, so plain hovering never
        /// changes a zone.
        /// </summary>
        private void Color_Wheel_MouseMove(object sender, MouseEventArgs e)//MouseEventArgs
        {
            try
            {
                if (IsMouseDown)
                {
                    BitmapSource bit = (Img_Color_Wheel.Source) as BitmapSource;

                    Point p = e.GetPosition(Img_Color_Wheel);
                    ColorfulLightingDataList[SelectedColorSetBtn].PointAtColorWheel = p;
                    int x = (int)(p.X / Img_Color_Wheel.ActualWidth * bit.PixelWidth);
                    int y = (int)(p.Y / Img_Color_Wheel.ActualHeight * bit.PixelHeight);
                    // The outer limit while dragging is 104² (10816), slightly inside the 105
                    // radius accepted on press. For example, a point at distance 104.5 is accepted
                    // on press but ignored while dragging.
                    if (((p.X - 105) * (p.X - 105) + (p.Y - 105) * (p.Y - 105) < 10816) && ((p.X - 105) * (p.X - 105) + (p.Y - 105) * (p.Y - 105) > 2916))
                    {
                        ColorApplybtn.IsEnabled = true;
                        LastSavingbtn.IsEnabled = true;
                        SyncColorbtn.IsEnabled = true;
                        Defaultbtn.IsEnabled = true;
                        ColorPick.Margin = new Thickness(p.X + 50 - 7, p.Y + 35 - 7, 0, 0);
                        CroppedBitmap cb = new CroppedBitmap(bit, new Int32Rect(x, y, 1, 1));

                        cb.CopyPixels(pix, 4, 0);
                        ColorPick_center.Fill = new SolidColorBrush(System.Windows.Media.Color.FromRgb(pix[2], pix[1], pix[0]));
                        // Builds a second brush with the same colour instead of sharing the centre
                        // brush, so the two controls end up showing the same colour.
                        HSVbarColor.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(pix[2], pix[1], pix[0]));
                        ColorfulLightingDataList[SelectedColorSetBtn].ColorRGB[0] = pix[2];
                        ColorfulLightingDataList[SelectedColorSetBtn].ColorRGB[1] = pix[1];
                        ColorfulLightingDataList[SelectedColorSetBtn].ColorRGB[2] = pix[0];

                        //right
                        if (SelectedColorSetBtn != 2)
                        {
                            ColorfulLightingDataList[SelectedColorSetBtn].LightingAreaColor.Color = ColorToHSV_ForLightnessChange(ColorfulLightingDataList[SelectedColorSetBtn].ColorRGB, SliderForLightness.Value, 255);
                        }
                        else
                        {
                            ColorfulLightingDataList[SelectedColorSetBtn].LightingAreaColor.Color = ColorToHSV_ForLightnessChange(ColorfulLightingDataList[SelectedColorSetBtn].ColorRGB, SliderForLightness.Value, 80);
                        }
                    }
                }

            }
            catch (Exception)
            {
                Logger.log_error();
            }
        }

        private void Color_Wheel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {

                // Ends the drag so later moves stop sampling until the next press.
                IsMouseDown = false;
            }
            catch (Exception)
            {
                Logger.log_error();
            }
        }

        /// <summary>
        /// Leaving the wheel ends a drag only when the pointer exits through the hole (distance
        /// under 54) or outside radius 104. Leaving from within the ring keeps the flag set.
        /// </summary>
        private void Color_Wheel_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                Point p = e.GetPosition(Img_Color_Wheel);
                if (((p.X - 105) * (p.X - 105) + (p.Y - 105) * (p.Y - 105) > 10816) || ((p.X - 105) * (p.X - 105) + (p.Y - 105) * (p.Y - 105) < 2916))
                {
                    IsMouseDown = false;
                }
            }
            catch (Exception)
            {
                Logger.log_error();
            }
        }

        /// <summary>
        /// Maps the tab name to the zone index. Any name other than Tab0 or Tab1 falls into zone 2,
        /// then the shared controls are reloaded for that zone.
        /// </summary>
        private void RadioBtn_TabSelect(object sender, RoutedEventArgs e)
        {
            try
            {
                RadioButton tempBtn = (RadioButton)sender;
                if (tempBtn.Name.Equals("Tab0"))
                {
                    SelectedColorSetBtn = 0;
                }
                else if (tempBtn.Name.Equals("Tab1"))
                {
                    SelectedColorSetBtn = 1;
                }
                else
                {
                    SelectedColorSetBtn = 2;
                }
                SetSelectedColorLightingUI();
            }
            catch (Exception)
            {
                Logger.log_error();
            }
        }
        /// <summary>
        /// Sends each zone's stored colour, scaled by its own Lightness, to its device ID. It does
        /// not use the slider or the preview colour. A failure on one zone stops the loop, so later
        /// zones are not written.
        /// </summary>
        private void SetColorLightingBIOS()
        {
            try
            {
                for (int i = 0; i < 3; i++)
                {
                    byte R, G, B;
                    ColorToHSVforBIOS(ColorfulLightingDataList[i].Lightness, out R, out G, out B, i);
                    // A leading 0 byte followed by R, G, B gives the big-endian layout 0x00RRGGBB.
                    byte[] AC_color = new byte[4] { 0, R, G, B };
                    // Reversing on little-endian machines makes ToInt32 read the bytes as written,
                    // e.g. R 0x12, G 0x34, B 0x56 becomes 0x00123456. The top byte is 0, so the
                    // value is never negative and the uint conversion does not throw.
                    if (BitConverter.IsLittleEndian) Array.Reverse(AC_color);
                    int CC = BitConverter.ToInt32(AC_color, 0);
                    AsWMI_DeviceControl(ColorfulLightingRGBBIOS_ID[i], Convert.ToUInt32(CC));
                }
            }
            catch (Exception)
            {
                Logger.log_error();
            }
        }
        /// <summary>
        /// Saves all three zones and the Breathe flag under the UserDefined_ sections first, then
        /// pushes the colours to the device. Only colours are sent here; the Breathe flag is only
        /// written to the INI in this code.
        /// </summary>
        private void ColorApplybtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ColorApplybtn.IsEnabled = false;
                LastSavingbtn.IsEnabled = false;
                for (int i = 0; i < 3; i++)
                {
                    // Each zone gets its own section "UserDefined_ColorfulLighting_<i>".
                    // GetIniDataAndSet reads these keys back with the "UserDefined_" prefix.
                    WritePrivateProfileString("UserDefined_ColorfulLighting_" + i.ToString(), "R_Value", ColorfulLightingDataList[i].ColorRGB[0].ToString(), LightingINI);
                    WritePrivateProfileString("UserDefined_ColorfulLighting_" + i.ToString(), "G_Value", ColorfulLightingDataList[i].ColorRGB[1].ToString(), LightingINI);
                    WritePrivateProfileString("UserDefined_ColorfulLighting_" + i.ToString(), "B_Value", ColorfulLightingDataList[i].ColorRGB[2].ToString(), LightingINI);
                    // The point is written with the current culture's ToString and read back with
                    // double.Parse on the same culture, so the two must agree.
                    WritePrivateProfileString("UserDefined_ColorfulLighting_" + i.ToString(), "ColorWheel_X", ColorfulLightingDataList[i].PointAtColorWheel.X.ToString(), LightingINI);
                    WritePrivateProfileString("UserDefined_ColorfulLighting_" + i.ToString(), "ColorWheel_Y", ColorfulLightingDataList[i].PointAtColorWheel.Y.ToString(), LightingINI);
                    WritePrivateProfileString("UserDefined_ColorfulLighting_" + i.ToString(), "lightness", ColorfulLightingDataList[i].Lightness.ToString(), LightingINI);
                }
                // Apply writes only the Breathe key to this section. When GetIniDataAndSet reads
                // SelectedColorSetBtn and the key is absent, it falls back to "0".
                if (BreatheCheckBox.IsChecked == true)
                {
                    WritePrivateProfileString("UserDefined_ColorfulLightingSetting", "Breathe", "1", LightingINI);
                }
                else
                {
                    WritePrivateProfileString("UserDefined_ColorfulLightingSetting", "Breathe", "0", LightingINI);
                }
                SetColorLightingBIOS();
            }
            catch (Exception)
            {
                Logger.log_error();
            }
        }
        /// <summary>
        /// Copies the current zone's point, colour and lightness into the other two zones and
        /// refreshes their previews. Nothing reaches the device or the INI until Apply.
        /// </summary>
        private void SyncColorbtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SyncColorbtn.IsEnabled = false;
                Defaultbtn.IsEnabled = true;
                LastSavingbtn.IsEnabled = true;
                ColorApplybtn.IsEnabled = true;

                for (int i = 0; i < 3; i++)
                {
                    if (i != SelectedColorSetBtn)
                    {
                        ColorfulLightingDataList[i].PointAtColorWheel = ColorfulLightingDataList[SelectedColorSetBtn].PointAtColorWheel;
                        // Copying element by element keeps each zone's own RGB array, so a later
                        // edit to one zone does not change the others.
                        ColorfulLightingDataList[i].ColorRGB[0] = ColorfulLightingDataList[SelectedColorSetBtn].ColorRGB[0];
                        ColorfulLightingDataList[i].ColorRGB[1] = ColorfulLightingDataList[SelectedColorSetBtn].ColorRGB[1];
                        ColorfulLightingDataList[i].ColorRGB[2] = ColorfulLightingDataList[SelectedColorSetBtn].ColorRGB[2];
                        ColorfulLightingDataList[i].Lightness = ColorfulLightingDataList[SelectedColorSetBtn].Lightness;
                        // Zone 2 keeps its alpha-80 preview here too, matching the rule in the
                        // mouse handlers.
                        if (i == 2)
                        {
                            ColorfulLightingDataList[i].LightingAreaColor.Color = ColorToHSV_ForLightnessChange(ColorfulLightingDataList[SelectedColorSetBtn].ColorRGB, ColorfulLightingDataList[i].Lightness, 80);
                        }
                        else
                        {
                            ColorfulLightingDataList[i].LightingAreaColor.Color = ColorToHSV_ForLightnessChange(ColorfulLightingDataList[SelectedColorSetBtn].ColorRGB, ColorfulLightingDataList[i].Lightness, 255);
                        }
                    }
                }
            }
            catch (Exception)
            {
                Logger.log_error();
            }
        }
        /// <summary>
        /// Reloads the last applied UserDefined_ values. SelectedColorSetBtn is reset to 0 first,
        /// but GetIniDataAndSet overwrites it with the stored key or its "0" fallback.
        /// </summary>
        private void LastSavingbtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                LastSavingbtn.IsEnabled = false;
                Defaultbtn.IsEnabled = true;
                SyncColorbtn.IsEnabled = true;
                ColorApplybtn.IsEnabled = false;
                SelectedColorSetBtn = 0;
                GetIniDataAndSet("UserDefined_");
                SetSelectedColorLightingUI();
            }
            catch (Exception)
            {
                Logger.log_error();
            }

        }
        /// <summary>
        /// Loads the Default_ sections from the same INI. Apply writes only UserDefined_ sections,
        /// so Apply leaves the defaults unchanged. The loaded values are only previewed until Apply
        /// is pressed.
        /// </summary>
        private void Defaultbtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Defaultbtn.IsEnabled = false;
                LastSavingbtn.IsEnabled = true;
                SyncColorbtn.IsEnabled = true;
                ColorApplybtn.IsEnabled = true;
                GetIniDataAndSet("Default_");
                SetSelectedColorLightingUI();
            }
            catch (Exception)
            {
                Logger.log_error();
            }

        }
        /// <summary>
        /// Fills all three zones, their previews, the Breathe box and the selected zone from
        /// sections named with the given prefix. Missing keys read as "0". A value that fails to
        /// parse (for example 300 for a byte) throws, is logged, and leaves the remaining keys and
        /// zones as they were.
        /// </summary>
        private void GetIniDataAndSet(string prefix)
        {
            try
            {
                for (int i = 0; i < 3; i++)
                {
                    GetPrivateProfileString(prefix + "ColorfulLighting_" + i.ToString(), "R_Value", "0", temp, 255, LightingINI);
                    // The parsed value is taken out of the shared buffer immediately, before the
                    // next read overwrites it.
                    ColorfulLightingDataList[i].ColorRGB[0] = byte.Parse(temp.ToString());
                    GetPrivateProfileString(prefix + "ColorfulLighting_" + i.ToString(), "G_Value", "0", temp, 255, LightingINI);
                    ColorfulLightingDataList[i].ColorRGB[1] = byte.Parse(temp.ToString());
                    GetPrivateProfileString(prefix + "ColorfulLighting_" + i.ToString(), "B_Value", "0", temp, 255, LightingINI);
                    ColorfulLightingDataList[i].ColorRGB[2] = byte.Parse(temp.ToString());
                    GetPrivateProfileString(prefix + "ColorfulLighting_" + i.ToString(), "lightness", "0", temp, 255, LightingINI);
                    ColorfulLightingDataList[i].Lightness = int.Parse(temp.ToString());
                    GetPrivateProfileString(prefix + "ColorfulLighting_" + i.ToString(), "ColorWheel_X", "0", temp, 255, LightingINI);
                    ColorfulLightingDataList[i].PointAtColorWheel.X = double.Parse(temp.ToString());
                    GetPrivateProfileString(prefix + "ColorfulLighting_" + i.ToString(), "ColorWheel_Y", "0", temp, 255, LightingINI);
                    ColorfulLightingDataList[i].PointAtColorWheel.Y = double.Parse(temp.ToString());
                    // Previews are rebuilt from the loaded lightness, not the slider, so all three
                    // zones are correct even though the slider shows only one.
                    if (i != 2)
                    {
                        ColorfulLightingDataList[i].LightingAreaColor.Color = ColorToHSV_ForLightnessChange(ColorfulLightingDataList[i].ColorRGB, ColorfulLightingDataList[i].Lightness, 255);
                    }
                    else
                    {
                        ColorfulLightingDataList[i].LightingAreaColor.Color = ColorToHSV_ForLightnessChange(ColorfulLightingDataList[i].ColorRGB, ColorfulLightingDataList[i].Lightness, 80);
                    }
                }
                // Setting IsChecked in code does not raise the checkbox's Click event, so loading
                // does not enable the buttons through Checkbox_Click.
                GetPrivateProfileString(prefix + "ColorfulLightingSetting", "Breathe", "0", temp, 255, LightingINI);
                if (temp.ToString().Equals("1"))
                {
                    BreatheCheckBox.IsChecked = true;
                }
                else
                {
                    BreatheCheckBox.IsChecked = false;
                }
                GetPrivateProfileString(prefix + "ColorfulLightingSetting", "SelectedColorSetBtn", "0", temp, 255, LightingINI);
                // Not range-checked here. A stored value outside 0 to 2 makes the following
                // SetSelectedColorLightingUI call throw and log.
                SelectedColorSetBtn = int.Parse(temp.ToString());
            }
            catch (Exception)
            {
                Logger.log_error();
            }
        }
        /// <summary>
        /// Toggling Breathe only marks the state as changed. The flag is saved and read back
        /// through the INI.
        /// </summary>
        private void Checkbox_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                LastSavingbtn.IsEnabled = true;
                Defaultbtn.IsEnabled = true;
                ColorApplybtn.IsEnabled = true;
            }
            catch (Exception)
            {
                Logger.log_error();
            }
        }
        /// <summary>
        /// The action buttons are enabled on every change, including changes caused by loading.
        /// Zone data is written only after Initok is set.
        /// </summary>
        private void LightnessSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                ColorApplybtn.IsEnabled = true;
                LastSavingbtn.IsEnabled = true;
                SyncColorbtn.IsEnabled = true;
                Defaultbtn.IsEnabled = true;
                if (Initok)
                {
                    // Lightness is stored as an int, so a slider value of 42.7 becomes 42, while
                    // the preview below uses the unrounded 42.7.
                    ColorfulLightingDataList[SelectedColorSetBtn].Lightness = (int)SliderForLightness.Value;
                    //right
                    if (SelectedColorSetBtn != 2)
                    {
                        ColorfulLightingDataList[SelectedColorSetBtn].LightingAreaColor.Color = ColorToHSV_ForLightnessChange(ColorfulLightingDataList[SelectedColorSetBtn].ColorRGB, SliderForLightness.Value, 255);
                    }
                    else
                    {
                        ColorfulLightingDataList[SelectedColorSetBtn].LightingAreaColor.Color = ColorToHSV_ForLightnessChange(ColorfulLightingDataList[SelectedColorSetBtn].ColorRGB, SliderForLightness.Value, 80);
                    }
                }
            }
            catch (Exception)
            {
                Logger.log_error();
            }
        }
        /// <summary>
        /// change rgb to our UI change rgb with 100%, save to ini with 255
        /// </summary>
        /// <param name="ColorArray"></param>
        /// <param name="level"></param>
        /// <param name="A"></param>
        /// <returns></returns>
        public System.Windows.Media.Color ColorToHSV_ForLightnessChange(byte[] ColorArray, double level, byte A)
        {
            // Converts the RGB to HSV, scales V by level percent and converts back with the given
            // alpha. Any conversion failure, for example a level above 100 pushing V past 255, is
            // logged and returns opaque black.
            try
            {
                // Only the RGB channels are taken from ColorArray; the alpha comes from the A
                // parameter.
                System.Drawing.Color tempcolor = System.Drawing.Color.FromArgb(ColorArray[0], ColorArray[1], ColorArray[2]);
                double h, s, v;
                int max = Math.Max(tempcolor.R, Math.Max(tempcolor.G, tempcolor.B));
                int min = Math.Min(tempcolor.R, Math.Min(tempcolor.G, tempcolor.B));
                h = tempcolor.GetHue();
                // Saturation is 1 − min/max and is 0 for black, so (255,128,0) gives s 1 and
                // (200,100,100) gives s 0.5.
                s = (max == 0 ? 0 : 1d - (1d * min / max));
                v = max / 255d;
                // level is a percentage, so 50 halves the brightness and 100 keeps it.
                level = level / 100;
                v = v * level;
                // The hue sector hi is 0 to 5, and the modulo keeps it in that range. The fraction
                // f is the position inside the sector, e.g. hue 210 gives hi 3 and f 0.5.
                int hi = Convert.ToInt32(Math.Floor(h / 60)) % 6;
                double f = h / 60 - Math.Floor(h / 60);
                v = v * 255;
                // Convert.ToByte rounds to the nearest value with ties to even, so pure red
                // (255,0,0) at level 50 gives V 127.5, which becomes 128. The result is
                // (A,128,0,0).
                byte value = Convert.ToByte(v);
                byte p = Convert.ToByte(v * (1 - s));
                byte q = Convert.ToByte(v * (1 - f * s));
                byte t = Convert.ToByte(v * (1 - (1 - f) * s));
                // Standard sector table. For example, (0,128,255) at level 100 has hue about 210
                // (hi 3, f about 0.5), which gives p 0, q about 128 and value 255 and rebuilds
                // (A,0,128,255).
                if (hi == 0)
                    return System.Windows.Media.Color.FromArgb(A, value, t, p);
                else if (hi == 1)
                    return System.Windows.Media.Color.FromArgb(A, q, value, p);
                else if (hi == 2)
                    return System.Windows.Media.Color.FromArgb(A, p, value, t);
                else if (hi == 3)
                    return System.Windows.Media.Color.FromArgb(A, p, q, value);
                else if (hi == 4)
                    return System.Windows.Media.Color.FromArgb(A, t, p, value);
                // Sector 5 (hue from 300 up to 360) maps to red = value, green = p, blue = q.
                return System.Windows.Media.Color.FromArgb(A, value, p, q);
            }
            catch (Exception)
            {
                Logger.log_error();
                // Black with full alpha is what a zone previews after a failed conversion.
                return System.Windows.Media.Color.FromArgb(255, 0, 0, 0);
            }

        }
        /// <summary>
        /// change rgb to BIOS rgb with 100%, save to ini with 255
        /// </summary>
        /// <param name="R"></param>
        /// <param name="G"></param>
        /// <param name="B"></param>
        /// <param name="level"></param>
        /// <param name="i"></param>
        public void ColorToHSVforBIOS(double level, out byte R, out byte G, out byte B, int i)
        {
            // Same HSV scaling as ColorToHSV_ForLightnessChange, but reads zone i's stored RGB
            // itself and returns the three components without alpha. The level passed in is the
            // zone's integer Lightness percentage.
            try
            {
                // An index i outside 0 to 2 throws here and yields black.
                System.Drawing.Color tempcolor = System.Drawing.Color.FromArgb(ColorfulLightingDataList[i].ColorRGB[0], ColorfulLightingDataList[i].ColorRGB[1], ColorfulLightingDataList[i].ColorRGB[2]);
                double h, s, v;
                int max = Math.Max(tempcolor.R, Math.Max(tempcolor.G, tempcolor.B));
                int min = Math.Min(tempcolor.R, Math.Min(tempcolor.G, tempcolor.B));
                h = tempcolor.GetHue();
                s = (max == 0 ? 0 : 1d - (1d * min / max));
                v = max / 255d;
                level = level / 100;
                v = v * level;
                // The sector and fraction are computed exactly as in the preview conversion, so
                // the device and the preview get the same RGB for the same lightness.
                int hi = Convert.ToInt32(Math.Floor(h / 60)) % 6;
                double f = h / 60 - Math.Floor(h / 60);
                v = v * 255;
                byte value = Convert.ToByte(v);
                byte p = Convert.ToByte(v * (1 - s));
                byte q = Convert.ToByte(v * (1 - f * s));
                byte t = Convert.ToByte(v * (1 - (1 - f) * s));

                if (hi == 0)
                {
                    R = value;
                    G = t;
                    B = p;
                }
                else if (hi == 1)
                {
                    R = q;
                    G = value;
                    B = p;
                }
                else if (hi == 2)
                {
                    R = p;
                    G = value;
                    B = t;
                }
                else if (hi == 3)
                {
                    R = p;
                    G = q;
                    B = value;
                }
                else if (hi == 4)
                {
                    R = t;
                    G = p;
                    B = value;
                }
                else
                {
                    R = value;
                    G = p;
                    B = q;
                }
            }
            catch (Exception)
            {
                // out parameters must be assigned on every path; a failed conversion sends black
                // to the device for this zone.
                R = 0;
                G = 0;
                B = 0;
                Logger.log_error();
            }
        }
        private void Color_Wheel_Null_MouseEnter_1(object sender, MouseEventArgs e)
        {
            // Entering this element always ends a drag, so colours stop being sampled until the
            // next press on the wheel.
            IsMouseDown = false;
        }
        #endregion
        #endregion
    }
}
