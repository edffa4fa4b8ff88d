/*
 * Holds fixed unsigned codes: five gadget commands sharing high word 0x0001, and private window
 * message IDs offset from the Windows WM_USER base.
 */
using System;

namespace TalleMex
{
    static class Constants_test02
    {
        // Gadget command messages.
        public const UInt32 CMD_START_GADGET = 0x00010001;
        public const UInt32 CMD_SHOW_GADGET = 0x00010002;
        public const UInt32 CMD_HIDE_GADGET = 0x00010003;
        public const UInt32 CMD_EXIT_GADGET = 0x00010004;
        public const UInt32 CMD_TELL_GADGET = 0x00010005;

        // Windows messane
        public const UInt32 WM_USER = 0x00000400;
        /// <summary>
        /// Offsets above WM_USER keep these IDs outside the system range; 0x400 + 0x128 gives
        /// 0x528.
        /// </summary>
        public const UInt32 WM_CLOSE_APPS = (WM_USER + 0x00000128);
        public const UInt32 WM_SEND_MSG = (WM_USER + 0x00000129);

        public const UInt32 WM_OPEN_GADGET = (WM_USER + 0x00000130);



    }
}
