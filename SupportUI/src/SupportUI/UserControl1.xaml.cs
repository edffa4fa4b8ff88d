/*
 * Builds the Support panel: the constructor fills the labels with translations from the shared
 * MultiLanguage state loaded for the "Support" folder, then shows a version string read from an
 * ini file. A host drives visibility through Command with the Constants ids, where showing before
 * starting first runs the start step. Three buttons open web addresses in the default handler, and
 * the contact button opens a modal ShowWEB window near the screen centre. ShowCommands mirrors the
 * Win32 show-window values for the ShellExecute import.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Runtime.InteropServices;

namespace SupportUI
{
    /// <summary>
    /// Interaction logic for UserControl1.xaml
    /// </summary>
    public partial class UserControl1 : UserControl
    {
        /// <summary>
        /// Set only by CMD_START_GADGET and never cleared in this class, so after the first start
        /// or show every later show skips the start step.
        /// </summary>
        bool initIF = false;
        public UserControl1()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because it writes into the named text elements that
            // the markup creates.
            SetFromMultiLanguage();
            ReadFileVersion();

        }
        //
        //内部命令来源
        //
        public bool Command(uint commandid, object initData = null)
        {
            // Each of the four known ids returns true and any other id returns false, so a caller
            // can tell whether the command was handled.
            switch (commandid)
            {
                //初始化
                case Constants.CMD_START_GADGET:
                    initIF = true;
                    return true;
                    
                //界面显示            
                case Constants.CMD_SHOW_GADGET:
                    // The nested call only sets initIF; initData is passed along but the start
                    // case does not read it.
                    if (!initIF)
                        Command(Constants.CMD_START_GADGET, initData);
                    
                    this.Visibility = Visibility.Visible;
                    return true;
                    
                //界面不可见            
                case Constants.CMD_HIDE_GADGET:
                    this.Visibility = Visibility.Hidden;
                    return true;
                 
                //析构            
                case Constants.CMD_EXIT_GADGET:
                    // Exit has no cleanup here and only reports success.
                    return true;
                    
                default:
                    break;
             }                    
             return false;
         }

        /// <summary>
        /// 语言更改
        /// </summary>
        void SetFromMultiLanguage()
        {
            // Must run before GetCountryName and the one-argument Translate calls, because both
            // read the static language file and country name that IniInitial sets. The state is
            // process-wide, so this also changes what other MultiLanguage callers get.
            BRIVERIA.DT.CommonFolder.MultiLanguage.IniInitial("Support");
            string szCountryName = BRIVERIA.DT.CommonFolder.MultiLanguage.GetCountryName();

            // Each Chinese variant gets its own tag, zh-Hant or zh-Hans, which drives WPF font and
            // glyph selection for the text.
            if (szCountryName == "TChinese")
            {
                this.Language = System.Windows.Markup.XmlLanguage.GetLanguage("zh-Hant");
            }
            else if (szCountryName == "SChinese")
            {
                this.Language = System.Windows.Markup.XmlLanguage.GetLanguage("zh-Hans");
            }
            // When the language file has no entry for a key, Translate returns the key itself, so
            // an untranslated label shows the English text.
            SupportFromGadgetName.Text = BRIVERIA.DT.CommonFolder.MultiLanguage.Translate("Support");  
            WebTextbox.Text = BRIVERIA.DT.CommonFolder.MultiLanguage.Translate("ObroDor Computer : International Web Site");
            SupportTextbox.Text = BRIVERIA.DT.CommonFolder.MultiLanguage.Translate("ObroDor Computer : Online Technical Support Web Site");  
            DownloadTextbox.Text = BRIVERIA.DT.CommonFolder.MultiLanguage.Translate("ObroDor Computer : Online Download Support Web Site");   
            ContactTextbox.Text = BRIVERIA.DT.CommonFolder.MultiLanguage.Translate("ObroDor Computer : Contact Information");  
        }

        void ReadFileVersion()
        {
            // Built from the process working directory, while MultiLanguage builds its path from
            // the entry assembly's folder.
            string szIniFilePath = Directory.GetCurrentDirectory() + "\\Support\\AppSetup.ini";
            System.Text.StringBuilder sb = new System.Text.StringBuilder(255);
            // If the file or key is missing, the empty default is copied into sb, so the version
            // text ends up blank; the return value is ignored.
            GetPrivateProfileString("Setup", "Version", "", sb, 255, szIniFilePath);
            VersionTEXT.Text = sb.ToString();
        }

        /// <summary>
        /// With no CharSet given, C# marshals these strings as ANSI. The size passed must not
        /// exceed sb's capacity of 255.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section,
                string key,
                string def,
                // out (most functions that take StringBuilder the param to be out)
                System.Text.StringBuilder retVal,
                // specify the size of the stringbuilder, it will error if this is missing or incorrect
                int size,
                string filePath);

        

        [DllImport("shell32.dll")]
        private static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation,
      string lpFile, string lpParameters,
      string lpDirectory, ShowCommands nShowCmd);

        #region 嵌入工具内部命令小图标

        /// <summary>
        /// 点击内部命令小图标打开网站
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Support_button_Web_Click(object sender, RoutedEventArgs e)
        {
            // The catch takes every exception, for example when no handler is registered for the
            // address, so a failed launch leaves the control as it was.
            try
            {
                System.Diagnostics.Process.Start("http://www.vendor.example");
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// 点击内部命令小图标打开网站
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Support_button_Support_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("http://support.vendor.example");
            }
            catch
            {
               
            }
        }

        /// <summary>
        /// 点击内部命令小图标打开网站
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Support_button_Download_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("http://support.vendor.example/download");
            }
            catch {
                
            }
        }

        /// <summary>
        /// 点击内部命令小图标打开网站
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Support_button_Contect_Click(object sender, RoutedEventArgs e)
        {
            // The offsets are close to half of ShowWEB's 96-dpi size of 625 by 413. On a 1920 by
            // 1080 screen, Top is 540-200 = 340 and Left is 960-320 = 640.
            SupportUI.Controls.ShowWEB o_ShowWEB = new SupportUI.Controls.ShowWEB();

            //获得系统屏幕对象高度
             o_ShowWEB.Top = SystemParameters.PrimaryScreenHeight/2-200;
           //获得系统屏幕对象宽度
             o_ShowWEB.Left = SystemParameters.PrimaryScreenWidth / 2 -320;
             // Sets the title and page, then blocks in ShowDialog until the window closes.
             o_ShowWEB.ShowWPFMessageBox();
        }
        #endregion

    }


    /// <summary>
    /// 处理命令
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// UI启动命令
        /// </summary>
        public const uint CMD_START_GADGET = 0x00010001;
        
        /// <summary>
        /// UI界面显示命令
        /// </summary>
        public const uint CMD_SHOW_GADGET = 0x00010002;
        
        /// <summary>
        /// UI界面不可见
        /// </summary>
        public const uint CMD_HIDE_GADGET = 0x00010003;
        
        /// <summary>
        /// UI退出命令
        /// </summary>
        public const uint CMD_EXIT_GADGET = 0x00010004;
        
        /// <summary>
        /// The custom message ids are offsets from this base. For example, WM_CLOSE_APPS is 0x0400
        /// + 296 = 1320 and WM_OPEN_GADGET is 1024 + 305 = 1329.
        /// </summary>
        public const uint WM_USER = 0x0400;

        public const uint WM_CLOSE_APPS = WM_USER + 296;

        public const uint WM_SEND_MSG = WM_USER + 297;

        public const uint WM_OPEN_GADGET = WM_USER + 305;
    }

    /// <summary>
    /// Several names share a value, such as SW_NORMAL and SW_SHOWNORMAL (both 1) and SW_MAX and
    /// SW_FORCEMINIMIZE (both 11), so converting a value back to a name can give either one.
    /// </summary>
    public enum ShowCommands : int
    {
        SW_HIDE = 0,
        SW_SHOWNORMAL = 1,
        SW_NORMAL = 1,
        SW_SHOWMINIMIZED = 2,
        SW_SHOWMAXIMIZED = 3,
        SW_MAXIMIZE = 3,
        SW_SHOWNOACTIVATE = 4,
        SW_SHOW = 5,
        SW_MINIMIZE = 6,
        SW_SHOWMINNOACTIVE = 7,
        SW_SHOWNA = 8,
        SW_RESTORE = 9,
        SW_SHOWDEFAULT = 10,
        SW_FORCEMINIMIZE = 11,
        SW_MAX = 11
    }
}
