/*
 * Declares gadget command codes numbered 1 to 5 under high word 0x0001, plus private window
 * message numbers built on WM_USER.
 */
using System;

namespace TalleMex
{
    static class Constants_test03
    {
        // Gadget command messages.
        public const UInt32 CMD_START_GADGET = 0x00010001;
        public const UInt32 CMD_SHOW_GADGET = 0x00010002;
        public const UInt32 CMD_HIDE_GADGET = 0x00010003;
        public const UInt32 CMD_EXIT_GADGET = 0x00010004;
        public const UInt32 CMD_TELL_GADGET = 0x00010005;

        // Windows messane
        public const UInt32 WM_USER = 0x00000400;
        public const UInt32 WM_CLOSE_APPS = (WM_USER + 0x00000128);
        public const UInt32 WM_SEND_MSG = (WM_USER + 0x00000129);

        /// <summary>
        /// Evaluated at compile time as 0x400 + 0x130 = 0x530, so it sits above WM_SEND_MSG at
        /// 0x529.
        /// </summary>
        public const UInt32 WM_OPEN_GADGET = (WM_USER + 0x00000130);



    }
}
