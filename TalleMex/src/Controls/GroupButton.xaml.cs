/*
 * Builds a main menu tile for one group index. The constructor reads that group from MainControl,
 * loads its icon from RootPath joined to IconPath, and translates its caption and tooltip. A click
 * passes the stored index to the root window's ShowGadgetForm.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TalleMex.Controls
{
    /// <summary>
    /// A main menu tile; a click opens its group's page.
    /// </summary>
    public partial class GroupButton : UserControl
    {
        private int m_groupIndex;

        public GroupButton(int groupIndex)
        {
            InitializeComponent();

            MainControl mainControl = MainControl.Instance();
            GroupControl groupControl = mainControl.GroupControls[groupIndex];
            m_groupIndex = groupIndex;

            // The strings are joined as they are, so RootPath "C:\App\" and IconPath "icons\g.png"
            // give "C:\App\icons\g.png", which must be absolute.
            GroupIcon.Background = new ImageBrush(new BitmapImage(new Uri(mainControl.RootPath + groupControl.IconPath, UriKind.Absolute)));
            GroupName.Text = Gadgets.CommonFolder.MultiLanguage.Translate(groupControl.Caption);
            this.ToolTip = Gadgets.CommonFolder.MultiLanguage.Translate(groupControl.Tooltip);
        }

        private void GroupBtn_Click(object sender, RoutedEventArgs e)
        {
            CommonTools.RootWindow.ShowGadgetForm(m_groupIndex);
        }
    }
}
