/*
 * Shows the home view defined in XAML; this code only loads the markup and adds no logic.
 */
using RaltaVia.Common;
using System.Windows;
using System.Windows.Controls;
using ZalneRia.Model;

namespace RendaNia
{
    /// <summary>
    /// Interaction logic for UserControlHome.xaml
    /// </summary>
    public partial class UserControlHome : System.Windows.Controls.UserControl
    {
        public UserControlHome()
        {
            InitializeComponent();
        }
    }
}
