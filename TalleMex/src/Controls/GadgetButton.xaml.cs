/*
 * Builds one entry of the gadget bar. The constructor fetches the matching GadgetControl from
 * MainControl by group and gadget index, then shows the gadget's translated name, its icon and the
 * selection arrow. SetIsChosen later refreshes the same visuals, and a click hands the stored
 * indices to RootGadgetForm to run the gadget.
 */
using System;
using System.IO;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using TalleMex.Controls;

using static TalleMex.CommonTools;

namespace TalleMex.Controls
{
    /// <summary>
    /// GadgetButton.xaml 的交互逻辑
    /// </summary>
    public partial class GadgetButton : UserControl
    {
        /// <summary>
        /// Looked up once in the constructor and reused by SetIsChosen to rebuild the icon path.
        /// </summary>
        private GadgetControl m_gadgetControl;
        private int m_groupIndex;
        private int m_gadgetIndex;
        private bool m_isChosen;

        public GadgetButton(int groupIndex, int gadgetIndex, bool isChosen = false)
        {
            InitializeComponent();

            // The indices are used directly to index the collections, with no range check here, so
            // they must name an existing group and gadget.
            GroupControl groupControl = MainControl.Instance().GroupControls[groupIndex];
            m_gadgetControl = groupControl.GadgetControls[gadgetIndex];

            m_groupIndex = groupIndex;
            m_gadgetIndex = gadgetIndex;
            m_isChosen = isChosen;

            // For example, FolderPath C:\Gadgets\Clock\ with BarIcon icons gives
            // C:\Gadgets\Clock\icons\, and not-d.png is appended to that; the Uri is built as
            // absolute, so FolderPath must be a rooted path.
            string iconFilePath = m_gadgetControl.FolderPath + m_gadgetControl.BarIcon + @"\";
            string gadgetFolder;
            // The folder key passed to Translate is "." for shortcut gadgets, and otherwise the
            // last directory name of FolderPath, such as Clock for C:\Gadgets\Clock.
            if (true == m_gadgetControl.IsShortcut)
            {
                gadgetFolder = @".";
            }
            else
            {
                DirectoryInfo dirInfo = new DirectoryInfo(m_gadgetControl.FolderPath);
                gadgetFolder = dirInfo.Name;
            }
            GadgetName.Text = Gadgets.CommonFolder.MultiLanguage.Translate(m_gadgetControl.Name, gadgetFolder);

            if (isChosen)
            {
                SelectArrow.Visibility = Visibility.Visible;
                GadgetIcon.Background = new ImageBrush(new BitmapImage(new Uri(iconFilePath + @"not-d.png", UriKind.Absolute)));
            }
            else
            {
                SelectArrow.Visibility = Visibility.Collapsed;
                GadgetIcon.Background = new ImageBrush(new BitmapImage(new Uri(iconFilePath + @"not-d.png", UriKind.Absolute)));
            }

            //Layout for Button
            this.HorizontalAlignment = HorizontalAlignment.Center;
            this.VerticalAlignment = VerticalAlignment.Top;
        }

        /// <summary>
        /// Shows or collapses the arrow and reloads the icon, as the constructor does, then stores
        /// the new state; it always returns true.
        /// </summary>
        public bool SetIsChosen(bool isChosen)
        {
            string iconFilePath = m_gadgetControl.FolderPath + m_gadgetControl.BarIcon + @"\";

            if (isChosen)
            {
                SelectArrow.Visibility = Visibility.Visible;
                GadgetIcon.Background = new ImageBrush(new BitmapImage(new Uri(iconFilePath + @"not-d.png", UriKind.Absolute)));
            }
            else
            {
                SelectArrow.Visibility = Visibility.Collapsed;
                GadgetIcon.Background = new ImageBrush(new BitmapImage(new Uri(iconFilePath + @"not-d.png", UriKind.Absolute)));
            }

            m_isChosen = isChosen;
            return true;
        }


        private void BackBtn_Click(object sender, RoutedEventArgs e)
        {
            RootGadgetForm.GadgetButtonExecute(m_groupIndex, m_gadgetIndex);
        }
    }
}
