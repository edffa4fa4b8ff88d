/*
 * Wraps one gadget that lives in a separately loaded assembly and drives it through reflection.
 * LoadDll loads FolderPath\MainDll, creates the first type named UserControl1 or
 * GadgetUserControl, and caches that type's Initialize, Destroy, Show, Hide and Command methods.
 * Initialize, Destroy, Show and Hide each call their own dedicated method if it exists, and
 * otherwise call Command with a matching CMD constant. SendMsg always goes through Command and
 * initializes the gadget first if needed. Two flags record the state: one is set when the assembly
 * has loaded and one is set when the gadget has been initialized. Failures are logged and returned
 * as false.
 */
using System;
using System.Reflection;

using System.Windows;
using System.Windows.Controls;

namespace TalleMex.Controls
{
    /// <summary>
    /// GadgetButton finds each instance by group and gadget index and reads its paths, name and
    /// IsShortcut flag.
    /// </summary>
    class GadgetControl
    {
        /// <summary>
        /// Nothing is loaded here; the assembly is loaded only later, by LoadDll or Initialize.
        /// </summary>
        public GadgetControl()
        {
            FolderPath = null;
            LinkPath = null;

            GroupId = null;
            Id = null;
            Order = null;
            BarIcon = null;

            Name = null;
            Version = null;
            MainDll = null;
            GadgetObject = null;

            m_isGadgetInitialized = false;
            m_isGadgetDllLoaded = false;
            m_isShortcut = false;

            PfnInitialize = null;
            PfnDestroy = null;
            PfnShow = null;
            PfnHide = null;
            PfnCommand = null;
        }

        /// <summary>
        /// Initializes the gadget on first use, then forwards par with CMD_TELL_GADGET through
        /// Command, because there is no dedicated method for messages. The method returns true only
        /// if Command itself returns true.
        /// </summary>
        public bool SendMsg(object par)
        {
            bool bReturn = false;

            if (false == m_isGadgetInitialized)
            {
                if (false == Initialize())
                {
                    Logger.log_error("can not initialize it...", -1, "GadgetControl", "SendMsg");
                    return false;
                }
            }

            try
            {
                if (null != PfnCommand)
                {
                    object[] args = { Constants.CMD_TELL_GADGET, par };
                    // The (bool) cast throws if Command returns null or a value that is not a
                    // bool; the catch below turns that into false.
                    bReturn = (bool)PfnCommand.Invoke(GadgetObject, args);
                }
                else
                {
                    Logger.log_error("PfnCommand is null...", -1, "GadgetControl", "SendMsg");
                    return false;
                }
            }
            catch (System.Exception e)
            {
                Logger.log_error("Exception: " + e.ToString(), -1, "GadgetControl", "SendMsg");
                return false;
            }

            if (false == bReturn)
            {
                Logger.log_error("failed...", -1, "GadgetControl", "SendMsg");
                return false;
            }

            return true;
        }

        /// <summary>
        /// The method does not check m_isGadgetInitialized, so a second call runs the gadget's
        /// initializer again; SendMsg calls it only while the flag is false.
        /// </summary>
        public bool Initialize()
        {
            bool bReturn = false;

            if (null == GadgetObject)
            {
                bReturn = LoadDll();
            }

            // Both conditions are needed. If the loaded type is not a UserControl, the as cast in
            // LoadDll leaves GadgetObject null even though the loaded flag is set.
            if (null == GadgetObject || !m_isGadgetDllLoaded)
            {
                Logger.log_error("LoadDll() failed...", -1, "GadgetControl", "Initialize");
                return false;
            }

            try
            {
                // A parameterless Initialize method is preferred. Without one,
                // Command(CMD_START_GADGET, null) is used, and with neither the call fails.
                if (null != PfnInitialize)
                {
                    bReturn = (bool)PfnInitialize.Invoke(GadgetObject, null);
                }
                else if (null != PfnCommand)
                {
                    object[] args = { Constants.CMD_START_GADGET, null };
                    bReturn = (bool)PfnCommand.Invoke(GadgetObject, args);
                }
                else
                {
                    Logger.log_error("PfnCommand is null...", -1, "GadgetControl", "Initialize");
                    return false;
                }
            }
            catch (System.Exception e)
            {
                Logger.log_error("Exception: " + e.ToString(), -1, "GadgetControl", "Initialize");
                return false;
            }

            if (false == bReturn)
            {
                Logger.log_error("failed...", -1, "GadgetControl", "Initialize");
                return false;
            }

            m_isGadgetInitialized = true;
            return true;
        }

