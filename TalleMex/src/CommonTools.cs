/*
 * Holds shared references to the root windows and turns command-line switches from a second
 * process into window messages for the running instance. CommandLineHandler reads the arguments
 * after the program path. It accepts -open, -mask and -loading, which take one numeric value each,
 * and -send, which takes two. For each switch it parses the values and calls GetHandleByRegKey to
 * read a window handle from the registry. When that handle is non-zero, it sends a message ID from
 * CommonFunction with the parsed values. The handle only decides whether to send, since
 * SendMessageToMatrix is not given it.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Windows;

namespace TalleMex
{
    public static class CommonTools
    {
        public static MainWindow RootWindow;
        public static Controls.MainForm RootMainForm;
        public static Controls.GadgetForm RootGadgetForm;
        [DllImport("user32.dll")]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("user32.dll")]
        static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, UIntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Returns the window handle stored as a number under a machine-wide registry key. It
        /// returns IntPtr.Zero when the key is missing or any read or conversion throws. A missing
        /// value also gives zero, because Convert.ToUInt32 turns null into 0.
        /// </summary>
        public static IntPtr GetHandleByRegKey()
        {
            RegistryKey resultKey = null;
            IntPtr winHandle = IntPtr.Zero;

            try
            {
                resultKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\BRIVERIA\BRIVERIA Manager");
                if (resultKey == null)
                {
                    Logger.log_error("Registry.LocalMachine.OpenSubKey(BASE_SUB_KEY) failed...", -1, "CommonTools", "GetHandleByRegKey");
                    return IntPtr.Zero;
                }
                // The stored value passes through uint, so a value of 660268 becomes handle
                // 660268. Text that is not a number, or a number above the uint range, throws and
                // is caught below.
                winHandle = (IntPtr)Convert.ToUInt32(resultKey.GetValue(@"Common - Matrix Handle"));

            }
            catch (System.Exception)
            {
                Logger.log_error("Can not get matrix window handle from Registry", -1, "CommonTools", "GetHandleByRegKey");
                return IntPtr.Zero;
            }
            finally
            {
                // Closes the key on every exit path, including the early return and the exception
                // path.
                if (resultKey != null)
                    resultKey.Close();
            }
            
            return winHandle;
        }
        public static bool CommandLineHandler(string[] args)
        {
            // args[0] is the executable path from Environment.GetCommandLineArgs, so with no
            // further arguments there is nothing to forward and the call succeeds.
            if (args.Length <= 1)
                return true;

            try
            {
                // Unrecognised arguments are skipped. Each switch consumes its values by
                // pre-incrementing index, so the loop resumes after them. For example, {exe,
                // -send, 5, 7, -mask, 2} sends (5, 7) and then masks with 2.
                for (int index = 1; index < args.Length; index++)
                {
                    if (args[index].CompareTo("-open") == 0)// catch the command line "open"
                    {
                        Logger.log_info("CmdLine: -open", "CommonTools", "CommandLineHandler");
                        // Checks that a value follows the switch before reading it, so an -open
                        // given as the last argument returns false.
                        if (index + 1 >= args.Length)
                        {
                            Logger.log_error("-open arguments format error", -1, "CommonTools", "CommandLineHandler");
                            return false;
                        }

                        // Negative or non-numeric text makes Convert.ToUInt32 throw. The catch
                        // then returns false and skips later switches, but messages already sent
                        // stay sent.
                        UIntPtr wParamValue = (UIntPtr)Convert.ToUInt32(args[++index]);

                        IntPtr findWindow = GetHandleByRegKey();
                        // A missing handle is logged and nothing is sent, but this does not fail
                        // the call; the loop goes on and can still return true.
                        if (IntPtr.Zero == findWindow)
                        {
                            Logger.log_error("can't find matrix window", -1, "CommonTools", "CommandLineHandler");
                        }
                        else
                        {
                            uint Msg = CommonFunction.GetOpenGadgetWM();
                            CommonFunction.SendMessageToMatrix(Msg, wParamValue, IntPtr.Zero);
                        }
                    }
                    else if (args[index].CompareTo("-send") == 0)// catch the command line "send"
                    {
                        Logger.log_info("CmdLine: -send", "CommonTools", "CommandLineHandler");
                        // -send needs two values. With {exe, -send, 5}, index 1 plus 2 gives 3,
                        // which is not below length 3, so the call returns false.
                        if (index + 2 >= args.Length)
                        {
                            Logger.log_error("-send arguments format error", -1, "CommonTools", "CommandLineHandler");
                            return false;
                        }

                        UIntPtr wParamValue = (UIntPtr)Convert.ToUInt32(args[++index]);
                        // lParam is parsed as a signed int, so a negative value such as -1 is
                        // accepted here, unlike the wParam values.
                        IntPtr lParamValue = (IntPtr)Convert.ToInt32(args[++index]);

                        IntPtr findWindow = GetHandleByRegKey();
                        if (IntPtr.Zero == findWindow)
                        {
                            Logger.log_error("can't find matrix window", -1, "CommonTools", "CommandLineHandler");
                        }
                        else
                        {
                            uint Msg = CommonFunction.GetSendMsgWM();
                            CommonFunction.SendMessageToMatrix(Msg, wParamValue, lParamValue);
                        }
                    }
                    else if (args[index].CompareTo("-mask") == 0)// catch the command line "mask"
                    {
                        Logger.log_info("CmdLine: -mask", "CommonTools", "CommandLineHandler");
                        if (index + 1 >= args.Length)
                        {
                            Logger.log_error("-mask arguments format error", -1, "CommonTools", "CommandLineHandler");
                            return false;
                        }

                        UIntPtr wParamValue = (UIntPtr)Convert.ToUInt32(args[++index]);

                        IntPtr findWindow = GetHandleByRegKey();
                        if (IntPtr.Zero == findWindow)
                        {
                            Logger.log_error("can't find matrix window", -1, "CommonTools", "CommandLineHandler");
                        }
                        else
                        {
                            uint Msg = CommonFunction.GetMaskWM();
                            CommonFunction.SendMessageToMatrix(Msg, wParamValue, IntPtr.Zero);
                        }
                    }
                    else if (args[index].CompareTo("-loading") == 0)// catch the command line "loading"
                    {
                        Logger.log_info("CmdLine: -loading", "CommonTools", "CommandLineHandler");
                        if (index + 1 >= args.Length)
                        {
                            Logger.log_error("-loading arguments format error", -1, "CommonTools", "CommandLineHandler");
                            return false;
                        }

                        UIntPtr wParamValue = (UIntPtr)Convert.ToUInt32(args[++index]);

                        IntPtr findWindow = GetHandleByRegKey();
                        if (IntPtr.Zero == findWindow)
                        {
                            Logger.log_error("can't find matrix window", -1, "CommonTools", "CommandLineHandler");
                        }
                        else
                        {
                            uint Msg = CommonFunction.GetLoadingWM();
                            CommonFunction.SendMessageToMatrix(Msg, wParamValue, IntPtr.Zero);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                Logger.log_error("Exception: " + e.ToString(), -1, "CommonTools", "CommandLineHandler");
                return false;
            }

            return true;
        }


    }
}
