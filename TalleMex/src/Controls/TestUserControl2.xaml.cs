/*
 * Calls the same native TestBoolArray export through two bindings: once with a bool array
 * marshaled as one-byte elements, and once with a raw byte array. It then calls two native
 * functions that return one-byte booleans. TestFunc runs these steps in order and catches any
 * exception from each native call, so the later steps still run and the arrays keep whatever
 * values they held. The class also registers an attached IsClickable property whose change
 * callback switches a FrameworkElement's cursor between a hand and an arrow.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Runtime.InteropServices;

namespace TalleMex.Controls
{
    public partial class TestUserControl2 : UserControl
    {

        /// <summary>
        /// Elements are marshaled as one-byte I1 values, so the native side gets two single bytes
        /// rather than four-byte Win32 BOOLs. In and Out copy the native writes back.
        /// </summary>
        [DllImport("IsSupported.dll",
           CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.U4)]
        private static extern uint TestBoolArray([In, Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I1, SizeConst = 2)] bool[] bArray);

        /// <summary>
        /// Binds the same native entry point as TestBoolArray, but takes a byte array with no
        /// marshaling attributes. Byte is blittable, so the runtime passes the array's own memory
        /// and native writes are visible to the caller without an Out attribute.
        /// </summary>
        [DllImport("IsSupported.dll", EntryPoint = "TestBoolArray",
           CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern uint TestBoolArray2(byte[] bArray);

        /// <summary>
        /// The I1 return marshaling reads a single byte from the native side and maps zero to false
        /// and any other value to true.
        /// </summary>
        [DllImport("IsSupported.dll",
           CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool ReturnTrueFunc();

        [DllImport("IsSupported.dll",
           CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool ReturnFalseFunc();

        public void TestFunc()
        {
            // Both elements start equal, so the comparison after the call only sees a difference
            // if the native side wrote different values.
            bool[] boolArray = new bool[2];
            boolArray[0] = false;
            boolArray[1] = false;
            try
            {
                TestBoolArray(boolArray);
            }
            catch (Exception)
            {
                int var_for_break = 34;
                var_for_break++;
            }
            if (boolArray[0] == boolArray[1])
            {
                int var_for_break = 33;
                var_for_break++;
            }

            byte[] byteArray = new byte[2];
            try
            {
                // Any exception is caught, so the conversions below still run on whatever the
                // array holds. For a fresh array that is two zero bytes.
                TestBoolArray2(byteArray);
            }
            catch (Exception)
            {
                int var_for_break = 33;
                var_for_break++;
            }
            // Convert.ToBoolean maps any nonzero byte to true. For example, 0 gives false, and
            // both 1 and 2 give true.
            boolArray[0] = Convert.ToBoolean(byteArray[0]);
            boolArray[1] = Convert.ToBoolean(byteArray[1]);
            if (byteArray[0] == byteArray[1])
            {
                int var_for_break = 3;
                var_for_break++;
            }
            byteArray[0] = Convert.ToByte(false);
            byteArray[1] = Convert.ToByte(true);
            int var_for_bbb = 33;
            var_for_bbb++;

            try
            {
                // Both elements are overwritten with the native return values, replacing the
                // results converted from the byte array.
                boolArray[0] = ReturnTrueFunc();
                boolArray[1] = ReturnFalseFunc();
            }
            catch (Exception)
            {
                int var_for_break = 35;
                var_for_break++;
            }
            var_for_bbb++;

        }

        /// <summary>
        /// The default is false, and the callback runs only when the value actually changes.
        /// Setting false on an element that never had the property set therefore leaves its cursor
        /// untouched.
        /// </summary>
        public static readonly DependencyProperty IsClickableProperty =
        DependencyProperty.RegisterAttached("IsClickable", typeof(bool), typeof(TestUserControl2),
         new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnIsClickablePropertyChanged)));

        // Sets whether a UI Element is clickable.
        public static void SetIsClickable(DependencyObject obj, bool value)
        {
            obj.SetValue(IsClickableProperty, value);
        }

        // Gets whether a UI Element is currently clickable.
        public static bool GetIsClickable(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsClickableProperty);
        }
        public TestUserControl2()
        {
            
            InitializeComponent();
        }

        /// <summary>
        /// Sources that are not FrameworkElements are ignored, because Cursor is set through
        /// FrameworkElement. The new value is unboxed straight to bool, which holds because the
        /// property is registered with typeof(bool).
        /// </summary>
        private static void OnIsClickablePropertyChanged(DependencyObject source,DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement senderAsElement = source as FrameworkElement;
            if (null == senderAsElement)
                return;
            bool enabled = (bool)e.NewValue;

            // Update the status of the UIElement
            if (enabled)
            {
                senderAsElement.Cursor = Cursors.Hand;
            }
            else
            {
                senderAsElement.Cursor = Cursors.Arrow;
            }


        }



    }


}