        /// <summary>
        /// Returns true without calling the gadget if it was never initialized. The flag is cleared
        /// only when the gadget reports success, so after a false result a later Destroy tries
        /// again.
        /// </summary>
        public bool Destroy()
        {
            bool bReturn = false;

            try
            {
                if (false == m_isGadgetInitialized)
                {
                    return true;
                }

                if (null != PfnDestroy)
                {
                    bReturn = (bool)PfnDestroy.Invoke(GadgetObject, null);
                }
                else if (null != PfnCommand)
                {
                    object[] args = { Constants.CMD_EXIT_GADGET, null };
                    bReturn = (bool)PfnCommand.Invoke(GadgetObject, args);
                }
                else
                {
                    Logger.log_error("PfnCommand is null...", -1, "GadgetControl", "Destroy");
                    return false;
                }

                if (false == bReturn)
                {
                    // A refusal from the gadget is logged at info level, unlike the other failures
                    // in this class.
                    Logger.log_info(Name + " PfnDestroy return false", "GadgetControl", "Destroy");
                    return false;
                }

                m_isGadgetInitialized = false;
                return true;
            }
            catch (System.Exception e)
            {
                Logger.log_error("Exception: " + e.ToString(), -1, "GadgetControl", "Destroy");
            }

            return false;
        }

