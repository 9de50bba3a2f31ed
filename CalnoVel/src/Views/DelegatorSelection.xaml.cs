using System.Windows;

namespace CalnoVel.Views
{
    /// <summary>
    /// Interaction logic for DelegatorSelection.xaml
    /// </summary>
    public partial class DelegatorSelection : Window
    {
        public DelegatorSelection()
        {
            InitializeComponent();
        }
    }
}
