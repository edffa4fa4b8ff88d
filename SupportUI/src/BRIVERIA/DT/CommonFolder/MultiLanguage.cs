using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;

namespace BRIVERIA.DT.CommonFolder
{
    /// <summary>
    /// Looks up translated labels from the language ini files.
    /// </summary>
    class MultiLanguage
    {

        #region Initial
        /// <summary>
        /// References a folder as the initial folder.
        /// 
        /// </summary>
        private static string m_InitialFolder = null;

        #endregion

        #region Private Constants

        private const string _MainSection_ = "Languages";
        private const string _Translations_ = "Translations";
        private const string _DefaultLanguage_ = "English";

        #endregion

        #region Public Constants

        /// <summary>
        /// LCID of the current language checked.
        /// </summary>
        public static int g_iLCID;

        /// <summary>
        /// Language codes of the current language checked.
        /// </summary>
        public static string g_szLCID;

        /// <summary>
        /// Language of current OS.
        /// </summary>
        public static string g_szCountryName;

        #endregion

        #region Private Variables

        /// <summary>
        /// Save the language file of gadget.
        /// </summary>
        private static string m_LanguageFile;

        /// <summary>
        /// Save the default language file of gadget.
        /// </summary>
        private static string m_DefaultlanguageFile;

        #endregion

        #region Imports and Dll calls

        /// <summary>
        /// Extracts a string from the ini file associated with section.
        /// Microsoft Win32 API GetPrivateProfileStringW().
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern uint GetPrivateProfileString(string lpAppName,
          string lpKeyName, string lpDefault, StringBuilder lpReturnedString, uint nSize, string lpFileName);

        /// <summary>
        /// Use GetSystemDefaultLCID() function to get local code identifier.
        /// Microsoft Win32 API GetSystemDefaultLCID().
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern int GetSystemDefaultLCID();

        #endregion

        #region Public Methods

        /// <summary>
        /// Find the type of the current system language and ini file path.
        /// </summary>
        /// <example>
        /// <code>
        /// MultiLanguage.IniInitial("gadgetname");
        /// </code>
        /// </example>
        public static void IniInitial(String szGadgetFolder)
        {
            // Only the first caller's folder is kept; Translate(string, string) restores it after
            // a temporary switch.
            if (null == m_InitialFolder)
            {
                m_InitialFolder = szGadgetFolder;
            }
            
            // Language files are resolved from the entry assembly's folder, not the working
            // directory.
            string szExePath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            String szFilePath = szExePath + "\\" + szGadgetFolder + "\\LangFiles";
            String szIniFile = szFilePath + "\\AsMultiLang.ini";
            m_DefaultlanguageFile = szFilePath + "\\English\\English.ini";
            try
            {
                g_iLCID = GetSystemDefaultLCID();
                
                // Hex digits of the LCID, padded once to four. For example, 0x409 gives "409",
                // which becomes "0409".
                g_szLCID = Convert.ToString(g_iLCID, 16);
                if (g_szLCID.Length < 4)
                    g_szLCID = "0" + g_szLCID;
                // Last two hex digits, for example "09" from "0409" or "07" from "10407". They are
                // the fallback key when the full code has no entry.
                String szLanguageKey = g_szLCID.Substring(g_szLCID.Length - 2, 2);
                StringBuilder sb = new StringBuilder(255);
                // Lookup order is the exact LCID, then the two-digit code, then English. The value
                // found names both the subfolder and the file, as in Lang\Lang.ini.
                if (GetPrivateProfileString(_MainSection_, g_szLCID, "", sb, 255, szIniFile) != 0)
                {
                    m_LanguageFile = szFilePath + "\\" + sb + "\\" + sb + ".ini";
                    g_szCountryName = sb.ToString();
                }
                else if (GetPrivateProfileString(_MainSection_, szLanguageKey, "", sb, 255, szIniFile) != 0)
                {
                    m_LanguageFile = szFilePath + "\\" + sb + "\\" + sb + ".ini";
                    g_szCountryName = sb.ToString();
                }
                else
                {
                    m_LanguageFile = m_DefaultlanguageFile;
                    g_szCountryName = _DefaultLanguage_;
                }

                // An ini entry that points at a file not on disk also falls back to English.
                if (!File.Exists(m_LanguageFile))
                {
                    m_LanguageFile = m_DefaultlanguageFile;
                    g_szCountryName = _DefaultLanguage_;
                }
            }
            catch (Exception)
            {
                // A failed lookup also falls back to English, rather than keeping the previous
                // gadget's file.
                m_LanguageFile = m_DefaultlanguageFile;
                g_szCountryName = _DefaultLanguage_;
            }
        }
        /// <summary>
        /// Extracts a string from the language file associated with label string.
        /// </summary>
        /// <param name="szString">
        /// Need translate label form lable string.
        /// </param>
        /// <returns>
        /// Translated label results.
        /// </returns>
        public static string Translate(String szString)
        {
            // The key itself is the default, so an untranslated label comes back unchanged.
            // Results longer than 254 characters are cut off. IniInitial must have run first to
            // set m_LanguageFile.
            StringBuilder sb = new StringBuilder(255);
            GetPrivateProfileString(_Translations_, szString, szString, sb, 255, m_LanguageFile);
            return sb.ToString();
        }

        /// <summary>
        /// Extracts a string from the language file associated with label string.
        /// </summary>
        /// <param name="szString">
        /// Need translate label form lable string.
        /// </param>
        /// <param name="szGadgetFolder">
        /// Need to translate label's gadget name form lable string.
        /// </param>
        /// <returns>
        /// Translated label results.
        /// </returns>
        public static string Translate(String szString, String szGadgetFolder)
        {
            String ret = szString;
            try
            {
                // Switches the whole class to another gadget's files for this one lookup.
                IniInitial(szGadgetFolder);
                ret = Translate(szString);
            }
            catch (Exception)
            {
                ret = szString;
            }
            finally
            {
                // Runs even when the lookup throws, so later single-argument calls use the first
                // folder again. If no folder had been kept yet, szGadgetFolder became the kept
                // folder on the call above.
                IniInitial(m_InitialFolder);
            }
            return ret;
        }

        /// <summary>
        /// get language of current.
        /// </summary>
        /// <returns>
        /// current language.
        /// </returns>
        public static string GetCountryName()
        {
            return g_szCountryName;
        }

        #endregion
    }
}
