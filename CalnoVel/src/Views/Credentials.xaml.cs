using System.Windows;
using CalnoVel.ViewModels;

namespace CalnoVel.Views
{
    /// <summary>
    /// Interaction logic for Credentials.xaml
    /// </summary>
    public partial class Credentials : Window
    {
        public Credentials()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A PasswordBox cannot be bound, so its text is handed to the view model here.
        /// </summary>
        private void Password_Changed(object sender, RoutedEventArgs e)
        {
            ((AppViewModel)DataContext).Password = evmevoPassword.Password;
        }
    }
}
