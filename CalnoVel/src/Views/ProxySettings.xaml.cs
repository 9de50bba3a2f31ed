using System.Windows;
using System.Windows.Controls;

namespace CalnoVel.Views
{
    /// <summary>
    /// Interaction logic for ProxySettings.xaml
    /// </summary>
    public partial class ProxySettings : Window
    {
        /// <summary>
        /// The password field holds no binding, so callers read it from the control directly.
        /// </summary>
        public ProxySettings()
        {
            InitializeComponent();
        }
    }
}
