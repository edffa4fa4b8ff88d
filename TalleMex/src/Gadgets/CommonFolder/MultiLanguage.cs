/*
 * Chooses a translation INI file for a gadget folder from the system default locale and looks
 * strings up in it through the Win32 profile API. IniInitial sets the shared static language file
 * and country name. Translate reads a key from the Translations section. The two-argument
 * Translate switches to another gadget's folder for one lookup, then restores the first folder
 * ever passed to IniInitial, so all calls share one static state.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace Gadgets.CommonFolder
{
    class MultiLanguage
    {
        const string _MainSection_ = "Languages";
        const string _Translations_ = "Translations";
        const string _DefaultLanguage_ = "English";

        private static string m_InitialFolder = null;
        static string m_LanguageFile;
        static string m_DefaultlanguageFile;
        public static int g_iLCID;
        public static string g_szLCID;
        public static string g_szCountryName;
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        static extern uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, uint nSize, string lpFileName);
        [DllImport("kernel32.dll")]
        public static extern int GetSystemDefaultLCID();

        public static void IniInitial(string szGadgetFolder)
        {
            // Only the first call records the folder, which the two-argument Translate later
            // restores.
            if (m_InitialFolder == null)
            {
                m_InitialFolder = szGadgetFolder;
            }
            // Language files sit under the entry assembly's directory, in <gadget
            // folder>\LangFiles.
            string _AssemblyPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            string _LangFolder = _AssemblyPath + "\\" + szGadgetFolder + "\\LangFiles";
            string _LangSelectini = _LangFolder + "\\AsMultiLang.ini";
            m_DefaultlanguageFile = _LangFolder + "\\English\\English.ini";

            try
            {
                g_iLCID = GetSystemDefaultLCID();
                // The LCID is keyed as hex text padded to four digits, e.g. 0x0409 gives "409",
                // then "0409", and the substring below gives its last two digits, "09".
                g_szLCID = Convert.ToString(g_iLCID, 16);
                if (g_szLCID.Length < 4)
                {
                    g_szLCID = "0" + g_szLCID;
                }
                string _SubString = g_szLCID.Substring(g_szLCID.Length - 2, 2);
                StringBuilder _Builder = new StringBuilder(255);
                // Looks up the full code in the Languages section, then only its last two digits,
                // and otherwise uses English. The value found names both the subfolder and the
                // file, so the value French gives LangFiles\French\French.ini.
                if (GetPrivateProfileString(_MainSection_, g_szLCID, "", _Builder, 255, _LangSelectini) != 0)
                {
                    m_LanguageFile = _LangFolder + "\\" + _Builder + "\\" + _Builder + ".ini";
                    g_szCountryName = _Builder.ToString();
                }
                else
                    if (GetPrivateProfileString(_MainSection_, _SubString, "", _Builder, 255, _LangSelectini) != 0)
                    {
                        m_LanguageFile = _LangFolder + "\\" + _Builder + "\\" + _Builder + ".ini";
                        g_szCountryName = _Builder.ToString();
                    }
                    else
                    {
                        m_LanguageFile = m_DefaultlanguageFile;
                        g_szCountryName = _DefaultLanguage_;
                    }

                // A listed language whose file is absent also falls back to English.
                if (!File.Exists(m_LanguageFile))
                {
                    m_LanguageFile = m_DefaultlanguageFile;
                    g_szCountryName = _DefaultLanguage_;
                }

            }
            catch (System.Exception)
            {
                // A failed lookup also falls back to English, rather than keeping the previous
                // gadget's file.
                m_LanguageFile = m_DefaultlanguageFile;
                g_szCountryName = _DefaultLanguage_;
            }

        }

        public static string Translate(string szString)
        {
            StringBuilder _Builder = new StringBuilder(255);
            // The key doubles as the default, so a missing entry or file returns the input
            // unchanged. The 255-character buffer holds the terminator, so results are cut to 254
            // characters.
            GetPrivateProfileString(_Translations_, szString, szString, _Builder, 255, m_LanguageFile);
            return _Builder.ToString();
        }

        public static string Translate(string szString, string szGadgetFolder)
        {
            string szTranslated;
            try
            {
                IniInitial(szGadgetFolder);
                szTranslated = Translate(szString);
            }
            catch (System.Exception)
            {
                szTranslated = szString;
            }
            finally
            {
                // Runs even after an exception, restoring the first folder's language. If
                // IniInitial was never called before, the folder passed here became that
                // remembered folder.
                IniInitial(m_InitialFolder);
            }
            return szTranslated;
        }
        public static string GetCountryName()
        {
            return g_szCountryName;
        }
    }
}