        /// <summary>
        /// Neither initializes nor loads the gadget. If LoadDll never ran, both method handles are
        /// null and the else branch reports failure.
        /// </summary>
        public bool Show()
        {
            bool bReturn = false;

            try
            {
                if (null != PfnShow)
                {
                    bReturn = (bool)PfnShow.Invoke(GadgetObject, null);
                }
                else if (null != PfnCommand)
                {
                    object[] args = { Constants.CMD_SHOW_GADGET, null };
                    bReturn = (bool)PfnCommand.Invoke(GadgetObject, args);
                }
                else
                {
                    Logger.log_error("PfnCommand is null...", -1, "GadgetControl", "Show");
                    return false;
                }
            }
            catch (System.Exception e)
            {
                Logger.log_error("Exception: " + e.ToString(), -1, "GadgetControl", "Show");
                return false;
            }

            if (false == bReturn)
            {
                Logger.log_error("failed...", -1, "GadgetControl", "Show");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Follows the same pattern as Show, using the Hide method or CMD_HIDE_GADGET.
        /// </summary>
        public bool Hide()
        {
            bool bReturn = false;

            try
            {
                if (null != PfnHide)
                {
                    bReturn = (bool)PfnHide.Invoke(GadgetObject, null);
                }
                else if (null != PfnCommand)
                {
                    object[] args = { Constants.CMD_HIDE_GADGET, null };
                    bReturn = (bool)PfnCommand.Invoke(GadgetObject, args);
                }
                else
                {
                    Logger.log_error("PfnCommand is null...", -1, "GadgetControl", "Hide");
                    return false;
                }
            }
            catch (System.Exception e)
            {
                Logger.log_error("Exception: " + e.ToString(), -1, "GadgetControl", "Hide");
                return false;
            }

            if (false == bReturn)
            {
                Logger.log_error("failed...", -1, "GadgetControl", "Hide");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Repeat calls return true at once because of the loaded flag. The path joins FolderPath
        /// and MainDll with a backslash: C:\Gadgets\Clock and Clock.dll give
        /// C:\Gadgets\Clock\Clock.dll. Assembly.LoadFile needs an absolute path.
        /// </summary>
        public bool LoadDll()
        {
            if (true == m_isGadgetDllLoaded)
            {
                return true;
            }

            bool bReturn = false;

            try
            {
                Assembly asm = Assembly.LoadFile(FolderPath + "\\" + MainDll);
                // GetTypes throws ReflectionTypeLoadException if any type fails to load; the catch
                // below returns false in that case.
                Type[] types = asm.GetTypes();
                foreach (Type t in types)
                {
                    //the user control is named as "UserControl1" usually
                    if ("UserControl1" == t.Name || "GadgetUserControl" == t.Name)
                    {
                        // The break below means only the first matching type is used.
                        // CreateInstance needs a public parameterless constructor.
                        GadgetObject = System.Activator.CreateInstance(t) as System.Windows.Controls.UserControl;

                        // A name that is not found yields null, which routes callers to the
                        // Command fallback. A name that is overloaded makes GetMethod throw
                        // AmbiguousMatchException, which is caught below.
                        PfnInitialize = t.GetMethod("Initialize");
                        PfnDestroy = t.GetMethod("Destroy");
                        PfnShow = t.GetMethod("Show");
                        PfnHide = t.GetMethod("Hide");
                        PfnCommand = t.GetMethod("Command");

                        m_isGadgetDllLoaded = true;
                        bReturn = true;
                        break;
                    }
                }
            }
            catch (System.Exception e)
            {
                Logger.log_error("Exception: " + e.ToString(), -1, "GadgetControl", "LoadDll");
                return false;
            }

            if (false == bReturn)
            {
                Logger.log_error("failed...", -1, "GadgetControl", "LoadDll");
                return false;
            }

            return true;
        }

        #region Properties

        /// <summary>
        /// gadget full folder path
        /// </summary>
        public string FolderPath { set; get; }

        /// <summary>
        /// gadget full link path if it is shortcut
        /// </summary>
        
        public string LinkPath { set; get; }

        /// <summary>
        /// gadget belong to which group
        /// </summary>
        public string GroupId { set; get; }

        /// <summary>
        /// gadget id
        /// </summary>
        public string Id { set; get; }

        /// <summary>
        /// gadget order in group
        /// </summary>
        public string Order { set; get; }

        /// <summary>
        /// also the folder name of icon stored in
        /// </summary>
        public string BarIcon { set; get; }

        /// <summary>
        /// gadget name
        /// </summary>
        public string Name { set; get; }

        /// <summary>
        /// gadget version
        /// </summary>
        public string Version { set; get; }

        /// <summary>
        /// The assembly file name, resolved relative to FolderPath in LoadDll.
        /// </summary>
        public string MainDll { set; get; }

        /// <summary>
        /// The instance created by LoadDll; every cached method is invoked on it.
        /// </summary>
        public UserControl GadgetObject { set; get; }

        /// <summary>
        /// Set only by a successful Initialize and cleared only by a successful Destroy.
        /// </summary>
        private bool m_isGadgetInitialized;
        public bool IsGadgetInitialized { get { return m_isGadgetInitialized; } }

        /// <summary>
        /// Set only by LoadDll when a matching type is found; this class never clears it.
        /// </summary>
        private bool m_isGadgetDllLoaded;
        public bool IsGadgetDllLoaded { get { return m_isGadgetDllLoaded; } }

        private bool m_isShortcut;
        /// <summary>
        /// GadgetButton reads this flag to choose "." as the translation folder key.
        /// </summary>
        public bool IsShortcut { get { return m_isShortcut; } set { m_isShortcut = value; } }

        /// <summary>
        /// Each handle is null when the gadget type lacks a public method of that name, and the
        /// callers then fall back to PfnCommand.
        /// </summary>
        public MethodInfo PfnInitialize { set; get; }
        public MethodInfo PfnDestroy { set; get; }
        public MethodInfo PfnShow { set; get; }
        public MethodInfo PfnHide { set; get; }
        public MethodInfo PfnCommand { set; get; }
        #endregion
    }
}
