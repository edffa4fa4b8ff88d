/*
 * Loads the loading animation's markup; it holds no other code.
 */
using System.Windows.Controls;

namespace TalleMex.Controls
{
    public partial class LoadingAnimation : UserControl
    {
        public LoadingAnimation()
        {
            InitializeComponent();
        }
    }
}
