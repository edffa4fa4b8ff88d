//xaml
using System.Windows;
using System.Windows.Controls;

namespace TalleMex.Controls
{
    /// <summary>
    /// Interaction logic for TestUserControl.xaml
    /// </summary>
    public partial class TestUserControl : UserControl
    {
        /// <summary>
        /// Only loads its XAML, which holds two TestUserControl2 children.
        /// </summary>
        public TestUserControl()
        {
            InitializeComponent();

        }
    }
}
