/*
 * Builds one page of group buttons. The page index times CAPACITY gives the first group, and the
 * groups after it go into six fixed sub-grids in order. Add puts slots 0 to 5 into SubGrid0 to
 * SubGrid5. It returns false for any other slot or on a failure, which ends the constructor's
 * loop.
 */
using System;

//xaml
using System.Windows;
using System.Windows.Controls;

namespace TalleMex.Controls
{
    public partial class MainMenu : UserControl
    {
        /// <summary>
        /// Must match the number of slots that Add handles. A larger value would add no more
        /// buttons, because Add rejects slots past 5.
        /// </summary>
        public const int CAPACITY = 6;

        public int Page { get; set; }
        public MainMenu() : this(0) { }

        public MainMenu(int index)
        {
            InitializeComponent();

            this.Page = index;
            MainControl ctrl = MainControl.Instance();

            int offset = MainMenu.CAPACITY * index;
            // A page that starts past the last group keeps all its sub-grids empty.
            if (offset >= ctrl.GroupControls.Length)
                return;

            // The loop runs to the end of the groups, and Add's refusal at slot 6 caps the page.
            // For example, page 2 of 13 groups starts at group 12 and fills only SubGrid0.
            for (int i = 0; offset + i < ctrl.GroupControls.Length; i++)
            {
                try
                {
                    GroupButton gb = new GroupButton(offset + i);
                    gb.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    gb.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                    gb.Margin = new Thickness(0, 0, 0, 0);

                    if (!Add(i, gb))
                        break;
                }
                catch (Exception) { break; }
            }
        }

        private bool Add(int index, GroupButton gb)
        {
            try
            {
                switch (index)
                {
                    case 0:
                        SubGrid0.Children.Add(gb);
                        break;
                    case 1:
                        SubGrid1.Children.Add(gb);
                        break;
                    case 2:
                        SubGrid2.Children.Add(gb);
                        break;
                    case 3:
                        SubGrid3.Children.Add(gb);
                        break;
                    case 4:
                        SubGrid4.Children.Add(gb);
                        break;
                    case 5:
                        SubGrid5.Children.Add(gb);
                        break;
                    default:
                        return false;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
