using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace Lighting
{
    /// <summary>
    /// GadgetUserControl.xaml 的互動邏輯
    /// </summary>
    public partial class GadgetUserControl : UserControl
    {
    }
}
