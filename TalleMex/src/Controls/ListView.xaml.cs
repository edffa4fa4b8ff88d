/*
 * Builds one clickable row at construction for each gadget or shortcut of every group, in group
 * order and then in each group's list order. Each row's click calls Row_Click with its group and
 * gadget indexes. Rows are not rebuilt later, so the list shows the groups as they were when the
 * view was made.
 */
using System;
using System.IO;

using System.Windows;
using System.Windows.Controls;

namespace TalleMex.Controls
{
    /// <summary>
    /// One row a gadget of every group, in group and gadget order; a click opens the gadget.
    /// </summary>
    public partial class ListView : UserControl
    {
        public ListView()
        {
            InitializeComponent();

            GroupControl[] groupControls = MainControl.Instance().GroupControls;
            for (int i = 0; i < groupControls.Length; i++)
            {
                for (int j = 0; j < groupControls[i].GadgetControls.Count; j++)
                {
                    ListViewRowPanel.Children.Add(CreateRow(i, j));
                }
            }
        }

        private Button CreateRow(int groupIndex, int gadgetIndex)
        {
            GadgetControl gadgetControl = MainControl.Instance().GroupControls[groupIndex].GadgetControls[gadgetIndex];
            // Names translate against the gadget's own folder, as GadgetButton does.
            string gadgetFolder = gadgetControl.IsShortcut ? "." : new DirectoryInfo(gadgetControl.FolderPath).Name;

            Grid rowGrid = new Grid();
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition());
            // The name takes the remaining width, and the version and a third column, left empty,
            // get 150 units each.
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(150) });
            rowGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(150) });

            TextBlock nameTbk = new TextBlock() { Text = Gadgets.CommonFolder.MultiLanguage.Translate(gadgetControl.Name, gadgetFolder) };
            TextBlock versionTbk = new TextBlock() { Text = gadgetControl.Version };
            Grid.SetColumn(versionTbk, 1);
            rowGrid.Children.Add(nameTbk);
            rowGrid.Children.Add(versionTbk);

            // Stretch makes the grid span the whole button, so the columns line up from row to
            // row.
            Button row = new Button() { Content = rowGrid, HorizontalContentAlignment = HorizontalAlignment.Stretch };
            // The delegate captures this call's own parameters, so every row keeps its own pair of
            // indexes.
            row.Click += delegate (object sender, RoutedEventArgs e) { Row_Click(groupIndex, gadgetIndex); };
            return row;
        }

        private void Row_Click(int groupIndex, int gadgetIndex)
        {
            GroupControl groupControl = MainControl.Instance().GroupControls[groupIndex];
            // A shortcut goes through the group page, which starts its program and leaves
            // gadgetIndex alone. A gadget becomes the group's current one, which is what
            // ShowGadgetGroup opens.
            if (true == groupControl.GadgetControls[gadgetIndex].IsShortcut)
            {
                CommonTools.RootGadgetForm.GadgetButtonExecute(groupIndex, gadgetIndex);
                return;
            }
            groupControl.gadgetIndex = gadgetIndex;
            CommonTools.RootWindow.ShowGadgetForm(groupIndex);
        }
    }
}
