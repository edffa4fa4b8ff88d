using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace TalleMex
{
    /// <summary>
    /// The message ids are registered by name, so every start of the program gets the same ids
    /// that the running one's WndProc matches.
    /// </summary>
    internal static class CommonFunction
    {
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        static extern uint RegisterWindowMessage(string lpString);
        [DllImport("user32.dll")]
        static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, UIntPtr wParam, IntPtr lParam);

        public static uint GetCloseAppsWM()
        {
            return RegisterWindowMessage(Constants.MSTR_CLOSE_APPS);
        }

        public static uint GetSendMsgWM()
        {
            return RegisterWindowMessage(Constants.MSTR_SEND_MSG);
        }

        public static uint GetOpenGadgetWM()
        {
            return RegisterWindowMessage(Constants.MSTR_OPEN_GADGET);
        }

        public static uint GetMaskWM()
        {
            return RegisterWindowMessage(Constants.MSTR_MASK);
        }

        public static uint GetLoadingWM()
        {
            return RegisterWindowMessage(Constants.MSTR_LOADING);
        }

        /// <summary>
        /// Sends to the running main window, whose handle MainWindow.SaveHandleToRegKey stored.
        /// </summary>
        public static void SendMessageToMatrix(uint msg, UIntPtr wParam, IntPtr lParam)
        {
            SendMessage(CommonTools.GetHandleByRegKey(), msg, wParam, lParam);
        }

        /// <summary>
        /// The DWORD PC Type under the base key; 0 when it is missing.
        /// </summary>
        public static uint GetPCType()
        {
            try
            {
                RegistryKey baseKey = Registry.LocalMachine.OpenSubKey(Constants.BASE_SUB_KEY);
                if (null == baseKey)
                {
                    Logger.log_error("Registry.LocalMachine.OpenSubKey(BASE_SUB_KEY) failed...", -1, "CommonFunction", "GetPCType");
                    return 0;
                }
                object pcType = baseKey.GetValue(Constants.PC_TYPE_KEY_NAME);
                baseKey.Close();
                return (null == pcType) ? 0 : (uint)(int)pcType;
            }
            catch (Exception e)
            {
                Logger.log_error("Exception: " + e.ToString(), -1, "CommonFunction", "GetPCType");
                return 0;
            }
        }
    }
}
