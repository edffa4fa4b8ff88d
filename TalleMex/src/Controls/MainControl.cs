/*
 * Builds, once per process, an in-memory tree of groups and the gadgets and shortcuts placed in
 * them, from machine registry values and INI files read through the Win32 profile API. Instance()
 * creates the single object and runs Initialize(), which goes in a fixed order: the root path from
 * the registry, then the group list from the root INI file, then gadgets found through registry
 * subkeys and their own INI files, then shortcuts from the root INI file, and finally a version
 * string. Gadgets and shortcuts are attached to groups by matching group id, so groups must load
 * first. SendMsg() and Destroy() then walk the same group-to-gadget tree.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using Microsoft.Win32;
using TalleMex.Controls;

namespace TalleMex.Controls
{
	/// <summary>
	/// Holds the loaded configuration; callers normally reach it through Instance(), though the
	/// constructor is public.
	/// </summary>
	internal class MainControl
	{
		// default value
		private const string BASE_SUB_KEY					= @"SOFTWARE\BRIVERIA\BRIVERIA Manager";
		private const string GADGETS_SUB_KEY				= @"Gadgets";
		private const string MAJOR_VERSION_KEY_NAME			= @"Major Version";
		private const string ROOT_PATH_KEY_NAME				= @"RootPath";
		private const string APP_SETUP_KEY_NAME				= @"AppSetup";
		
		/// <summary>
		/// The same file name serves for the root INI (RootPath + name, with no separator added)
		/// and for each gadget's INI (folder + "\" + name).
		/// </summary>
		private const string INI_FILE_NAME					= @"AppSetup.ini";
		private const string MATRIX_SETUP_SECTION			= @"Setup";
		private const string MATRIX_SETUP_VERSION			= @"Version";
		
		private const string SETUP_SECTION					= @"Setup";
		private const string GROUP_ORDER_SECTION			= @"GroupOrder";
		private const string GROUP_ORDER_COUNT				= @"GroupCount";
		
		/// <summary>
		/// Prefixed to a group id read from the GroupOrder section to form that group's own section
		/// name, e.g. id "3" gives section "Group_3".
		/// </summary>
		private const string PARTIAL_GROUP_SECTION			= @"Group_";
		
		private const string GROUP_CAPTION					= @"Caption";
		private const string GROUP_ICON_PATH				= @"IconPath";
		private const string GROUP_TOOLTIP					= @"Tooltip";
		
		private const string SETUP_APP_ID					= @"AppID";
		private const string SETUP_ORDER					= @"Order";
		private const string SETUP_GROUP_ID					= @"GroupID";
		private const string SETUP_BAR_ICON					= @"BarIcon";
		private const string SETUP_NAME						= @"Name";
		private const string SETUP_VERSION					= @"Version";
		private const string SETUP_MAIN_DLL					= @"MainDll";
		private const string SETUP_START_TYPE				= @"StartType";
		
		private const string SHORTCUT_INFO_SECTION			= @"ShortcutInfo";
		private const string SHORTCUT_INFO_COUNT			= @"ShortcutCount";
		
		/// <summary>
		/// Suffixed with a 1-based index to name each shortcut section, e.g. "Shortcut1",
		/// "Shortcut2".
		/// </summary>
		private const string PARTIAL_SHORTCUT_SECTION		= @"Shortcut";
		
		private const string SHORTCUT_NAME					= @"Name";
		private const string SHORTCUT_ORDER					= @"Order";
		private const string SHORTCUT_GROUP_ID				= @"GroupID";
		private const string SHORTCUT_BAR_ICON				= @"BarIcon";
		
		private const string SHORTCUT_EXIST_PATH_COUNT		= @"ExePathCount";
		/// <summary>
		/// Suffixed with a 1-based index, e.g. "ExePath1", to name each candidate executable path
		/// of a shortcut.
		/// </summary>
		private const string PARTIAL_SHORTCUT_EXIST_PATH_KEY= @"ExePath";

		/// <summary>
		/// Capacity in characters of every string read from an INI file; the profile API truncates
		/// longer values to fit.
		/// </summary>
		private const UInt32 BUFFER_SIZE					= 256;
		
		/// <summary>
		/// Reads an integer INI value, returning defaultValue (0 at every call here) when the key
		/// or file is absent.
		/// </summary>
		[DllImport("kernel32.dll" , CharSet = CharSet.Unicode)]
		[return: MarshalAs(UnmanagedType.U4)]
		private static extern UInt32 GetPrivateProfileInt([MarshalAs(UnmanagedType.LPTStr)]string section,
														[MarshalAs(UnmanagedType.LPTStr)]string key,
														[MarshalAs(UnmanagedType.I4)]Int32 defaultValue,
														[MarshalAs(UnmanagedType.LPTStr)]string filePath);

		/// <summary>
		/// Reads an INI string into returnValue and returns the number of characters copied; with
		/// the "" default a missing key yields 0 and an empty buffer.
		/// </summary>
		[DllImport("kernel32.dll" , CharSet = CharSet.Unicode)]
		[return: MarshalAs(UnmanagedType.U4)]
		private static extern UInt32 GetPrivateProfileString([MarshalAs(UnmanagedType.LPTStr)]string section,
															[MarshalAs(UnmanagedType.LPTStr)]string key,
															[MarshalAs(UnmanagedType.LPTStr)]string defaultValue,
															[MarshalAs(UnmanagedType.LPTStr)]StringBuilder returnValue,
															[MarshalAs(UnmanagedType.U4)]UInt32 size,
															[MarshalAs(UnmanagedType.LPTStr)]string filePath);


		// singletone
		private	static MainControl	m_instance = null;
		
		// constructor
		public MainControl()
		{
			// Nothing is loaded until Initialize() succeeds; groupIndex starts at -1.
			IsInitialized	= false;
			RootPath		= null;
			MatrixVersion	= null;
			GroupControls	= null;
			groupIndex		= -1;
		}
		
		// destructor
		~MainControl()
		{
			// The finalizer runs the same cleanup as an explicit Destroy(); after an earlier
			// Destroy() it does nothing, because Destroy() clears IsInitialized.
			if(Destroy() == false)
			{
				Logger.log_error("Destroy() failed...", -1, "MainControl", "~MainControl");
			}
		}
		
		/// <summary>
		/// Lazily creates and initializes the shared object; returns null when initialization
		/// fails.
		/// </summary>
		public static MainControl Instance()
		{
			if(m_instance == null)
			{
				m_instance = new MainControl();
				// m_instance is assigned before Initialize() runs, so the Instance() calls made
				// inside LoadShortcutsInfo() get this same object instead of recursing.
				if(m_instance.Initialize() == false)
				{
					Logger.log_error("initialization failed...", -1, "MainControl", "Instance");
					// Dropping the failed object makes the next Instance() call start again with a
					// fresh one.
					m_instance = null;
				}
			}
			return m_instance;
		}

		/// <summary>
		/// Runs the loaders in dependency order and stops at the first failure, logging it;
		/// anything loaded before the failure stays in the properties but IsInitialized remains
		/// false, so a later call reloads from the start.
		/// </summary>
		public bool Initialize()
		{
			if(IsInitialized)
				return true;

			try
			{
				Gadgets.CommonFolder.MultiLanguage.IniInitial(".");
			}
			catch(Exception )
			{
				Logger.log_error("MultiLanguage.IniInitial() failed...", -1, "MainControl class", "Initialize");
				return false;
			}

			// RootPath must be set first because the root INI path used by the group and shortcut
			// loaders is built from it.
			if(LoadRootPath() == false)
			{
				Logger.log_error("LoadRootPath() failed...", -1, "MainControl", "Initialize");
				return false;
			}
			
			// Groups are created before gadgets and shortcuts because both are attached by
			// searching GroupControls for a matching id.
			if(LoadGroupsInfo() == false)
			{
				Logger.log_error("LoadGroupsInfo() failed...", -1, "MainControl", "Initialize");
				return false;
			}
			
			if(LoadGadgetsInfo() == false)
			{
				Logger.log_error("LoadGadgetsInfo() failed...", -1, "MainControl", "Initialize");
				return false;
			}
			
			if(LoadShortcutsInfo() == false)
			{
				Logger.log_error("LoadShortcutInfo() failed...", -1, "MainControl", "Initialize");
				return false;
			}
			
			if(GetMatrixVersion() == false)
			{
				Logger.log_error("GetMatrixVersion() failed...", -1, "MainControl", "Initialize");
				return false;
			}
			
			IsInitialized = true;
			return true;
		}

		/// <summary>
		/// Calls Destroy() on every gadget and shortcut control in every group; individual failures
		/// are only logged and the method still returns true.
		/// </summary>
		public bool Destroy()
		{
			if(IsInitialized == false)
				return true;
			
			// for each group control
			foreach(GroupControl groupControl in GroupControls)
			{
				// for each gadget control
				foreach(GadgetControl gadgetControl in groupControl.GadgetControls)
				{
					if(gadgetControl.Destroy() == false)
					{
						Logger.log_error("gadgetControl.Destroy() failed...", -1, "MainControl", "Destroy");
					}
				}
			}
			
			IsInitialized = false;
			return true;
		}
		
		/// <summary>
		/// Delivers data to the first gadget whose Id compares equal to gadgetId, searching groups
		/// in order, and returns that gadget's own result; returns false when no gadget matches.
		/// </summary>
		public bool SendMsg(string gadgetId, object data)
		{
			bool res = false;
			
			// for each group control
			foreach (GroupControl groupControl in GroupControls)
			{
				// for each gadget control
				foreach (GadgetControl gadgetControl in groupControl.GadgetControls)
				{
					// String.CompareTo is a culture-sensitive comparison, so a match here is
					// equality under the current culture rather than ordinal equality.
					if (gadgetControl.Id.CompareTo(gadgetId) == 0)
					{
						res = gadgetControl.SendMsg(data);
						if (res == false)
						{
							Logger.log_error("gadgetControl.SendMsg(msg) failed...", -1,
								"MainControl", "SendMsg");
						}
						return res;
					}
				}
			}
			
			Logger.log_error("can't find the gadget id...", -1, "MainControl", "SendMsg");
			return false;
		}
		
		/// <summary>
		/// Reads the RootPath string value under the base key in HKEY_LOCAL_MACHINE; a missing key
		/// or value, or a value that is not a string (the cast throws), returns false.
		/// </summary>
		protected bool LoadRootPath()
		{
			RegistryKey baseKey = null;

			try
			{
				baseKey = Registry.LocalMachine.OpenSubKey(BASE_SUB_KEY);

				if(baseKey == null)
				{
					Logger.log_error("Registry.LocalMachine.OpenSubKey(BASE_SUB_KEY) failed...", -1,
						"MainControl", "LoadRootPath");
					return false;
				}

				RootPath = (string)baseKey.GetValue(ROOT_PATH_KEY_NAME);
				if(RootPath == null)
				{
					Logger.log_error("baseKey.GetValue(ROOT_PATH_KEY_NAME) failed...", -1,
						"MainControl", "LoadRootPath");
					return false;
				}
			}
			catch(Exception )
			{
				Logger.log_error("Exception occurs", -1, "MainControl", "LoadRootPath");
				return false;
			}
			finally
			{
				// The key is closed on every path, including the early returns inside try.
				if(baseKey != null)
					baseKey.Close();
			}
			
			return true;
		}
		
		/// <summary>
		/// Reads GroupCount from [GroupOrder], then keys "1" to GroupCount in that section, each
		/// holding a group id, and creates one GroupControl per id in that order. Example:
		/// GroupCount=2, 1=A, 2=B gives ids A and B, whose details come from sections Group_A and
		/// Group_B.
		/// </summary>
		protected bool LoadGroupsInfo()
		{
			try
			{
				StringBuilder retValue = new StringBuilder((int)BUFFER_SIZE);
				string subSection;

				// RootPath is concatenated without a separator, so it must already end with a
				// backslash.
				string path		= RootPath + INI_FILE_NAME;
				UInt32 groupCount	= 0;
                			
				// A missing file or key gives the default 0, which fails the load; the array is
				// sized from this count.
				groupCount = GetPrivateProfileInt(GROUP_ORDER_SECTION, GROUP_ORDER_COUNT, 0, path);
				if(groupCount <= 0)
				{
					Logger.log_error("groupCount <= 0", -1, "MainControl", "LoadGroupsInfo");
					return false;
				}
				
				GroupControls = new GroupControl[groupCount];
				
				for (UInt32 counter = 0; counter < groupCount; counter++)
				{
					// A missing entry in the order list fails the whole load, leaving the later
					// array slots null.
					if(GetPrivateProfileString(GROUP_ORDER_SECTION,
											(counter + 1).ToString(), "",
											retValue, BUFFER_SIZE, path) == 0)
					{
						Logger.log_error("0 == GetPrivateProfileString(GROUP_ORDER_SECTION,...)", -1,
							"MainControl", "LoadGroupsInfo");
						return false;
					}
					
					GroupControls[counter] = new GroupControl();
					// retValue is reused for every read, so the id is copied out as strings here
					// before the next call overwrites the buffer.
					subSection = PARTIAL_GROUP_SECTION + retValue.ToString();
					
					GroupControls[counter].Id = retValue.ToString();
					
					// Caption, icon path and tooltip are optional: a missing key leaves an empty
					// string and is not checked.
					GetPrivateProfileString(subSection, GROUP_CAPTION, "", retValue,
						BUFFER_SIZE, path);
					GroupControls[counter].Caption = retValue.ToString();
					
					GetPrivateProfileString(subSection, GROUP_ICON_PATH, "", retValue,
						BUFFER_SIZE, path);
					GroupControls[counter].IconPath = retValue.ToString();
					
					GetPrivateProfileString(subSection, GROUP_TOOLTIP, "", retValue,
						BUFFER_SIZE, path);
					GroupControls[counter].Tooltip = retValue.ToString();
				}
			}
			catch(Exception )
			{
				Logger.log_error("Exception occurs", -1, "MainControl", "LoadGroupsInfo");
				return false;
			}
			
			return true;
		}

		/// <summary>
		/// Enumerates every subkey under the base key; a subkey with an AppSetup string value names
		/// a gadget folder whose INI file describes the gadget. Subkeys that cannot be opened, lack
		/// the value, or whose INI load fails are skipped, so the method fails only on an
		/// exception.
		/// </summary>
		protected bool LoadGadgetsInfo()
		{
			RegistryKey baseKey		= null;
			GadgetControl gadgetControl = null;
			string gadgetFolderPath	= null;
			
			try
			{
				baseKey = Registry.LocalMachine.OpenSubKey(BASE_SUB_KEY);

				if(baseKey == null)
				{
					Logger.log_error("Registry.LocalMachine.OpenSubKey(BASE_SUB_KEY) failed...", -1,
						"MainControl", "LoadGadgetsInfo");
					return false;
				}


				string[] subKeyNames = baseKey.GetSubKeyNames();
				
				RegistryKey subKey;
				foreach(string subKeyName in subKeyNames)
				{
					subKey = baseKey.OpenSubKey(subKeyName);
					if(subKey == null)
					{
						Logger.log_error("baseKey.OpenSubKey(subKeyName) failed...", -1,
							"MainControl", "LoadGadgetsInfo");
						continue;
					}

					gadgetFolderPath = (string)subKey.GetValue(APP_SETUP_KEY_NAME);
					// The subkey is closed right after its single value read, before the INI file
					// is parsed.
					subKey.Close();
					
					if(gadgetFolderPath != null)
					{
						gadgetControl = LoadGadgetInfoByIni(gadgetFolderPath);
						if(gadgetControl == null)
						{
							Logger.log_error("LoadGadgetInfoByIni(gadgetFolderPath) failed...",
								-1, "MainControl", "LoadGadgetsInfo");
						}
						else
						{
							// The gadget joins the first group whose Id matches its GroupId; a
							// gadget whose group id matches no group is kept nowhere.
							foreach (GroupControl gadgetGroup in GroupControls)
							{
								if(gadgetGroup.Id.CompareTo(gadgetControl.GroupId) == 0)
								{
									if(gadgetGroup.Add(gadgetControl) == false)
									{
										Logger.log_error("gadgetGroup.Add(gc) failed...", -1,
											"MainControl", "LoadGadgetsInfo");
									}
									break;
								}
							}
						}
					}
				} // foreach
			}
			catch(Exception )
			{
				Logger.log_error("Exception occurs", -1, "MainControl", "LoadGadgetsInfo");
				return false;
			}
			finally
			{
				if(baseKey != null)
					baseKey.Close();
			}
			
			return true;
		}
		
		/// <summary>
		/// Fills a GadgetControl from the [Setup] section of the folder's INI file. Empty or
		/// missing fields are only logged, so the result may have blank properties; null is
		/// returned only when an exception is thrown.
		/// </summary>
		protected GadgetControl LoadGadgetInfoByIni(string gadgetFolderPath)
		{
			GadgetControl gc		= new GadgetControl();
			StringBuilder retValue	= new StringBuilder((int)BUFFER_SIZE);
			string path			= gadgetFolderPath + "\\" + INI_FILE_NAME;

			try
			{
				gc.FolderPath		= gadgetFolderPath;
				if(gc.FolderPath.CompareTo("") == 0)
				{
					Logger.log_error("getting gadget FolderPath failed...", -1,
						"MainControl", "LoadGadgetInfoByIni");
				}

				// Each read overwrites retValue, and ToString() takes its contents before the next
				// read; a missing key comes back as "".
				GetPrivateProfileString(SETUP_SECTION, SETUP_APP_ID , "", retValue,
					BUFFER_SIZE, path);
				gc.Id				= retValue.ToString();
				if(gc.Id.CompareTo("") == 0)
				{
					Logger.log_error("getting gadget Id failed...", -1, "MainControl",
						"LoadGadgetInfoByIni");
				}

				GetPrivateProfileString(SETUP_SECTION, SETUP_ORDER, "", retValue,
					BUFFER_SIZE, path);
				gc.Order = retValue.ToString();
				if(gc.Order.CompareTo("") == 0)
				{
					Logger.log_error("getting gadget Order failed...", -1, "MainControl",
						"LoadGadgetInfoByIni");
				}

				GetPrivateProfileString(SETUP_SECTION, SETUP_GROUP_ID, "", retValue,
					BUFFER_SIZE, path);
				gc.GroupId = retValue.ToString();
				if(gc.GroupId.CompareTo("") == 0)
				{
					Logger.log_error("getting gadget GroupId failed...", -1, "MainControl",
						"LoadGadgetInfoByIni");
				}

				GetPrivateProfileString(SETUP_SECTION, SETUP_BAR_ICON, "", retValue,
					BUFFER_SIZE, path);
				gc.BarIcon = retValue.ToString();
				if(gc.BarIcon.CompareTo("") == 0)
				{
					Logger.log_error("getting gadget BarIcon failed...", -1, "MainControl",
						"LoadGadgetInfoByIni");
				}

				GetPrivateProfileString(SETUP_SECTION, SETUP_NAME, "", retValue,
					BUFFER_SIZE, path);
				gc.Name = retValue.ToString();
				if(gc.Name.CompareTo("") == 0)
				{
					Logger.log_error("getting gadget Name failed...", -1, "MainControl",
						"LoadGadgetInfoByIni");
				}
				
				GetPrivateProfileString(SETUP_SECTION, SETUP_VERSION, "", retValue,
					BUFFER_SIZE, path);
				gc.Version = retValue.ToString();
				if(gc.Version.CompareTo("") == 0)
				{
					Logger.log_error("getting gadget Version failed...", -1, "MainControl",
						"LoadGadgetInfoByIni");
				}

				GetPrivateProfileString(SETUP_SECTION, SETUP_MAIN_DLL, "", retValue,
					BUFFER_SIZE, path);
				gc.MainDll = retValue.ToString();
				if(gc.MainDll.CompareTo("") == 0)
				{
					Logger.log_error("getting gadget MainDll failed...", -1, "MainControl",
						"LoadGadgetInfoByIni");
				}
			}
			catch(Exception )
			{
				Logger.log_error("Exception occurs", -1, "MainControl", "LoadGadgetInfoByIni");
				return null;
			}
			
			return gc;
		}

		/// <summary>
		/// Reads ShortcutCount from [ShortcutInfo], then sections Shortcut1 to ShortcutN. For each,
		/// the first ExePathN value naming an existing file becomes the link; shortcuts with no
		/// usable path are skipped, as are those filtered by the name-specific checks below.
		/// Accepted shortcuts are marked IsShortcut and added to groups by GroupID. A count of 0
		/// fails the load.
		/// </summary>
		protected bool LoadShortcutsInfo()
		{
			StringBuilder retValue	= new StringBuilder((int)BUFFER_SIZE);
			string iniPath		= RootPath + INI_FILE_NAME;
			string subSection		= null;
			string subKey			= null;
			UInt32 shortcutCount	= 0;
			UInt32 existPathCount	= 0;
			bool getPath			= false;
			
			try
			{
				shortcutCount	= GetPrivateProfileInt(SHORTCUT_INFO_SECTION, SHORTCUT_INFO_COUNT, 0, iniPath);
				if(shortcutCount <= 0)
				{
					Logger.log_error("shortcutCount <= 0", -1, "MainControl", "LoadShortcutsInfo");
					return false;
				}
				
				for (UInt32 counter = 1; counter <= shortcutCount; counter++)
				{
					GadgetControl gadgetControl	= new GadgetControl();
					subSection = PARTIAL_SHORTCUT_SECTION + counter.ToString();
					
					// A shortcut section without ExePathCount is logged and skipped, not treated
					// as a failure of the whole load.
					existPathCount = GetPrivateProfileInt(subSection, SHORTCUT_EXIST_PATH_COUNT, 0, iniPath);
					if(existPathCount <= 0)
					{
						Logger.log_error("["+subSection+"] existPathCount <= 0", -1, "MainControl", "LoadShortcutsInfo");
						continue;
					}

					getPath = false;
					// Candidates are tried in order ExePath1, ExePath2 and so on, stopping at the
					// first non-empty path that exists; if ExePath1 is absent on disk and ExePath2
					// exists, ExePath2 is used.
					for(UInt32 subCounter = 1; subCounter <= existPathCount; subCounter++)
					{
						subKey = PARTIAL_SHORTCUT_EXIST_PATH_KEY + subCounter.ToString();
						GetPrivateProfileString(subSection, subKey, "", retValue,
							BUFFER_SIZE, iniPath);
						
						gadgetControl.LinkPath = retValue.ToString();
						if(gadgetControl.LinkPath.CompareTo("") != 0 && File.Exists(gadgetControl.LinkPath))
						{
							getPath = true;
							break;
						}
					}

					GetPrivateProfileString(subSection, SHORTCUT_NAME, "", retValue,
						BUFFER_SIZE, iniPath);
					// For this one shortcut name, when no listed path exists, an executable in the
					// running application's base directory is tried instead.
					if(retValue.ToString() == "eManual" && getPath == false)
					{
						gadgetControl.LinkPath = AppDomain.CurrentDomain.BaseDirectory + "AsWeb.exe";
						getPath = File.Exists(gadgetControl.LinkPath);
					}
					
					// When getPath is false LinkPath may still hold the last tried candidate, but
					// the shortcut is not added anywhere.
					if(getPath == true)
					{
						// Shortcuts get an empty folder path and id, unlike gadgets loaded from a
						// folder.
						gadgetControl.FolderPath		= "";
						gadgetControl.Id			= "";

						GetPrivateProfileString(subSection, SHORTCUT_NAME, "", retValue,
							BUFFER_SIZE, iniPath);
						gadgetControl.Name = retValue.ToString();
						if(gadgetControl.Name.CompareTo("") == 0)
						{
							Logger.log_error("get Shortcut Name failed...", -1, "MainControl",
								"LoadShortcutsInfo");
						}
						
						GetPrivateProfileString(subSection, SHORTCUT_ORDER, "", retValue,
							BUFFER_SIZE, iniPath);
						gadgetControl.Order = retValue.ToString();
						if(gadgetControl.Order.CompareTo("") == 0)
						{
							Logger.log_error("get Shortcut Order failed...", -1, "MainControl",
								"LoadShortcutsInfo");
						}
						
						GetPrivateProfileString(subSection, SHORTCUT_GROUP_ID, "", retValue,
							BUFFER_SIZE, iniPath);
						gadgetControl.GroupId = retValue.ToString();
						if(gadgetControl.GroupId.CompareTo("") == 0)
						{
							Logger.log_error("get Shortcut GroupID failed...", -1, "MainControl",
								"LoadShortcutsInfo");
						}
						
						GetPrivateProfileString(subSection, SHORTCUT_BAR_ICON, "", retValue,
							BUFFER_SIZE, iniPath);
						gadgetControl.BarIcon = retValue.ToString();
						if(gadgetControl.BarIcon.CompareTo("") == 0)
						{
							Logger.log_error("get Shortcut BarIcon failed...", -1, "MainControl",
								"LoadShortcutsInfo");
						}
						
						// The bar icon becomes a folder path under RootPath: RootPath "C:\R\" and
						// BarIcon "icons" give "C:\R\icons\". When initialization runs through
						// Instance(), Instance() here returns this same object.
						gadgetControl.BarIcon		= MainControl.Instance().RootPath + gadgetControl.BarIcon + "\\";
						gadgetControl.IsShortcut	= true;
						
						// For this shortcut name with a matching link path, the shortcut is kept
						// only if the 64-bit HKLM view has the vendor's settings key and that key
						// contains the named value; otherwise continue skips it.
						if (gadgetControl.Name.CompareTo("Audio Wizard") == 0 &&
							gadgetControl.LinkPath.Contains("MaxxAudio"))
						{
							RegistryKey wavesBaseKey = RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, RegistryView.Registry64);
							RegistryKey wavesKey = wavesBaseKey.OpenSubKey("Software\\Waves Audio\\MaxxAudio\\General");
							wavesBaseKey.Close();
							
							if (wavesKey == null)
							{
								continue;
							}

							string[] valueNames = wavesKey.GetValueNames();
							wavesKey.Close();

							if (valueNames.Contains("MaxxAudioGUIType") == false)
							{
								continue;
							}
						}
						else if (gadgetControl.Name.CompareTo("BRIVERIA Business Suite") == 0)
						{
							// For this name, a missing registry key does not drop the shortcut; it
							// only changes the displayed Name.
							RegistryKey suiteKey	= Registry.LocalMachine.OpenSubKey("SOFTWARE\\BRIVERIA\\BRIVERIA Business Suite");

							if (suiteKey == null)
							{
								gadgetControl.Name = "Small Business Advantage";
							}
							else
							{
								suiteKey.Close();
							}
						}

						// for each group control
						foreach(GroupControl groupControl in Instance().GroupControls)
						{
							// when gadget's group ID is equal to group control's ID then add the gadget into group control
							if(groupControl.Id.CompareTo(gadgetControl.GroupId) == 0)
							{
								// Unlike gadgets, a shortcut is added to every group whose Id
								// matches, without stopping at the first, and the result of Add is
								// ignored.
								groupControl.Add(gadgetControl);
							}
						}
					}
				} // for
			}
			catch(Exception )
			{
				Logger.log_error("Exception occurs", -1, "MainControl", "LoadShortcutsInfo");
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// Reads the "Major Version" string under the base key into MatrixVersion; a missing key, a
		/// missing value or a non-string value returns false, and the exception text is logged.
		/// </summary>
		protected bool GetMatrixVersion()
		{
			RegistryKey baseKey = null;
			
			try
			{
				baseKey = Registry.LocalMachine.OpenSubKey(BASE_SUB_KEY);
				if(baseKey == null)
				{
					Logger.log_error("Registry.LocalMachine.OpenSubKey(BASE_SUB_KEY) failed...", -1,
						"MainControl", "GetMatrixVersion");
					return false;
				}
				
				MatrixVersion = (string)baseKey.GetValue(MAJOR_VERSION_KEY_NAME);
				if(MatrixVersion == null)
				{
					Logger.log_error("baseKey.GetValue(MAJOR_VERSION_KEY_NAME) failed...", -1,
						"MainControl", "GetMatrixVersion");
					return false;
				}
			}
			catch(Exception ex)
			{
				Logger.log_error("Exception: " + ex.ToString(), -1, "MainControl", "GetMatrixVersion");
				return false;
			}
			finally
			{
				if(baseKey != null)
					baseKey.Close();
			}
			
			return true;
		}
		
		// IsInitilaized
		private bool IsInitialized
		{
			// Set only by Initialize() and cleared by Destroy(); it keeps both from repeating
			// their work.
			get;
			set;
		}
		
		// RootPath in registry
		public string RootPath
		{
			// Root folder read from the registry; used as the prefix of the root INI path and of
			// shortcut icon folders.
			get;
			set;
		}
		
		// MatrixVersion
		public string MatrixVersion
		{
			// Version string read by GetMatrixVersion(); null until that step succeeds.
			get;
			set;
		}
		
		// GroupControls
		public GroupControl[] GroupControls 
		{
			// Built by LoadGroupsInfo() in GroupOrder order; gadgets and shortcuts live inside its
			// elements. Null until groups load.
			get;
			set;
		}
		
		// groupIndex
		public Int32 groupIndex
		{
			// Set to -1 in the constructor; no code in this class reads or changes it afterwards.
			get;
			set;
		}
	}
}
