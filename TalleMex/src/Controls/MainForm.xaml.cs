/*
 * Hosts paged group menus and a list view, and switches between them with storyboard animations.
 * At construction it adds one MainMenu page to MainMenuStackPanel for each block of groups held by
 * the MainControl instance, logging a failure instead of throwing. Each view button starts its
 * storyboard and then changes hit-testing so that only the view being shown takes input.
 */
using System;

//xaml
using System.Windows;
using System.Windows.Controls;

namespace TalleMex.Controls
{
    public partial class MainForm : UserControl
    {
        public MainForm()
        {
            InitializeComponent();

            // Construction still succeeds when loading fails; the failure shows only in the log,
            // and the panel may hold fewer pages.
            if (!LoadMainMenus())
            {
                Logger.log_error("failed...", -1, "MainForm", "LoadMainMenus");
            }
        }

        public void ShowMainMenu()
        {
            // FindResource throws if "FormFadeIn" is not found, and this method has no catch.
            System.Windows.Media.Animation.Storyboard storyBoard = (System.Windows.Media.Animation.Storyboard)this.FindResource("FormFadeIn");
            storyBoard.Begin();
        }

        private bool LoadMainMenus()
        {
            try
            {
                // One page a CAPACITY groups. "MainMenu" alone names the Grid of the XAML here.
                int groupCount = MainControl.Instance().GroupControls.Length;
                // For example, with 13 groups and CAPACITY 6, the loop makes pages 0, 1 and 2
                // (offsets 0, 6 and 12) and stops at offset 18. With no groups, it adds no page.
                for (int page = 0; page * TalleMex.Controls.MainMenu.CAPACITY < groupCount; page++)
                {
                    MainMenuStackPanel.Children.Add(new TalleMex.Controls.MainMenu(page));
                }
            }
            catch (Exception ex)
            {
                Logger.log_error("Exception: " + ex.ToString(), -1, "MainForm", "LoadMainMenus");
                // Pages added before the exception stay in the panel.
                return false;
            }
            return true;
        }
        public bool ChangePageTo(int iPage)
        {
            return true;
        }

        protected void ToListViewBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If the resource is missing or the cast fails, control goes to the catch below
                // and hit-testing stays as it was.
                System.Windows.Media.Animation.Storyboard storyBoard = (System.Windows.Media.Animation.Storyboard)this.FindResource("ToListViewAnimation");
                storyBoard.Begin();
                // The faded-out view takes no clicks.
                MainMenu.IsHitTestVisible = false;
                MainListView.IsHitTestVisible = true;
            }
            catch (Exception ex)
            {
                Logger.log_error("Exception: " + ex.ToString(), -1, "MainForm", "ToListViewBtn_Click");
            }
        }
        protected void ToGroupViewBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Media.Animation.Storyboard storyBoard = (System.Windows.Media.Animation.Storyboard)this.FindResource("ToGroupViewAnimation");
                storyBoard.Begin();
                MainListView.IsHitTestVisible = false;
                MainMenu.IsHitTestVisible = true;
            }
            catch (Exception ex)
            {
                Logger.log_error("Exception: " + ex.ToString(), -1, "MainForm", "ToGroupViewBtn_Click");
            }
        }
    }
}
